/*
 * Runs the excavator scoop's dig-and-dump cycle each frame, based on the scoop's signed tilt.
 * ScoopTrigger sets the zone and underground flags. When the scoop is in the correct zone, below
 * ground and empty, a ground load is shown and the terrain is deformed. The load is dumped when
 * the door is open, or when the tilt opens the lid on an excavator; dumping plays the ground
 * effect, broadcasts action and cargo events, then clears the load.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class ScoopController : MonoBehaviour {

	public enum ScoopCargo
	{
		None,
		Ground
	}

    [Header( "KEYS" )]
    public string keyEmptyScoop;
    public string keyOverTruckGround;

    [Header( "SETTINGS" )]
    [SerializeField] private GameObject scoop;
	[SerializeField] private Transform excavator;
	[SerializeField] private LayerMask layerToDig;
	public Transform scoopDoor;
	private Deformer deformer;

	public bool isScoopClose = true;

	//stores scoop angle which needed for digging
	public float minAngleToStartDigging = -65;

    public float maxAngleToStartDigging;

    //stores scoop angle which needed for throwing the garbage out
    public float minAngleToEmptyScoop = -65;
	public float maxAngleToEmptyScoop;

	//scoop craters
	[SerializeField] private GameObject pointDigging;
	[SerializeField] private GameObject ground;
	[SerializeField] private ParticleSystem groundEffect;
	[SerializeField] private GameObject garbage;
	[SerializeField] private ParticleSystem garbageEffect;

	public bool correctZone;
	public bool canDig;
	public bool underGround;
	public bool inGarbage;

	private Transform scoopTransform;
	private GameObject inScoop;
	public bool scoopOverTruck;
	public bool scoopOpen;
	private float angleFromNormal;
	private BoxCollider scoopCollider;
	public float craterDiameter = 4f;

    #region SYSTEM METHODS

    private void Awake()
	{
		scoopCollider = scoop.GetComponent<BoxCollider>();
    }

    // Use this for initialization
    void Start()
	{
		//without restricting it wont start on start zone
		correctZone = false;
		canDig = false;
		underGround = false;
		inGarbage = false;
        inScoop = null;
		scoopTransform = scoop.transform;
		deformer = scoop.GetComponentInParent<Deformer>();
    }

    // Update is called once per frame
    void Update()
	{
		// Vector3.Angle gives 0 to 180 degrees between world up and the scoop's right axis.
		angleFromNormal = Vector3.Angle(Vector3.up, scoopTransform.right);

		//gets angle correct if the scoop touches gorund in areas with zVar
		angleFromNormal = Vector3.Dot(new Vector3(excavator.position.x - scoopTransform.position.x, 0, excavator.position.z - scoopTransform.position.z), scoopTransform.right) > 0 ? -angleFromNormal : angleFromNormal;

		// The sign was flipped above when the scoop's right axis points toward the excavator in
		// the horizontal plane, so for example 120 becomes -120. Dig runs before EmptyScoop, which
		// means a load picked up this frame can be dumped in the same frame if the door is open.
		Dig(angleFromNormal);
		EmptyScoop(angleFromNormal);

		//connects scoop angle with opening lid
		if (angleFromNormal <= maxAngleToEmptyScoop + 20) //default 20
		{
			// For example, with maxAngleToEmptyScoop at 10, the lid counts as open at 30 degrees
			// or below.
			scoopOpen = true;
		}
		else
		{
			scoopOpen = false;
		}
	}

    #endregion

	public float GetAngleFromNormal()
	{
		return angleFromNormal;
    }

	private void Dig(float angleFromNormal)
	{
		// Forced true on every call, so digging depends only on the zone, being underground and
		// the scoop being empty.
		canDig = true;
		//scoop can dig
		if (canDig && correctZone && inScoop == null && underGround)
		{
			// The coroutine fills inScoop before its first yield, so the next frame's check
			// already sees a full scoop; only one load is taken until it is dumped.
			StartCoroutine(Digging());
		}
	}

	IEnumerator Digging()
	{
		inScoop = ground;
		inScoop.SetActive(true);
		deformer.ScoopDeform();
        yield return new WaitForSeconds(2);
	}

	private void EmptyScoop(float angleFromNormal)
	{
		Debug.Log("0");
		Debug.Log(inScoop);
        if (inScoop == null)
        {
            return ;
        }

		// An open door dumps at any angle on any vehicle. A closed door dumps only when the tilt
		// opens the lid and the vehicle is an excavator.
		if (!isScoopClose || (scoopOpen  && excavator.gameObject.GetComponent<Vehicle>().typeOfVehicle == VehicleType.Excavator))
		{
            Debug.Log("1");

            if (inScoop == ground)
            {
                Debug.Log("2");
                if (groundEffect.isPlaying)
                {
                    // Stopping the effect first makes it restart from the beginning on each dump.
                    groundEffect.Stop();
                }
                groundEffect.Play();

                if(scoopOverTruck)
                {
                    Debug.Log("3");
                    // Over a truck, an extra action with the truck key is reported before the
                    // generic empty-scoop action.
                    Messenger<string, int>.Broadcast(AEventType.ACTION_DONE.ToString(), keyOverTruckGround, 1, MessengerMode.DONT_REQUIRE_LISTENER);
                }
            }

            Messenger<string, int>.Broadcast(AEventType.ACTION_DONE.ToString(), keyEmptyScoop, 1, MessengerMode.DONT_REQUIRE_LISTENER);

            // Ground is reported as the cargo on every dump; the load is then hidden and inScoop
            // cleared so digging can start again.
            Messenger<ScoopCargo>.Broadcast(AEventType.IN_SCOOP.ToString(), ScoopCargo.Ground, MessengerMode.DONT_REQUIRE_LISTENER);
            inScoop.SetActive(false);
            inScoop = null;
		}
	}

    public void OnOpenScoopDoorButton()
    {
        isScoopClose = !isScoopClose;
        if (!isScoopClose)
        {
            // DOTween rotates the door to 60 degrees on local X, or back to zero, over 0.2
            // seconds; the flag changes at once, before the tween finishes.
            scoopDoor.DOLocalRotate(new Vector3(60, 0, 0), 0.2f);
        }
        else
        {
            scoopDoor.DOLocalRotate(Vector3.zero, 0.2f);
        }
    }
}
