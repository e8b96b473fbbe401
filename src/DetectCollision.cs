/*
 * Turns trigger contacts into messenger events that carry the assigned arm object. Entering sends
 * COLLISION_DETECTED and leaving sends COLLISION_FINISHED, while ConcretePump colliders are
 * ignored both ways.
 */
using UnityEngine;

public class DetectCollision : MonoBehaviour {
    public GameObject arm;

    //FOR EXCAVATOR 
    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("ConcretePump")) return;
        Messenger<GameObject>.Broadcast("COLLISION_DETECTED", arm, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("ConcretePump")) return;
        Messenger<GameObject>.Broadcast("COLLISION_FINISHED", arm, MessengerMode.DONT_REQUIRE_LISTENER);
    }

}
