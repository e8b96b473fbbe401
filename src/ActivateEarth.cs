/*
 * Stores an activation key and objects to activate as Inspector-set fields only.
 */
using UnityEngine;

public class ActivateEarth : MonoBehaviour
{
    [SerializeField] private string keyOfActivation;
    [SerializeField] private GameObject [] objectsToactivate;
}
