/*
 * A serializable holder, so an inspector can assign an array of drive objects.
 */
using UnityEngine;

[System.Serializable]
public class DriveInterface {
    public GameObject[] driveParts;
}
