/*
 * Drives an excavator's turret, small arm and scoop while the player is not in a driving regime,
 * and plays a hydraulic sound while any of them moves. Awake reads the vehicle type to choose the
 * scoop's starting rotation. Each Update either hands control back to physics (driving) or freezes
 * a nearly stopped body and applies input: an axis turns the tower, and two scrollbars used as
 * three-way switches move the arm and tilt the scoop through short DOTween tweens. Every moving
 * part raises the shared playHydraulicSound flag. The sound is started or stopped only when that
 * flag differs from the last state applied.
 */
using System;

using UnityEngine;
using Object = UnityEngine.Object;
using DG.Tweening;
using GameConstants;
using UnityStandardAssets.CrossPlatformInput;
using UnityEngine.UI;

public class ExcavatorQuarryController : MonoBehaviour
{
	#region variables 
    [SerializeField]
    Transform smallArm;
    [SerializeField]
    Transform scoop;
    [SerializeField]
    Scrollbar smallArmControls, scoopControls;
    [SerializeField]
    Transform tower;
    

   
    float initialHoleArmAngle;
    float initialSmallArmAngle;
    float initialScoopAngle;
    /// <summary>
    /// Reset to false at the start of every active Update and set true by any part that moves that
    /// frame.
    /// </summary>
    bool playHydraulicSound;
    /// <summary>
    /// Last value passed to HydraulicSound, so Play and Stop are called only on a change and not on
    /// every frame.
    /// </summary>
    bool currentHydraulicStatus;
    ScoopController m_scoopController;
    VehicleType typeOfVehicle;
    /// <summary>
    /// Target local Euler rotation of the scoop, built up across frames; only x changes after
    /// Awake.
    /// </summary>
    Vector3 curRotation;

	/*---------------- Speed of the tower rotation, the small arm motion and the scoop rotation --------------*/

    [Header("SETTINGS")]
    [SerializeField] float speedOfExcavator = 10;
    /// <summary>
    /// Arm speed is in local units per second, and the scoop speed is in degrees per second; both
    /// are scaled by Time.deltaTime.
    /// </summary>
    [SerializeField] float speedOfArm = 10;
    [SerializeField] float speedOfScoop = 50;

	/*------------------- LIMITS to each part of the excavator
	definition:  minimum and maximum distance of the small arm
	minimum and maximum angle of the scoop
	------------------------------------*/

    [Header("LIMITS")]
    [SerializeField] float smallArmMaxDist = 5;	
	/// <summary>
	/// The arm limits are compared with the arm's local Y position, and the scoop limits with
	/// curRotation.x.
	/// </summary>
	[SerializeField] float smallArmMinDist = -5;    
	[SerializeField] float scoopMaxAngle = 30;		
	[SerializeField] float scoopMinAngle = -30 ;


    [Header("Audio")]
    [SerializeField] AudioSource hydraulicSound;
	#endregion
	
    private void Awake()
    {
        m_scoopController = GetComponent<ScoopController>();
        // Needs a Vehicle component on the same object; the quarry variant starts the scoop at
        // (270, 270, 0), every other type at zero.
        typeOfVehicle = GetComponent<Vehicle>().GetVehicleType;
        if (typeOfVehicle == VehicleType.ExcavatorQuarry)
        {
            curRotation = new Vector3(270, 270, 0);
        }
        else
        {
            curRotation = Vector3.zero;
        }
    }
	
	
	// On Start store the initial angle of the scoop
    void Start ()
    {
        initialScoopAngle = scoop.rotation.z;
        currentHydraulicStatus = false;
    }
	
	// Update is called once per frame
	void Update ()
    {
        // While driving, the body is returned to physics, the sound is stopped and all arm input
        // is skipped.
        if (Managers.Player.driveRegime != PlayerManager.PlayerState.NonDrive)
        {
            GetComponent<Rigidbody>().isKinematic = false;
            HydraulicSound(false);
            currentHydraulicStatus = false;
            return;
        }
        // Below 0.3 units per second the body is made kinematic, so it holds still while the arm
        // works.
        if (GetComponent<Rigidbody>().velocity.magnitude < 0.3f)
        {
            GetComponent<Rigidbody>().isKinematic = true;
        }
        playHydraulicSound = false;
		
		/*Gets input from CrossPlatformInputManager
		* (keyboard, joystick or on-screen controls)
		*/

        float inputAxis = CrossPlatformInputManager.GetAxis("ExcavatorHorizontal");
        if (inputAxis != 0)
        {
            // Only yaw is kept; x and z are written as 0. Example: speed 10 and axis 1 at 60 fps
            // add about 0.17 degrees per frame.
            tower.transform.localEulerAngles = new Vector3(0, tower.transform.localEulerAngles.y + speedOfExcavator * inputAxis * Time.deltaTime, 0);
            playHydraulicSound = true;
        }
        // Both movers run before the sound check, so either one can raise the flag for this frame.
        ApplyMoveDOTween(smallArmControls, smallArm, smallArmMinDist, smallArmMaxDist, speedOfArm);
        ApplyRotationDOTween(scoopControls, scoop, scoopMinAngle, scoopMaxAngle, speedOfScoop);
        if (currentHydraulicStatus != playHydraulicSound)
        {
            HydraulicSound(playHydraulicSound);
            currentHydraulicStatus = playHydraulicSound;
        }
	}

