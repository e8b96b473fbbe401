/*
 * When a collider with the set tag enters this trigger, the object is deactivated if
 * selfDestruction is true and otherwise left active.
 */
using UnityEngine;

public class AttachCargo : MonoBehaviour
{
    public GameObject cargoType;
    [SerializeField] private bool selfDestruction;
    [SerializeField] private string tagOfEnteredCollider = "Untagged";


    private void OnTriggerEnter(Collider other)
    {
        // Keeping the default tag turns the reaction off entirely.
        if (tagOfEnteredCollider == "Untagged")
            return;
        if (other.CompareTag(tagOfEnteredCollider))
            gameObject.SetActive(!selfDestruction);
    }
}
