// Stand-in for Realistic Car Controller: the car controller's steering flags, the car camera that
// follows the player's car, and the camera manager (its camera modes are not modelled).
using UnityEngine;

public class RCCCarControllerV2 : MonoBehaviour
{
    public bool useAccelerometerForSteer;
    public bool steeringWheelControl;
}

// Sits distance behind and height above playerCar, looking at the car raised by heightOffset.
public class RCCCarCamera : MonoBehaviour
{
    public Transform playerCar;
    public float distance = 6f;
    public float height = 2f;
    public float heightOffset;

    // Takes the object tagged Player as the car to follow.
    public void Init()
    {
        var player = GameObject.FindGameObjectWithTag("Player");
        if (player != null)
            playerCar = player.transform;
    }

    void LateUpdate()
    {
        if (!playerCar)
            return;
        transform.position = playerCar.position - playerCar.forward * distance + Vector3.up * height;
        transform.LookAt(playerCar.position + Vector3.up * heightOffset);
    }
}

public class RCCCamManager : MonoBehaviour
{
    public void Init() { }
}
