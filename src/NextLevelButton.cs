/*
 * Click broadcasts NEXT_LEVEL_CLICKED through Messenger, leaving the response to its listeners.
 */
using UnityEngine;

public class NextLevelButton : MonoBehaviour {

    public void Click()
    {
        Messenger.Broadcast("NEXT_LEVEL_CLICKED", MessengerMode.DONT_REQUIRE_LISTENER);
    }
	
}
