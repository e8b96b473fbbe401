/*
 * Trigger zone that sets the truck controller's isUnderPlaceToDrop to true when a collider with
 * tagOfCollider enters, and to false when one leaves. The tag must be set in the Inspector.
 */
using UnityEngine;

public class GroundDrop : MonoBehaviour
{
    [SerializeField]
    TruckBigContainerController truckController;
    [SerializeField]
    string tagOfCollider = "none";
    private void OnTriggerEnter(Collider collider)
    {
        if (collider.CompareTag(tagOfCollider))
        {
            truckController.isUnderPlaceToDrop = true;
        }
    }

    private void OnTriggerExit(Collider collider)
    {
        if (collider.CompareTag(tagOfCollider))
        {
            truckController.isUnderPlaceToDrop = false;
        }
    }
}
