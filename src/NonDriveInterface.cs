/*
 * Serializable data: a camera-change flag and the GameObjects listed as non-drive parts.
 */
using UnityEngine;

[System.Serializable]
public class NonDriveInterface 
{
    public bool changeCamera;
    public GameObject[] nonDriveParts;
}
