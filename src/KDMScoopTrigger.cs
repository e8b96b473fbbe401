/*
 * Sits with a Deformer below a KDMScoopControl. While the scoop is active and inside a
 * Ground-tagged collider, it marks the scoop underground and enables the Deformer; switching the
 * scoop off or leaving Ground clears both.
 */
using UnityEngine;

public class KDMScoopTrigger : MonoBehaviour
{
    private Deformer deformer;
    private KDMScoopControl scoopControl;
    
    void Awake()
    {
        deformer = GetComponent<Deformer>();
        scoopControl = GetComponentInParent<KDMScoopControl>();
    }
    
    void OnTriggerStay(Collider other)
    {
        // This is checked on every stay, so switching the scoop on or off while already inside
        // Ground takes effect on the next physics step.
        if (other.CompareTag("Ground"))
        {
            scoopControl.underGround = scoopControl.isScoopActive;
            deformer.enabled = scoopControl.isScoopActive;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Ground"))
        {
            scoopControl.underGround = false;
            deformer.enabled = false;
        }
    }
}
