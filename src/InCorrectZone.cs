/*
 * Announces through IN_CORRECT_ZONE when this object enters or leaves a CorrectZone-tagged
 * trigger, sending messageInZone on entry and messageOutZone on exit.
 */
using UnityEngine;

public class InCorrectZone : MonoBehaviour {

    [SerializeField]
    private string messageInZone;
    [SerializeField]
    private string messageOutZone = "None";
    
    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("CorrectZone"))
        {
            Messenger<string>.Broadcast("IN_CORRECT_ZONE", messageInZone, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("CorrectZone"))
        {
            Messenger<string>.Broadcast("IN_CORRECT_ZONE", messageOutZone, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    /// <summary>
    /// Disabling also sends the out-of-zone message, so listeners are not left with the in-zone
    /// one.
    /// </summary>
    void OnDisable()
    {
        Messenger<string>.Broadcast("IN_CORRECT_ZONE", messageOutZone, MessengerMode.DONT_REQUIRE_LISTENER);
    }
}
