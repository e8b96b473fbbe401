/*
 * One step of a level: its vehicle type, the key its ACTION_DONE events carry, the progress that
 * finishes it, where the player starts, and the objects switched at its start and finish.
 */
using System;
using UnityEngine;

[Serializable]
public class Mission
{
    public MissionManager.MissionType missionType;
    public string key;
    public int progressToFinish;
    public Transform positionStart;
    public GameObject[] objectsToActivate;
    public GameObject[] objectsToDeactivateStart;
    public GameObject[] objectsToDeactivate;
    public GameObject[] objectsToActivateFinish;
}
