/*
 * Controls a pile driver's tower, drill, tube and hook from one axis and three scrollbars while
 * the player is in NonDrive; while driving it only scrolls the track textures. Each NonDrive
 * Update clears playHydraulicSound, and the tower rotation and the Aplly methods set it again. The
 * hydraulic sound is started or stopped only when that flag changes. Drill and tube are linked by
 * drillTubeOffset: the drill cannot rise past the tube's offset position and the tube cannot sink
 * below the drill's. Moving the drill down inside the zone named by keyInCorrectZone lets the
 * child Deformer deform, and crossing the drill height threshold is broadcast as
 * DRILL_UNDER_TERRAIN.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public class PileDriverController : MonoBehaviour
{
    [Header("VEHICLE COMPONENTS")]
    [SerializeField] private Transform arm;
    [SerializeField] private Transform tower;
    [SerializeField] private Transform drill;
    [SerializeField] private Material leftTrack;
    [SerializeField] private Material rightTrack;
    [SerializeField] private Transform hook;
    [SerializeField] private Transform trossAnchor;
    [SerializeField] private Transform tross;
    [SerializeField] private Transform drillTubeAnchor;
    [SerializeField] private Transform drillAnchor;
    [SerializeField] private Transform tube;
    [SerializeField] private Transform tubeAnchor;
    [SerializeField] private Transform tubeAnchorTower;
    [Header("VEHICLE SETTINGS")]
    [SerializeField] private float speedTower;
    [SerializeField] private float speedDrill;
    [SerializeField] private float speedRotDrill;
    [SerializeField] private float speedHook;
    [SerializeField] private float minDrillPosition;
    [SerializeField] private float maxDrillPosition;
    [SerializeField] private float maxTrosLength;
    [SerializeField] private float minTubePosition;
    [SerializeField] private float maxTubePosition;
    [SerializeField] private float speedRotTubing;
    [SerializeField] private float speedMovTubing;
    [Header("VEHICLE INPUT")]
    [SerializeField] private Scrollbar drillControls;
    [SerializeField] private Scrollbar tubeControls;
    [SerializeField] private Scrollbar hookCraneControl;
    [Header("AUDIO")]
    [SerializeField] private AudioSource hydraulicSound;
    [Header("KEYS")]
    [SerializeField] private string keyInCorrectZone;

    public float vtest;

    private bool playHydraulicSound = false;
    private bool currentHydraulicStatus = false;
    private Deformer deformer;

    private bool inCorrectZone;
    /// <summary>
    /// Vertical gap between tube and drill. Example: a tube at 160 and a drill at 150 give 10, so
    /// the drill tops out at tube minus 10 and the tube bottoms out at drill plus 10.
    /// </summary>
    private float drillTubeOffset;
    private bool drillUnderTerrain;
    /// <summary>
    /// Last drill state that was broadcast, so DRILL_UNDER_TERRAIN fires only on a change.
    /// </summary>
    private bool currentDrillTerrainStatus;

    // Use this for initialization
    void Start()
    {
        InitializeSettings();
        FindDeformer();
        Subscribing();
    }

    private void OnDestroy()
    {
        Unsubscribing();
    }

    private void Subscribing()
    {
        Messenger<string>.AddListener("IN_CORRECT_ZONE", CorrectZoneHandler);
        Messenger<Transform, Transform>.AddListener("ATTACH_TRY", OnAttachTry);
    }

    private void Unsubscribing()
    {
        Messenger<string>.RemoveListener("IN_CORRECT_ZONE", CorrectZoneHandler);
        Messenger<Transform, Transform>.RemoveListener("ATTACH_TRY", OnAttachTry);
    }

    private void InitializeSettings()
    {
        currentDrillTerrainStatus = false;
        drillUnderTerrain = false;
        inCorrectZone = false;
        currentHydraulicStatus = false;
        // Captured once, before any movement, so the gap keeps the starting layout.
        drillTubeOffset = tube.localPosition.y - drill.localPosition.y;
    }

    private void CorrectZoneHandler(string message)
    {
        // Any IN_CORRECT_ZONE message other than the key clears the flag, so it holds only the
        // latest message.
        if (message == keyInCorrectZone)
        {
            inCorrectZone = true;
        }
        else
        {
            inCorrectZone = false;
        }
    }

    private void OnAttachTry(Transform child, Transform newParent)
    {
        // Any ATTACH_TRY broadcast reparents the given child, whichever vehicle is active.
        child.SetParent(newParent);
    }

    // Update is called once per frame
    void Update()
    {
        // Outside NonDrive the rig is left alone. Tracks scroll, physics stays dynamic and the
        // hydraulic sound is stopped every frame.
        if (Managers.Player.driveRegime != PlayerManager.PlayerState.NonDrive)
        {
            ApllyTrackOffset();
            GetComponent<Rigidbody>().isKinematic = false;
            HydraulicSound(false);
            currentHydraulicStatus = false;
            return;
        }

        // A nearly still body becomes kinematic so physics no longer moves it while the rig is
        // worked; only the branch above turns this off again.
        if (GetComponent<Rigidbody>().velocity.magnitude < 0.3f)
        {
           GetComponent<Rigidbody>().isKinematic = true;
        }


        // Cleared each frame; any part that moves this frame sets it again.
        playHydraulicSound = false;

        float input = CrossPlatformInputManager.GetAxis("PileDriverHorizontal");
        // Tower rotation is blocked while the drill is below the height threshold.
        if (drillUnderTerrain)
            input = 0.0f;
        if (input != 0.0f)
        {
            // speedTower is in degrees per second at full axis input.
            tower.eulerAngles += new Vector3(0.0f, speedTower * input * Time.deltaTime, 0.0f);
            playHydraulicSound = true;
        }
        
        ApllyDrilling();
        ApllyHooking();
        ApllyTubing();

        // Play and Stop are called only on a change, so the clip is not restarted every frame.
        if (currentHydraulicStatus != playHydraulicSound)
        {
            HydraulicSound(playHydraulicSound);
            currentHydraulicStatus = playHydraulicSound;
        }

        if(currentDrillTerrainStatus != drillUnderTerrain)
        {
            currentDrillTerrainStatus = drillUnderTerrain;
            Messenger<bool>.Broadcast("DRILL_UNDER_TERRAIN", drillUnderTerrain, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    private void ApllyHooking()
    {
        float distance = Vector3.Distance(hook.transform.position, trossAnchor.transform.position);
        // The distance is made negative when the hook is above the rope anchor, so such a hook
        // always counts as within maxTrosLength and never as above 7.
        distance = hook.transform.position.y > trossAnchor.transform.position.y ? -distance : distance;
        float trueDistance = hook.transform.position.y;

        // The scrollbars act as three-way switches: only exactly 0 or exactly 1 moves anything,
        // and any value between is idle. Here 0 grows the rope's Y scale up to maxTrosLength, and
        // 1 shrinks it while the distance stays above 7.
        if (hookCraneControl.value == 0.0f && distance < maxTrosLength)
        {
            tross.transform.localScale += speedHook * Vector3.up * Time.deltaTime;
            playHydraulicSound = true;
        }
        else if (hookCraneControl.value == 1.0f && distance  > 7.0f)
        {
            tross.transform.localScale += speedHook * Vector3.down  * Time.deltaTime;
            playHydraulicSound = true;
        }

        // The hook is snapped to the rope's first child every frame, so it follows the scaled
        // rope.
        hook.transform.position = tross.GetChild(0).transform.position;
    }

    private void ApllyDrilling()
    {
        // The drill's upper limit is the tube position minus the offset, capped at
        // maxDrillPosition.
        float pos = tube.localPosition.y - drillTubeOffset;
        pos = Mathf.Min(pos, maxDrillPosition);
        ApllyYTransform(drillControls, drill, minDrillPosition, pos, speedDrill, true);
        // Rotation uses the same scrollbar with no position limit, so the drill still spins at
        // either end of its travel.
        ApplyYRotation(drillControls, drill, speedRotDrill);


        // Below a local height of 145 the drill counts as under terrain.
        if(drill.localPosition.y < 145.0f)
        {
            drillUnderTerrain = true;
        }
        else
        {
            drillUnderTerrain = false;
        }
    }

    private void ApllyTubing()
    {
        // The tube's lower limit is the drill position plus the offset, but never below
        // minTubePosition.
        float posDrill = drill.localPosition.y + drillTubeOffset;
        posDrill = Mathf.Max(minTubePosition, posDrill);
        ApllyYTransform(tubeControls, tube, posDrill, maxTubePosition, speedMovTubing, false);
    }

    /// <summary>
    /// Moves the part up at value 1 until maxPos, or down at value 0 until minPos. With deformator
    /// set, a downward frame allows deformation only inside the correct zone. An upward frame
    /// leaves it as it was, and idle or blocked frames turn it off. The tube passes false and never
    /// touches the deformer.
    /// </summary>
    private void ApllyYTransform(Scrollbar control, Transform part, float minPos, float maxPos, float speedMovement, bool deformator)
    {
        float pos = part.localPosition.y;

        if (control.value == 1.0f && pos < maxPos)
        {
            part.transform.localPosition += new Vector3(0.0f, speedMovement * Time.deltaTime, 0.0f);
            playHydraulicSound = true;
        }
        else if (control.value == 0.0f && pos > minPos)
        {
            part.transform.localPosition -= new Vector3(0.0f, speedMovement * Time.deltaTime, 0.0f);
            playHydraulicSound = true;
            if (deformator)
            {
                if (inCorrectZone)
                {
                    deformer.canDeform = true;
                }
                else
                {
                    deformer.canDeform = false;
                }
            }
        }
        else
        {
            if (deformator)
                deformer.canDeform = false;
        }
    }

    /// <summary>
    /// Rotates at value 1 and counter-rotates at value 0, with no angle limits.
    /// </summary>
    private void ApplyYRotation(Scrollbar control, Transform part, float speedRotation)
    {
        if (control.value == 1.0f)
        {
            part.transform.localEulerAngles += new Vector3(0.0f, speedRotation * Time.deltaTime, 0.0f);
            playHydraulicSound = true;
        }
        else if (control.value == 0.0f)
        {
            part.transform.localEulerAngles -= new Vector3(0.0f, speedRotation * Time.deltaTime, 0.0f);
            playHydraulicSound = true;
        }
    }

    private void HydraulicSound(bool enable)
    {
        if (enable)
        {
            hydraulicSound.Play();
            return;
        }
        hydraulicSound.Stop();
    }

    /// <summary>
    /// Scrolls both tracks by body speed: one way for forward input or coasting, the other way for
    /// reverse input. It then shifts them in opposite directions by the turn axis. Example: turn
    /// input 1 on a 0.02 s frame moves the left offset by -0.06 and the right by +0.06.
    /// </summary>
    private void ApllyTrackOffset()
    {
        float input = CrossPlatformInputManager.GetAxis("PileDriverMovingVertical");
        float turnInput = CrossPlatformInputManager.GetAxis("PileDriverMovingHorizontal");

        if (input > 0.0f || (input == 0.0f && GetComponent<Rigidbody>().velocity.magnitude > 0.03f))
        {
            leftTrack.mainTextureOffset += new Vector2(0.0f, -GetComponent<Rigidbody>().velocity.magnitude * Time.deltaTime);
            rightTrack.mainTextureOffset += new Vector2(0.0f, -GetComponent<Rigidbody>().velocity.magnitude * Time.deltaTime);
        }
        else if (input < 0.0f || GetComponent<Rigidbody>().velocity.magnitude > 0.03f)
        {
            leftTrack.mainTextureOffset -= new Vector2(0.0f, -GetComponent<Rigidbody>().velocity.magnitude * Time.deltaTime);
            rightTrack.mainTextureOffset -= new Vector2(0.0f, -GetComponent<Rigidbody>().velocity.magnitude * Time.deltaTime);
        }

        leftTrack.mainTextureOffset -= new Vector2(0.0f, turnInput * 3.0f * Time.deltaTime);
        rightTrack.mainTextureOffset += new Vector2(0.0f, turnInput * 3.0f * Time.deltaTime);
    }

    private void FindDeformer()
    {
        // GetComponentInChildren also checks this object itself, so a Deformer on the root is
        // found too.
        deformer = GetComponentInChildren<Deformer>();
    }
}
