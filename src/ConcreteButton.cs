using UnityEngine;

public class ConcreteButton : MonoBehaviour {
    public void Click()
    {
        Messenger.Broadcast("CONCRETE_BUTTON_CLICKED", MessengerMode.DONT_REQUIRE_LISTENER);
    }
}
