/*
 * Lets the Inspector pick one of several cargo objects by name and shows only that one. OnEnable,
 * which also runs in the editor, rebuilds the name list from cargos. SetCargo then activates
 * cargos[enumCargo.index] and deactivates the rest.
 */
using System;
using UnityEngine;

[Serializable]
public class EnumList {
    public int index;
    public string[] values;
    public EnumList (string [] _values) {
        index = 0;
        values = _values;
    }
}
[ExecuteInEditMode]
[Serializable]
public class SpecialCargo : MonoBehaviour {
    public GameObject[] cargos;

    [SerializeField]
    [PopUpAttribute()]
    public EnumList enumCargo = new EnumList(new string[] { "=EMPTY=" });
    
    void OnEnable () {
        if (cargos.Length > 0) {
            string[] strings = new string[cargos.Length];
            for (int i = 0; i < cargos.Length; i++) {
                if(cargos[i]!=null)
                    strings[i] = cargos[i].name;
                else
                    strings[i] = "=EMPTY=";
            }

            // The new list keeps the chosen index.
            enumCargo = new EnumList(strings) { index = enumCargo.index };
        }

    }


    public void SetCargo () {
        for (int i = 0; i < cargos.Length; i++) {
            if (cargos[i])
                cargos[i].SetActive (i == enumCargo.index ? true : false);
        }
    }
}
