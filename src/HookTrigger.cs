/*
 * When a CargoAttach-tagged collider enters, broadcasts the keyHooked action and asks the
 * HookController to grab the cargo prefab from that object's AttachCargo. The action is broadcast
 * even when the hook already holds cargo.
 */
using System;
using UnityEngine;

public class HookTrigger : MonoBehaviour {

    [SerializeField]
    private HookController hookController;
    [SerializeField]
    private string keyHooked;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("CargoAttach"))
        {
            Messenger<String, int>.Broadcast("ACTION_DONE", keyHooked, 1, MessengerMode.DONT_REQUIRE_LISTENER);
            hookController.Grabb (other.gameObject.GetComponent<AttachCargo>().cargoType);
        }
    }    
}