    private void ApllyRotationRigidbody(Scrollbar control, Rigidbody rotator, float minAngle, float maxAngle, float speed)
    {
        float zRotation = (rotator.transform.localEulerAngles.z > 180) ? (rotator.transform.localEulerAngles.z - 360) : rotator.transform.localEulerAngles.z;
        float dir = 0;
        if (control.value == 1f && zRotation < maxAngle)
        {
            dir = 1;

        }
        else if (control.value == 0f && zRotation > minAngle)
        {
            dir = -1;

        }
        Vector3 rotationAxon = new Vector3(speed, 0, 0);
        Quaternion xRotation = Quaternion.Euler(rotationAxon * Time.deltaTime * dir);
        rotator.MoveRotation(rotator.rotation * xRotation);
    }

    private void ApllyRotationTransform(Scrollbar control, Transform rotator, float minAngle, float maxAngle, float speed)
    {
        float zRotation = (rotator.transform.localEulerAngles.z > 180) ? (rotator.transform.localEulerAngles.z - 360) : rotator.transform.localEulerAngles.z;
        if (control.value == 1f && zRotation < maxAngle)
        {
            rotator.transform.localEulerAngles = new Vector3(rotator.transform.localEulerAngles.x + speed * Time.deltaTime, rotator.transform.localEulerAngles.y, rotator.transform.localEulerAngles.z);
            playHydraulicSound = true;
        }
        else if (control.value == 0f && zRotation > minAngle)
        {
            rotator.transform.localEulerAngles = new Vector3(rotator.transform.localEulerAngles.x, rotator.transform.localEulerAngles.y, rotator.transform.localEulerAngles.z - speed * Time.deltaTime);
            playHydraulicSound = true;
        }
    }

    /// <summary>
    /// The scrollbar acts as a switch: exactly 1 lowers curRotation.x toward minAngle, exactly 0
    /// raises it toward maxAngle, and any other value holds it.
    /// </summary>
    private void ApplyRotationDOTween(Scrollbar control, Transform rotator, float minAngle, float maxAngle, float speed)
    {
        float dir = 0;
        // The limit is checked before the step, so x can pass a limit by one step. With the quarry
        // start of 270 and limits of ±30, only the lowering direction applies until x falls below
        // 30.
        if (control.value == 1f && curRotation.x > minAngle)
        {
            playHydraulicSound = true;
            dir = -1;
        }
        else if (control.value == 0f && curRotation.x < maxAngle)
        {
            playHydraulicSound = true;
            dir = 1;

        }
        // Example: speed 50 at 60 fps moves the target about 0.83 degrees per frame.
        curRotation.x += dir * speed * Time.deltaTime;
        // A new 0.1-second tween toward the accumulated target starts every frame, even when dir
        // is 0.
        rotator.DOLocalRotate(curRotation, 0.1f);

    }

    /// <summary>
    /// Uses the same switch scheme on local Y: a value of exactly 1 moves down toward minDist, and
    /// exactly 0 moves up toward maxDist.
    /// </summary>
    private void ApplyMoveDOTween(Scrollbar control, Transform mover, float minDist, float maxDist, float speed)
    {
        float dir = 0;
        if (control.value == 1f)
        {
            if (mover.localPosition.y > minDist)
            {
                playHydraulicSound = true;
                dir = -1;
            }
        }
        else if (control.value == 0)
        {
            if (mover.localPosition.y < maxDist)
            {
                playHydraulicSound = true;
                dir = 1;
            }
        }
        // The target is taken from the current position, which lags behind the previous frame's
        // tween. Example: speed 10 at 60 fps aims about 0.17 units past it.
        mover.DOLocalMoveY(mover.localPosition.y + dir * speed * Time.deltaTime, 0.1f);
    }

    /// <summary>
    /// Requires hydraulicSound to be assigned in the Inspector.
    /// </summary>
    private void HydraulicSound(bool enable)
    {
        if (enable)
        { 
            hydraulicSound.Play();
        }
        else
        {
            hydraulicSound.Stop();
        }
    }
}
