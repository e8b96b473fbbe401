/*
 * Scrolls the texture offsets of the left and right track materials each frame so the tracks
 * appear to roll. Driving scrolls both by the body's speed times deltaTime. The horizontal axis
 * scrolls them by 3 × input × deltaTime in opposite directions. isNeedX chooses whether the U or
 * the V offset moves.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class TracksMachinesController : MonoBehaviour {

    [SerializeField]
    private Material leftTrack;
    [SerializeField]
    private Material rightTrack;

    public bool isNeedX = true;

    void Start()
    {
    }

    void Update()
    {
        ApllyTrackOffset();
    }

    void ApllyTrackOffset()
    {
        float verticalInput = CrossPlatformInputManager.GetAxis("ExcavatorMovingVertical");
        float horisontalInput = CrossPlatformInputManager.GetAxis("ExcavatorMovingHorizontal");

        if (isNeedX)
        {
            // Speed is a magnitude and never negative, so the direction comes from the branch:
            // forward input, or no input while still moving faster than 0.03, subtracts. For
            // example, 5 m/s at deltaTime 0.02 shifts both offsets by 0.1.
            if (verticalInput > 0f || (verticalInput == 0f && GetComponent<Rigidbody>().velocity.magnitude > 0.03f))
            {
                leftTrack.mainTextureOffset += new Vector2(-GetComponent<Rigidbody>().velocity.magnitude * Time.deltaTime, 0f);
                rightTrack.mainTextureOffset += new Vector2(-GetComponent<Rigidbody>().velocity.magnitude * Time.deltaTime, 0f);
            }
            else if (verticalInput < 0f || GetComponent<Rigidbody>().velocity.magnitude > 0.03f)
            {
                leftTrack.mainTextureOffset -= new Vector2(-GetComponent<Rigidbody>().velocity.magnitude * Time.deltaTime, 0f);
                rightTrack.mainTextureOffset -= new Vector2(-GetComponent<Rigidbody>().velocity.magnitude * Time.deltaTime, 0f);
            }

            // With input 1 and deltaTime 0.02 the left offset drops by 0.06 and the right rises by
            // 0.06, so the two tracks run opposite ways.
            leftTrack.mainTextureOffset -= new Vector2(horisontalInput * 3f * Time.deltaTime, 0f);
            rightTrack.mainTextureOffset += new Vector2(horisontalInput * 3f * Time.deltaTime, 0f);
        }
        else
        {
            if (verticalInput > 0f || (verticalInput == 0f && GetComponent<Rigidbody>().velocity.magnitude > 0.03f))
            {
                leftTrack.mainTextureOffset += new Vector2(0f, -GetComponent<Rigidbody>().velocity.magnitude * Time.deltaTime);
                rightTrack.mainTextureOffset += new Vector2(0f,-GetComponent<Rigidbody>().velocity.magnitude * Time.deltaTime);
            }
            else if (verticalInput < 0f || GetComponent<Rigidbody>().velocity.magnitude > 0.03f)
            {
                leftTrack.mainTextureOffset -= new Vector2(0f, -GetComponent<Rigidbody>().velocity.magnitude * Time.deltaTime);
                rightTrack.mainTextureOffset -= new Vector2(0f, -GetComponent<Rigidbody>().velocity.magnitude * Time.deltaTime);
            }

            leftTrack.mainTextureOffset -= new Vector2(0f, horisontalInput * 3f * Time.deltaTime);
            rightTrack.mainTextureOffset += new Vector2(0f, horisontalInput * 3f * Time.deltaTime);
        }
    }
}
