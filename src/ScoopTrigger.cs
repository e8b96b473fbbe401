/*
 * Relays the overlaps of the scoop's trigger into ScoopController's flags: a CorrectZone tag sets
 * correctZone, a Terrain or Ground tag sets underGround, and a Garbage tag sets inGarbage.
 */
using UnityEngine;

public class ScoopTrigger : MonoBehaviour {

    [SerializeField]
    private ScoopController scoopController;

    #region [ SYSTEM_METHODS ]

    /// <summary>
    /// Runs on every physics step while an overlap lasts, so the flags keep being set for as long
    /// as it does.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        //checking if the scoop is overduty area

        if (other.CompareTag("CorrectZone"))
        {
            scoopController.correctZone = true;
        }

        //checking if the scoop is underground
        if (other.CompareTag("Terrain"))
        {
            scoopController.underGround = true;
        }

        if (other.CompareTag("Ground"))
        {
            scoopController.underGround = true;
        }

        //checking if the scoop is in the garbage dump area
        if (other.CompareTag("Garbage"))
        {
            scoopController.inGarbage = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {

        if (other.CompareTag("CorrectZone"))
        {
            scoopController.correctZone = false;
        }

        // Leaving either Terrain or Ground clears underGround even while the scoop is still inside
        // the other; OnTriggerStay sets it again on the next physics step.
        if (other.CompareTag("Terrain"))
        {
            scoopController.underGround = false;
        }

        if (other.CompareTag("Garbage"))
        {
            scoopController.inGarbage = false;
        }

        if (other.CompareTag("Ground"))
        {
            scoopController.underGround = false;
        }
    }
    #endregion [ SYSTEM_METHODS ]

}
