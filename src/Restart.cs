/*
 * Button handler that broadcasts the restart event and raises no error if nobody is listening.
 */
using UnityEngine;
using UnityEngine.UI;

public class Restart : MonoBehaviour {

	public void Click()
	{
		Messenger.Broadcast(AEventType.RESTAR_CLICKED.ToString(), MessengerMode.DONT_REQUIRE_LISTENER);
	}
}
