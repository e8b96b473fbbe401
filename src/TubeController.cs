/*
 * Cargo piece that broadcasts an attach attempt, carrying itself and the other transform, when it
 * enters a trigger with the configured tag. It listens for completed actions, and when one carries
 * its cargo key while the cargo can still move, it locks the cargo and detaches it to the scene
 * root. Listening starts in Start and ends in OnDestroy.
 */
using UnityEngine;

public class TubeController : MonoBehaviour {

    
    public string tagToAttachCargo;

    private CargoSettings cargo;

    #region SYSTEM METHODS
    void Start()
    {
        cargo = GetComponent<CargoSettings>();

        Subscribe();
    }

    private void OnDestroy()
    {
        Unsubscribe();
    }

    private void Subscribe()
    {
        Messenger<string, int>.AddListener(AEventType.ACTION_DONE.ToString(), OnActionDone);
    }

    private void Unsubscribe()
    {
        Messenger<string, int>.RemoveListener(AEventType.ACTION_DONE.ToString(), OnActionDone);
    }
    #endregion

    private void OnActionDone(string key, int amount)
    {
        // Only the first matching action has an effect, because canMove is cleared here and later
        // events fail the check.
        if (key == cargo.key && cargo.canMove)
        {
            cargo.canMove = false;
            transform.SetParent(null);
        }
    }
    #region SHITS

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(tagToAttachCargo))
        {
            Messenger<Transform, Transform>.Broadcast(AEventType.ATTACH_TRY.ToString(), transform, other.transform, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }
    #endregion


}
