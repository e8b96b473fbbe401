/*
 * Reports a mission action through the ACTION_DONE message when the player reaches this trigger.
 * Without stopPlayer, entering is enough; with stopPlayer, the player must stay inside with a
 * speed below 0.5. Dig-type missions instead require the player's vehicle to be the
 * KruppDiggingMachine with its scoop active, checked both on enter and on every stay frame, so the
 * broadcast can repeat while that holds.
 */
using UnityEngine;

public class FinishReached : MonoBehaviour
{
    public string missionKey;
    public bool stopPlayer;
	public bool isDigTypeMission;
	public bool isNeedShowArrow = true;
    GameObject player;

    void Start()
    {
        player = PlayerManager.instance.player;
    }

    void OnTriggerEnter(Collider other)
    {

        // Trigger colliders on the player are ignored, except for dig-type missions.
        if (other.CompareTag("Player") && (!other.isTrigger || isDigTypeMission))
        {
            if (!stopPlayer)
            {
			if (isDigTypeMission && player.GetComponent<Vehicle>().typeOfVehicle.Equals(VehicleType.KruppDiggingMachine) && player.GetComponent<KDMScoopControl>().isScoopActive)
				{
					Messenger<string, int>.Broadcast ("ACTION_DONE", missionKey, 1, MessengerMode.DONT_REQUIRE_LISTENER);
				}
			else if(isDigTypeMission == false)
				{
					Messenger<string, int>.Broadcast ("ACTION_DONE", missionKey, 1, MessengerMode.DONT_REQUIRE_LISTENER);
				}
                
            }
        }
    }

    void OnTriggerStay(Collider other)
    {
		if(!isDigTypeMission)
		{
		        // Fires on every stay frame while the speed stays under 0.5, not just once.
		        if (stopPlayer && other.CompareTag("Player") && !other.isTrigger)
		        {
				if (Managers.Player.CalculateVelocity() < 0.5f)
				{
		                Messenger<string, int>.Broadcast("ACTION_DONE", missionKey, 1, MessengerMode.DONT_REQUIRE_LISTENER);
		        	}
		        }
		}
		else
		{
			if (other.CompareTag("Player") && player.GetComponent<Vehicle>().typeOfVehicle.Equals(VehicleType.KruppDiggingMachine) && player.GetComponent<KDMScoopControl>().isScoopActive)
			{
				Messenger<string, int>.Broadcast ("ACTION_DONE", missionKey, 1, MessengerMode.DONT_REQUIRE_LISTENER);
			}
		}
    }
}
