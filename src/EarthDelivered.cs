/*
 * Sets the assigned ScoopController's scoopOverTruck to true when a collider with the configured
 * tag enters this trigger, and back to false when it leaves.
 */
using UnityEngine;

public class EarthDelivered : MonoBehaviour {

    [SerializeField]
    private ScoopController scoopController;
    [SerializeField]
    private string tagOfCollider = "none";

    void OnTriggerEnter(Collider collider)
    {

        if (collider.CompareTag(tagOfCollider))
        {
            scoopController.scoopOverTruck = true;
        }
    }

    void OnTriggerExit(Collider collider)
    {
        if (collider.CompareTag(tagOfCollider))
        {
            scoopController.scoopOverTruck = false;
        }
    }

}
