/*
 * Switches a building between construction stages by toggling GameObjects. Applying a stage
 * enables its objectsToActivate and disables its objectsToDeactivate, and moving back undoes
 * stages in reverse. currentStage tells the next call where to start walking. All step methods
 * route through SetStage(int), where -1 undoes every stage and then reapplies stage 0.
 */
using UnityEngine;

[System.Serializable]
public class BuildingScript : MonoBehaviour {
    [System.Serializable]
    public struct Stage {
        public string description;
        [Header ("Объекты ВКЛЮЧАЮТСЯ")]
        public GameObject[] objectsToActivate;
        [Header ("Объекты ВЫКЛЮЧАЮТСЯ")]
        public GameObject[] objectsToDeactivate;
    }

    public bool useDebug;
    /// <summary>
    /// Index of the last applied stage. SetStage(int) clamps it into 0..stages.Length-1 before
    /// using it.
    /// </summary>
    [HideInInspector] public int currentStage;
    [Header ("Стадии строительства")]
    public Stage[] stages;

    /// <summary>
    /// The target is clamped, so with 4 stages a call at stage 3 targets 3 again and SetStage
    /// changes nothing.
    /// </summary>
    public void NextStage () { SetStage (Mathf.Clamp (currentStage + 1, 0, stages.Length - 1)); }

    public void PreviousStage () { SetStage (Mathf.Clamp (currentStage - 1, 0, stages.Length - 1)); }

    public void ResetStage () { SetStage (-1); }

    public void FullStage () { SetStage (stages.Length - 1); }

    /// <summary>
    /// Equal stages take no branch, so this reapplies nothing unless currentStage is 0, where stage
    /// 0's lists are applied again.
    /// </summary>
    public void SetStage () { SetStage (currentStage); }

    public void SetStage (int _stage) {
        // Clamping first pulls a stored value outside the range back before it decides the walk
        // direction. old keeps it for the log.
        int old = currentStage = Mathf.Clamp (currentStage, 0, stages.Length - 1);
        if (useDebug)
            Debug.Log (string.Format ("Попытка текущей стадии {0} замененить на {1}!", old, _stage));

        // Reset walks every stage from last to first, turning its activated objects off and its
        // deactivated objects back on. It then recurses to apply stage 0.
        if (_stage == -1) {
            for (int i = stages.Length - 1; i >= 0; i--) {
                if (stages[i].objectsToActivate.Length > 0) {
                    for (int j = 0; j < stages[i].objectsToActivate.Length; j++) {
                        if (stages[i].objectsToActivate[j])
                            stages[i].objectsToActivate[j].SetActive (false);
                    }
                }
                if (stages[i].objectsToDeactivate.Length > 0) {
                    for (int j = 0; j < stages[i].objectsToDeactivate.Length; j++) {
                        if (stages[i].objectsToDeactivate[j])
                            stages[i].objectsToDeactivate[j].SetActive (true);
                    }
                }
            }
            currentStage = 0;
            SetStage (0);
            return;
        } else if (_stage == 0 && currentStage == 0) {
            if (stages[0].objectsToActivate.Length > 0) {
                for (int j = 0; j < stages[0].objectsToActivate.Length; j++) {
                    if (stages[0].objectsToActivate[j])
                        stages[0].objectsToActivate[j].SetActive (true);
                }
            }
            if (stages[0].objectsToDeactivate.Length > 0) {
                for (int j = 0; j < stages[0].objectsToDeactivate.Length; j++) {
                    if (stages[0].objectsToDeactivate[j])
                        stages[0].objectsToDeactivate[j].SetActive (false);
                }
            }
        } else if (currentStage < _stage) {
            // The forward walk starts at currentStage itself, so its lists are applied again: from
            // 1 to 3 it applies stages 1, 2 and 3.
            for (int i = currentStage; i <= _stage; i++) {
                if (stages[i].objectsToActivate.Length > 0) {
                    for (int j = 0; j < stages[i].objectsToActivate.Length; j++) {
                        if (stages[i].objectsToActivate[j])
                            stages[i].objectsToActivate[j].SetActive (true);
                    }
                }
                if (stages[i].objectsToDeactivate.Length > 0) {
                    for (int j = 0; j < stages[i].objectsToDeactivate.Length; j++) {
                        if (stages[i].objectsToDeactivate[j])
                            stages[i].objectsToDeactivate[j].SetActive (false);
                    }
                }
            }
        } else if (currentStage > _stage) {
            // The backward walk undoes only the stages above the target: from 3 to 1 it undoes
            // stages 3 and 2, leaving stage 1 applied.
            for (int i = currentStage; i > _stage; i--) {
                if (stages[i].objectsToActivate.Length > 0) {
                    for (int j = 0; j < stages[i].objectsToActivate.Length; j++) {
                        if (stages[i].objectsToActivate[j])
                            stages[i].objectsToActivate[j].SetActive (false);
                    }
                }

                if (stages[i].objectsToDeactivate.Length > 0) {
                    for (int j = 0; j < stages[i].objectsToDeactivate.Length; j++) {
                        if (stages[i].objectsToDeactivate[j])
                            stages[i].objectsToDeactivate[j].SetActive (true);
                    }
                }
            }
        }

        if (currentStage < _stage || currentStage > _stage || currentStage == -1) {
            currentStage = _stage;
            if (useDebug)
                Debug.Log (string.Format ("Текущая стадия {0} заменена {1}!", old, _stage));
        }
    }
}
