/*
 * Click broadcasts PAUSE_CLICKED through Messenger, leaving pause handling to its listeners.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour {
    public void Click()
    {
        Messenger.Broadcast("PAUSE_CLICKED", MessengerMode.DONT_REQUIRE_LISTENER);
    }
}
