/*
 * Counts one cleanGoaf action each time a Goaf-tagged object leaves this trigger, and untags the
 * object so it only counts once.
 */
using UnityEngine;

public class GoafCleanZone : MonoBehaviour
{
    public string missionKey = "cleanGoaf";

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Goaf"))
        {
            other.tag = "Untagged";
            MissionManager.Instance.OnActionDone(missionKey, 1);
        }
    }
}
