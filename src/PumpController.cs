/*
 * Drives a concrete pump's boom while the player is out of drive mode. Each physics step the tower
 * yaws from a cross-platform axis, every boom arm bends from its own scrollbar within angle
 * limits, and the hose swings down or back to its rest pose. Messenger events toggle the hose and
 * the concrete spray, and they report arm collisions, which block further motion in the direction
 * the arm was moving. FixedUpdate raises a shared sound flag whenever something moves, and Update
 * turns that flag into starting or stopping the hydraulic audio.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public class PumpController : MonoBehaviour {

	[Header ("VEHICLE COMPONENTS")]
	[SerializeField] private Transform tower;
	[SerializeField] private GameObject concreteSpray;
	[SerializeField] private Transform concreteHose;
	[SerializeField] private Transform hoseEnd;
	
	[Header ("VEHICLE SETTINGS")]
	[SerializeField] private float speedTower;
	[SerializeField] private float speedHose;
	[SerializeField] private ArmInput[] armsInputs;
	[SerializeField] private LayerMask objectOnConcreteLayer;

	[Header ("AUDIO")]
	[SerializeField] private AudioSource hydraulicSound;

	/// <summary>
	/// Set by any movement during FixedUpdate and read by Update; cleared again at the start of
	/// each FixedUpdate.
	/// </summary>
	private bool playHydraulicSound = false;
	/// <summary>
	/// Last state passed to the audio source, so Play and Stop run only when the state changes.
	/// </summary>
	private bool currentHydraulicStatus = false;
	
	private bool canMove = true;

	private List<Transform> arms;
	private float[] currentInput;
	private Quaternion defaultHoseRotation;
	private Quaternion defaultDown;
	private bool hoseLiftDown;
	private bool concreteClicked;
	private bool concreteStatus;
	private bool concreteHoseStatus;

	public Vector3 vtest;
	public float vangle;

	#region [ SYSTEM METHODS ]
	private void Subscribing()
	{
		Messenger<GameObject>.AddListener(MEventType.COLLISION_DETECTED.ToString(), OnCollisionDetected);
		Messenger<GameObject>.AddListener(MEventType.COLLISION_FINISHED.ToString(), OnCollisionFinished);
		Messenger.AddListener(AEventType.HOSE_BUTTON_CLICKED.ToString(), OnHoseButtonClicked);
        Messenger.AddListener(AEventType.CONCRETE_BUTTON_CLICKED.ToString(), OnConcreteButtonClicked);
    }

    private void Unsubscribing()
	{
		Messenger<GameObject>.RemoveListener(MEventType.COLLISION_DETECTED.ToString(), OnCollisionDetected);
		Messenger<GameObject>.RemoveListener(MEventType.COLLISION_FINISHED.ToString(), OnCollisionFinished);
        Messenger.RemoveListener(AEventType.HOSE_BUTTON_CLICKED.ToString(), OnHoseButtonClicked);
        Messenger.RemoveListener(AEventType.CONCRETE_BUTTON_CLICKED.ToString(), OnConcreteButtonClicked);
    }

    private void OnDestroy()
	{
		Unsubscribing();
	}

	private void Start()
	{
		// Listeners are added here and removed in OnDestroy, so each subscription made at start is
		// matched by one removal.
		Subscribing();
		InitializeSettings();
		currentHydraulicStatus = false;
	}

    private void InitializeSettings()
	{
		concreteStatus = false;
		concreteHoseStatus = false;
		concreteClicked = false;
		// Captured at start as the hose's raised pose, which Hose eases back to whenever the hose
		// is not lowered; Start runs before the first FixedUpdate, so it is set in time.
		defaultHoseRotation = concreteHose.localRotation;
		defaultDown = Quaternion.Euler(Vector3.forward);

		foreach (ArmInput input in armsInputs)
		{
			// Every arm starts free to move both ways; collision events clear these flags later.
			input.canMoveUp = true;
			input.canMoveDown = true;
		}
	}

    void Update()
	{
		// In any drive regime the body is handed back to physics, the sound is silenced and no
		// boom input is read.
		if (Managers.Player.driveRegime != PlayerManager.PlayerState.NonDrive)
		{
			GetComponent<Rigidbody>().isKinematic = false;
			HydraulicSound(false);
			return;
		}

		HydraulicSound(playHydraulicSound);
    }

    void FixedUpdate()
	{
		// Cleared first, so the sound keeps playing only if a movement in this step sets the flag
		// again.
		playHydraulicSound = false;
		if (Managers.Player.driveRegime != PlayerManager.PlayerState.NonDrive)
		{
			GetComponent<Rigidbody>().isKinematic = false;
			HydraulicSound(false);
			return;
		}

		// StopMoving makes the body kinematic once it is nearly still, so the truck stays put
		// while the boom works.
		StopMoving();
		Tower();
		Arm();
		Hose();
	}
    #endregion

    private void Hose()
	{
		if (hoseLiftDown)
		{
			// Slerp moves a fraction speedHose times the step of the remaining turn. For example,
			// speedHose 2 with a 0.02 s step covers 4% of what is left on each call, so the hose
			// eases in gradually rather than arriving at a fixed time.
			concreteHose.rotation = Quaternion.Slerp(concreteHose.rotation, Quaternion.Euler(Vector3.down), speedHose * Time.deltaTime);

            if (concreteClicked)
			{
				RaycastHit hit = new RaycastHit();

				// Only while the hose is lowered and concrete is on: a ray is cast 50 units
				// straight down from the hose end and hits only the configured layer.
				if (Physics.Raycast(hoseEnd.position, Vector3.down, out hit, 50, objectOnConcreteLayer))
				{
					//если отладка, то рисуется луч пушки снизу
					if (Debug.isDebugBuild) 
						Debug.DrawRay(hoseEnd.position, 10 * Vector3.down, Color.red);

					// The hit object receives the Pour call if it has a receiver for it; objects
					// without one are passed over without an error.
					hit.transform.gameObject.SendMessage("Pour", SendMessageOptions.DontRequireReceiver);
				}
			}
		}
		else
		{
            concreteHose.localRotation = Quaternion.Slerp(concreteHose.localRotation, defaultHoseRotation, speedHose * Time.deltaTime);
        }
	}

	//finds arms by gameobject
	private ArmInput FindArm(GameObject arm)
	{
		foreach (ArmInput input in armsInputs)
		{
			if (input.arm == arm.transform)
			{
				return input;
			}
		}
		return null;
	}

	private void OnCollisionDetected(GameObject arm)
	{
		// Only the direction the slider is pushed at the moment of contact gets blocked; a slider
		// resting between the ends blocks nothing.
		var input = FindArm(arm);

		//forbid moving in forward positive direction
		if (input.input.value == 1)
		{
			input.canMoveUp = false;
		}

		//forbid moving in backward negative direction
		if (input.input.value == 0)
		{
			input.canMoveDown = false;
		}
	}

	private void OnCollisionFinished(GameObject arm)
	{
		var input = FindArm(arm);
		// Leaving contact frees both directions, whichever one had been blocked.
		input.canMoveUp = true;
		input.canMoveDown = true;
	}

	private void Tower()
	{
		float input = CrossPlatformInputManager.GetAxis("ConcretePumpHorizontal");
		// The axis value times speedTower gives degrees per second around world Y; zero input
		// leaves both the tower and the sound flag untouched.
		ApllyRotation(tower, input, speedTower);
	}

	private void Arm()
	{
		foreach (ArmInput input in armsInputs)
		{
			ApllyCurving(input.arm, input.input.value, input.speed, input.xRotAxis, input.yRotAxis, input.zRotAxis, input.minAngle, input.maxAngle, input);
		}
	}

	private void ApllyRotation(Transform rotator, float input, float speed)
	{
		if (input != 0)
		{
			rotator.eulerAngles += new Vector3(0, speed * input * Time.deltaTime, 0);
			playHydraulicSound = true;
		}
	}

    /// <summary>
    /// Bends one arm by one step and undoes that step if the arm leaves its angle range; returns
    /// the slider value it was given.
    /// </summary>
    private float ApllyCurving(Transform rotator, float input, float speed, bool xAxis, bool yAxis, bool zAxis, float minAngle, float maxAngle, ArmInput armInput)
	{
		Vector3 axis = Vector3.zero;

		float thisSpeed = speed;
		bool thisSound = playHydraulicSound;

		// If more than one axis flag is set, the last one checked wins, so z beats y and y beats
		// x.
		if (xAxis)
		{
			axis = Vector3.right;
		}
		if (yAxis)
		{
			axis = Vector3.up;
		}
		if (zAxis)
		{
			axis = Vector3.forward;
		}

		// The scrollbar works as a three-state switch: 1 turns forward, 0 turns backward, and any
		// value in between leaves the speed at 0. For example, 0.5 gives no motion and no sound.
		if (input == 1)
		{
            playHydraulicSound = true;
            if (!armInput.canMoveUp)
			{
				thisSpeed = 0;
			}
		}
		else if (input == 0)
		{
			thisSpeed *= -1;
            playHydraulicSound = true;
            if (!armInput.canMoveDown)
			{
				thisSpeed = 0;
			}
		}
		else
		{
			thisSpeed = 0;
		}

		// Turns degrees per second into degrees for this physics step.
		thisSpeed *= Time.deltaTime;

		Vector3 moduleAngles = rotator.localEulerAngles;

        //поворачиваем руку вокруг выбранной оси
        rotator.Rotate(axis, thisSpeed);

		// Signed tilt of the arm's up axis from its parent's up axis, positive toward the axis
		// perpendicular to the parent's right and up; it is checked against minAngle to maxAngle
		// in degrees.
		float angle = DirectionAngle(armInput.parent.up, rotator.up, Vector3.Cross(armInput.parent.right, armInput.parent.up));

		if (angle < minAngle || angle > maxAngle)
		{
			// Restores the sound flag to its value before this arm, so an arm that hits its limit
			// doesn't start the sound.
			playHydraulicSound = thisSound;
			//back moving if the limit angle has benn overcome 
			rotator.Rotate(axis, -1 * thisSpeed);
		}

        
        return input;
	}

    /// <summary>
    /// Vector3.Angle gives 0 to 180, and the sign flips when to points against direction, so the
    /// result spans -180 to 180. For example, a 30 degree tilt away from direction returns -30.
    /// </summary>
    float DirectionAngle(Vector3 from, Vector3 to, Vector3 direction)
    {
        float angle = Vector3.Angle(from, to);
        if (Vector3.Dot(to, direction) < 0)
        {
            angle *= -1;
        }

        return angle;
    }	

	private void StopMoving()
	{
		// Below 0.3 units per second the body is made kinematic, which pins the truck; switching
		// to a drive regime makes it dynamic again.
		if (GetComponent<Rigidbody>().velocity.magnitude < 0.3f)
		{
			GetComponent<Rigidbody>().isKinematic = true;
		}
    }

	private void HydraulicSound(bool enable)
	{
		if (currentHydraulicStatus != enable)
		{
			if (enable)
			{
				hydraulicSound.Play();
			}
			else
			{
				hydraulicSound.Stop();
			}
			currentHydraulicStatus = enable;
		}
	}

	private void OnHoseButtonClicked()
	{
		concreteHoseStatus = !concreteHoseStatus;
		// The hose lowers while this is on; pressing the button again raises it back to its
		// default rotation.
		hoseLiftDown = concreteHoseStatus;
	}

	private void OnConcreteButtonClicked()
	{
		concreteStatus = !concreteStatus;
        // The spray object shows only while concrete is on, and Hose pours only while both this
        // and the lowered hose are on.
        concreteSpray.SetActive(concreteStatus);
		concreteClicked = concreteStatus;
	}
}

/// <summary>
/// Per-arm settings edited in the inspector. arm is the transform that rotates, parent supplies the
/// reference axes, input is the scrollbar, the angles are in degrees and speed is in degrees per
/// second.
/// </summary>
[Serializable]
public class ArmInput {
	public Transform arm;
	public Transform parent;
	public Scrollbar input;
	public bool xRotAxis;
	public bool yRotAxis;
	public bool zRotAxis;
	public float minAngle;
	public float maxAngle;
	public bool xMoveAxis;
	public bool yMoveAxis;
	public bool zMoveAxis;
	public float minLength;
	public float maxLength;
	public float speed;
	/// <summary>
	/// Cleared by a collision event for the direction the arm was moving, and restored when that
	/// collision ends.
	/// </summary>
	public bool canMoveUp;
	public bool canMoveDown;

}
