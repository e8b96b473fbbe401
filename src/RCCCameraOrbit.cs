/*
 * Orbits a camera around a target: one-finger drags or mouse input change yaw and pitch, and
 * two-finger pinches change distance. Init caches the transforms, seeds the angles from the
 * player's rotation and, one second later, stores the main camera's pose in a hidden sphere
 * parented to the player. LateUpdate rebuilds the pose each frame from the shared x, y and
 * distance fields. Idle input arms a timer for the flag that SetPosition reads to ease back toward
 * the stored pose.
 */
using CnControls;
using UnityEngine;

public class RCCCameraOrbit : MonoBehaviour
{
    public Transform target;
    public float distance = 10.0f;
    public float xSpeed = 250.0f;
    public float ySpeed = 120.0f;
    public float yMinLimit = -5f;
    public float yMaxLimit = 80f;
    public float heightKoef = 2f;
    public float minDist = 10f;
    public float maxDist = 50f;

    private float x;
    private float y;

    private Transform transform;
    private Transform playerTransform;
    private Vector3 angles;

    private bool isFirstTap = true;
    private bool isCanSetPosition = true;
    private bool isSetPositionNow = true;

    private Transform startPosition;
    private Quaternion rotation;
    private Vector3 position;
    private float xAxis;
    private float yAxis;

    private Touch touchZero;
    private Touch touchOne;
    private Vector2 touchZeroPrevPos;
    private Vector2 touchOnePrevPos;
    private float prevTouchDeltaMag;
    private float touchDeltaMag;
    private float deltaMagnitudeDiff;
    private int xK;
    private int yK;

    public float k = 1f;

    /// <summary>
    /// Must run before LateUpdate sees a target, as the cached transform is assigned only here.
    /// </summary>
    public void Init()
    {
        transform = GetComponent<Transform>();
        playerTransform = Managers.Player.player.transform;
        angles = playerTransform.rotation.eulerAngles;
        x = angles.y;
        // The default heightKoef of 2 starts the pitch 16 degrees above the player's.
        y = angles.x + heightKoef * 8;

        if (GetComponent<Rigidbody>())
            GetComponent<Rigidbody>().freezeRotation = true;

        CreateStartPositionObject();
        Invoke("SaveStartPosition", 1f);
    }

    void CreateStartPositionObject()
    {
        // Renderer and collider are disabled, so the sphere is only an invisible anchor that moves
        // with the player.
        startPosition = GameObject.CreatePrimitive(PrimitiveType.Sphere).transform;
        startPosition.GetComponent<MeshRenderer>().enabled = false;
        startPosition.GetComponent<Collider>().enabled = false;
        startPosition.SetParent(playerTransform);
        startPosition.name = "CamStartPosition";
    }

    private void SaveStartPosition()
    {
        startPosition.position = Camera.main.transform.position;
        startPosition.rotation = Camera.main.transform.rotation;
    }

    void LateUpdate()
    {
        if (target)
        {
            rotation = transform.rotation;
            position = transform.position;

            if (Input.GetMouseButton(0))
            {
                // The first frame of a press applies no rotation or zoom.
                if (isFirstTap)
                {
                    isFirstTap = false;
                }
                else
                {
                    if (Input.touchCount < 2)
                    {
                        xAxis = Mathf.Clamp(CnInputManager.GetAxis("HorizontalTouch"), -1f, 1f);
                        yAxis = Mathf.Clamp(CnInputManager.GetAxis("VerticalTouch"), -1f, 1f);
                        // A full swipe with xSpeed 250 turns 250 × 0.02 = 5 degrees per frame.
                        x += xAxis * xSpeed * 0.02f;
                        y += -yAxis * ySpeed * 0.02f;
                        y = ClampAngle(y, yMinLimit, yMaxLimit);
                    }
                    else if (Input.touchCount == 2)
                    {
                        touchZero = Input.GetTouch(0);
                        touchOne = Input.GetTouch(1);
                        touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
                        touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
                        prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
                        touchDeltaMag = (touchZero.position - touchOne.position).magnitude;
                        // Fingers closing from 300 px to 280 px give 20, adding 10 to distance
                        // before the clamp.
                        deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;
                        distance += deltaMagnitudeDiff * 0.5f;
                    }
                }
            }

            // Limitation.
            distance = Mathf.Clamp(distance, minDist, maxDist);

            // Idle axes rearm the first-tap skip and schedule StartSetPosition once per idle
            // spell; movement clears the flag and allows a new schedule.
            if (Mathf.Abs(CnInputManager.GetAxis("HorizontalTouch")) <= 0.1f && Mathf.Abs(CnInputManager.GetAxis("VerticalTouch")) <= 0.1f)
            {
                isFirstTap = true;
                if (isCanSetPosition)
                {
                    isCanSetPosition = false;
                    Invoke("StartSetPosition", 5f);
                }
            }
            else
            {
                isSetPositionNow = false;
                isCanSetPosition = true;
            }

            //Setting values.
            rotation = Quaternion.Euler(y, x, 0);
            // With identity rotation, distance 10 and heightKoef 2, the camera sits at target plus
            // (0, 2, -10).
            position = rotation * new Vector3(0, 0, -distance) + target.position + Vector3.up * heightKoef;

            // Rotate and translate camera towards the way where player is going by keeping it behind of the player.
            transform.rotation = rotation;
            transform.position = position;
        }
    }

    void StartSetPosition()
    {
        isSetPositionNow = true;
    }

    private void SetPosition()
    {
        if (isSetPositionNow)
        {
            // Writing the eased angles back into x and y lets LateUpdate continue from them
            // instead of snapping back.
            transform.rotation = Quaternion.Lerp(transform.rotation, startPosition.rotation, Time.deltaTime * k);
            x = transform.rotation.eulerAngles.y;
            y = transform.rotation.eulerAngles.x;
        }
    }


    static float ClampAngle(float angle, float min, float max)
    {
        // Wraps by one turn only, then clamps: 370 becomes 10, inside the default -5..80 range.
        if (angle < -360)
            angle += 360;
        if (angle > 360)
            angle -= 360;
        return Mathf.Clamp(angle, min, max);
    }
}
