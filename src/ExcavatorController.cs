/*
 * Runs the excavator's upper works every frame. While the player's drive regime is anything but
 * NonDrive, it only scrolls the track textures, keeps the body non-kinematic and silences the
 * hydraulics. In NonDrive, it freezes a nearly stopped body as kinematic, turns the tower from the
 * ExcavatorHorizontal axis, and steps the hole arm, small arm and scoop from their scrollbars
 * within limits offset by their start values. Each movement raises playHydraulicSound, and the
 * audio source is told to play or stop only when that flag differs from the last state sent.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using UnityEngine.UI;

public class ExcavatorController : MonoBehaviour
{

    [SerializeField]
    private Rigidbody holeArmRigidbody;
    [SerializeField]
    private Rigidbody smallArmRigidbody;
    [SerializeField]
    private Rigidbody scoopRigidbody;
    [SerializeField]
    private Transform holeArm;
    [SerializeField]
    private Transform smallArm;
    [SerializeField]
    private Transform scoop;
    [SerializeField]
    private Scrollbar holeArmControls;
    [SerializeField]
    private Scrollbar smallArmControls;
    [SerializeField]
    private Scrollbar scoopControls;
    [SerializeField]
    private Transform tower;
    [SerializeField]
    private Material leftTrack;
    [SerializeField]
    private Material rightTrack;

    [Header("SETTINGS")]
    [SerializeField]
    private float speedOfExcavator = 10f;
    [SerializeField]
    private float speedOfArm = 10f;
    [SerializeField]
    private float speedOfScoop = 50f;

    [Header("LIMITS")]
    [SerializeField]
    private float holeArmMaxAngle = 30, holeArmMinAngle = -30, smallArmMaxAngle = 30, smallArmMinAngle = -30, scoopMaxAngle = 30, scoopMinAngle = -30;

    [Header("Audio")]
    [SerializeField]
    private AudioSource hydraulicSound;

    private float initialHoleArmAngle, initialSmallArmAngle, initialScoopAngle;
    /// <summary>
    /// playHydraulicSound gathers this frame's movement, and currentHydraulicStatus holds the last
    /// state sent to the audio source, so Play is not restarted every frame.
    /// </summary>
    private bool playHydraulicSound;
    private bool currentHydraulicStatus;
    private ScoopController m_scoopController;

    void Awake()
    {
        m_scoopController = GetComponent<ScoopController>();
    }

    // Use this for initialization
    void Start()
    {
        initialHoleArmAngle = holeArm.localEulerAngles.z > 180 ? holeArm.localEulerAngles.z - 360 : holeArm.localEulerAngles.z;
        initialSmallArmAngle = smallArm.localEulerAngles.z > 180 ? smallArm.localEulerAngles.z - 360 : smallArm.localEulerAngles.z;
        initialScoopAngle = scoop.localEulerAngles.z > 180 ? scoop.localEulerAngles.z - 360 : scoop.localEulerAngles.z;
        currentHydraulicStatus = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (Managers.Player.driveRegime != PlayerManager.PlayerState.NonDrive)
        {
            ApllyTrackOffset();
            // In this regime the body is left to physics; only the NonDrive branch below switches
            // it to kinematic.
            GetComponent<Rigidbody>().isKinematic = false;
            HydraulicSound(false);
            currentHydraulicStatus = false;
            return;
        }

        // Below a speed of 0.3 the body becomes kinematic, so physics stops moving it. Only the
        // branch above sets it back.
        if (GetComponent<Rigidbody>().velocity.magnitude < 0.3f)
            GetComponent<Rigidbody>().isKinematic = true;

        // Reset every frame; the tower turn and the joint steps set it again whenever anything
        // moves.
        playHydraulicSound = false;

        float rotatorHorizontalExcavator = CrossPlatformInputManager.GetAxis("ExcavatorHorizontal");

        if (rotatorHorizontalExcavator != 0)
        {
            // Only yaw is kept, since x and z are rebuilt as 0. Example: speed 10 at full input 1
            // with deltaTime 0.02 turns the tower 0.2 degrees per frame.
            tower.transform.eulerAngles = new Vector3(0, tower.transform.eulerAngles.y + speedOfExcavator * rotatorHorizontalExcavator * Time.deltaTime, 0);
            playHydraulicSound = true;
        }

        // Each range is the start value plus the min and max limits. For example, a start of 0
        // with limits -30 and 30 lets the joint swing from -30 to 30.
        ApllyRotationTransform(holeArmControls, holeArm, initialHoleArmAngle + holeArmMinAngle, holeArmMaxAngle + initialHoleArmAngle, speedOfArm);
        ApllyRotationTransform(smallArmControls, smallArm, initialSmallArmAngle + smallArmMinAngle, smallArmMaxAngle + initialSmallArmAngle, speedOfArm);
        ApllyRotationTransform(scoopControls, scoop, initialScoopAngle + scoopMinAngle, scoopMaxAngle + initialScoopAngle, speedOfScoop);

        if (currentHydraulicStatus != playHydraulicSound)
        {
            HydraulicSound(playHydraulicSound);
            currentHydraulicStatus = playHydraulicSound;
        }
    }

    /// <summary>
    /// Uses the same scrollbar rule as ApllyRotationTransform, but turns the body by speed degrees
    /// per second about its local x axis through MoveRotation. The direction stays 0, giving no
    /// turn, when the scrollbar is between its ends or the limit is reached.
    /// </summary>
    private void ApllyRotationRigidbody(Scrollbar control, Rigidbody rotator, float minAngle, float maxAngle, float speed)
    {
        
        float localAngle = rotator.transform.localEulerAngles.z > 180 ? rotator.transform.localEulerAngles.z - 360 : rotator.transform.localEulerAngles.z;

        float direction = 0;
        if ((control.value == 1) && (localAngle < maxAngle))
            direction = 1;
        else if ((control.value == 0) && (localAngle > minAngle))
            direction = -1;
        Vector3 newAngle = new Vector3(speed, 0, 0);
        Quaternion deltaRotation = Quaternion.Euler(newAngle * Time.deltaTime * direction);
        rotator.MoveRotation(rotator.rotation * deltaRotation);
    }

    private void ApllyRotationTransform(Scrollbar control, Transform rotator, float minAngle, float maxAngle, float speed)
    {
        // Euler z arrives in the range 0..360, so values over 180 are shifted down. For example,
        // 350 reads as -10 and can then be compared with negative limits.
        float localAngle = rotator.transform.localEulerAngles.z > 180 ? rotator.transform.localEulerAngles.z - 360 : rotator.transform.localEulerAngles.z;

        // Only the scrollbar's end positions act: value 1 raises the angle, value 0 lowers it, and
        // anything between leaves it still. The limit is checked before the step, so a joint can
        // pass its limit by up to one frame's movement.
        if ((control.value == 1) && (localAngle < maxAngle))
        {
            rotator.transform.localEulerAngles = new Vector3(rotator.transform.localEulerAngles.x, rotator.transform.localEulerAngles.y, rotator.transform.localEulerAngles.z + speed * Time.deltaTime);
            playHydraulicSound = true;
        }
        else if ((control.value == 0) && (localAngle > minAngle))
        {
            rotator.transform.localEulerAngles = new Vector3(rotator.transform.localEulerAngles.x, rotator.transform.localEulerAngles.y, rotator.transform.localEulerAngles.z - speed * Time.deltaTime);
            playHydraulicSound = true;
        }
    }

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

    /// <summary>
    /// Scrolls both track materials along v by body speed times deltaTime. It then shifts the two
    /// tracks in opposite directions by the turn axis.
    /// </summary>
    private void ApllyTrackOffset()
    {
        float enginOnPosture = CrossPlatformInputManager.GetAxis("ExcavatorMovingVertical");
        float turn = CrossPlatformInputManager.GetAxis("ExcavatorMovingHorizontal");
        if (enginOnPosture > 0 || (enginOnPosture == 0 && GetComponent<Rigidbody>().velocity.magnitude > 0.03f))
        {
            // Speed is a magnitude, so the scroll direction comes from which branch runs. Forward
            // input, or none at a speed above 0.03, lands here; negative input runs the branch
            // below.
            leftTrack.mainTextureOffset += new Vector2(0, -GetComponent<Rigidbody>().velocity.magnitude * Time.deltaTime);
            rightTrack.mainTextureOffset += new Vector2(0, -GetComponent<Rigidbody>().velocity.magnitude * Time.deltaTime);
        }
        else if (enginOnPosture < 0 || GetComponent<Rigidbody>().velocity.magnitude > 0.03f)
        {
            leftTrack.mainTextureOffset -= new Vector2(0, -GetComponent<Rigidbody>().velocity.magnitude * Time.deltaTime);
            rightTrack.mainTextureOffset -= new Vector2(0, -GetComponent<Rigidbody>().velocity.magnitude * Time.deltaTime);
        }
        // Example: turn 1 with deltaTime 0.02 moves the left offset by -0.06 and the right offset
        // by +0.06.
        leftTrack.mainTextureOffset -= new Vector2(0, turn * 3 * Time.deltaTime);
        rightTrack.mainTextureOffset += new Vector2(0, turn * 3 * Time.deltaTime);
    }

}
