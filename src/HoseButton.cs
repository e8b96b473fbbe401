using UnityEngine;

public class HoseButton : MonoBehaviour {
    public void Click()
    {
        Messenger.Broadcast("HOSE_BUTTON_CLICKED", MessengerMode.DONT_REQUIRE_LISTENER);
    }
}
