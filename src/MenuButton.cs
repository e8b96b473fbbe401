using UnityEngine;

public class MenuButton : MonoBehaviour {
    public void Click()
    {
        Messenger.Broadcast("MENU_CLICKED", MessengerMode.DONT_REQUIRE_LISTENER);
    }
}
