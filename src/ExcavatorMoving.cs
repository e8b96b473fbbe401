/*
 * Moves the excavator body with physics in FixedUpdate, but only while the player's drive regime
 * is NonDrive. The ExcavatorMovingVertical axis pushes the body along its forward direction, and
 * the ExcavatorMovingHorizontal axis twists it about its up axis. Both use acceleration mode, so
 * the body's mass does not change the response.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class ExcavatorMoving : MonoBehaviour {

    [SerializeField]
    private float linearSpeed = 5f;
    [SerializeField]
    private float angularSpeed = 30f;
    [SerializeField]
    private float forwardRear, leftRight;

    private Rigidbody rigidbodyThis;

	// Use this for initialization
	void Start () {
        rigidbodyThis = GetComponent<Rigidbody>();
	}
	
	void FixedUpdate () {
        if(Managers.Player.driveRegime != PlayerManager.PlayerState.NonDrive ) return;

        forwardRear = CrossPlatformInputManager.GetAxis("ExcavatorMovingVertical");
        leftRight = CrossPlatformInputManager.GetAxis("ExcavatorMovingHorizontal");

        Debug.DrawRay(transform.position, transform.up * 10, Color.blue);
        Debug.DrawRay(transform.position, transform.forward * 10, Color.yellow);

        ApllyMoving(forwardRear);
        ApllyRotating(leftRight);
    }

    private void ApllyMoving(float input)
    {
        if (Mathf.Abs(input) > 0)
        {
            // Example: linearSpeed 5 at input 0.5 adds 2.5 units per second squared forward, and a
            // negative input pushes backward.
            rigidbodyThis.AddForce(transform.forward * linearSpeed * input, ForceMode.Acceleration);
        }
    }

    private void ApllyRotating(float input)
    {
        if (Mathf.Abs(input) > 0)
        {
            // Torque follows the body's own up axis, so a tilted body turns about its tilted axis.
            rigidbodyThis.AddTorque(transform.up * angularSpeed * input, ForceMode.Acceleration);
        }       
    }
}
