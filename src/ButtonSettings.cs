/*
 * Disables this object's Button while a DRILL_UNDER_TERRAIN message reports true and re-enables it
 * on false, listening from Start until OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonSettings : MonoBehaviour
{
    Button buttonThis;

    void Start()
    { 
        Messenger<bool>.AddListener("DRILL_UNDER_TERRAIN", OnDrillUnderTerrain);
        buttonThis = GetComponent<Button>();

    }
    private void OnDestroy()
    {
        Messenger<bool>.RemoveListener("DRILL_UNDER_TERRAIN", OnDrillUnderTerrain);
    }
    void OnDrillUnderTerrain(bool underTerrain) {

        if (underTerrain) {

            buttonThis.interactable = false;

        }
        else {

            buttonThis.interactable = true;

        }
    
    }
}
