/*
 * Attaches a copy of a cargo prefab beneath the hook. The copy gets a solid collider, a dynamic
 * rigidbody, the hook as its parent, a pose offset that depends on its cargo type, a FollowTarget
 * tied to the hook, and a FixedJoint to the hook's rigidbody. Only one copy is held at a time:
 * while objectAttached refers to a live object, further calls do nothing.
 */
using UnityEngine;

public class HookController : MonoBehaviour 
{
    public bool correctZone;

    public GameObject objectAttached;
    public GameObject objectToGrabb;

    [SerializeField]
    private GameObject hook;
    [SerializeField]
    private Material materialWhenGrabb;
    [SerializeField]
    private Material materialWhenGrabbFloor;
    [SerializeField]
    private string cargoLayer;
    
    // Use this for initialization
    void Start () {
        correctZone = false;
    }
	
    /// <summary>
    /// The parameter is the prefab to copy and hides the field of the same name.
    /// </summary>
    public void Grabb(GameObject objectToGrabb)
    {
        if (objectToGrabb != null)
        {
            if (objectAttached == null)
            {
                // The copy is spawned 0.9 units below the hook with no rotation; the switch below
                // then turns and shifts it in world space.
                objectAttached = Instantiate(objectToGrabb, hook.transform.position - 0.9f * Vector3.up, Quaternion.identity);
                objectAttached.layer = 25;
                // The collider is made solid so the held cargo collides physically instead of
                // acting as a trigger.
                objectAttached.GetComponent<Collider>().isTrigger = false;
                var cargoRigidBody = objectAttached.GetComponent<Rigidbody>();

                // Ensures a gravity-driven, non-kinematic body so the cargo hangs from the hook
                // through the FixedJoint.
                if (cargoRigidBody == null)
                {
                    cargoRigidBody = objectAttached.AddComponent<Rigidbody>();
                }
                cargoRigidBody.useGravity = true;
                cargoRigidBody.isKinematic = false;

                objectAttached.transform.SetParent(hook.transform);
                Debug.Log(objectToGrabb.ToString());
                // Requires a CargoSettings component on the prefab. For example, Pile turns 90
                // degrees about X and then moves 2 along X and -0.18 along Z. Panel and
                // PanelVertical copy the prefab's rotation instead of rotating by a fixed angle.
                switch (objectToGrabb.GetComponent<CargoSettings>().cargoType)
                {
                    case CargoSettings.CargoType.Pile:
                        objectAttached.GetComponent<MeshRenderer>().material = materialWhenGrabb;
                        objectAttached.transform.Rotate(90, 0, 0, Space.World);
                        objectAttached.transform.Translate(2, 0, -0.18f, Space.World);
                        break;
                    case CargoSettings.CargoType.Panel:
                        objectAttached.transform.rotation = objectToGrabb.transform.rotation;
                        break;
					case CargoSettings.CargoType.PanelVertical:
						objectAttached.GetComponent<MeshRenderer>().material = materialWhenGrabb;
                        objectAttached.transform.rotation = objectToGrabb.transform.rotation;
                        objectAttached.transform.Translate(0, 0.3f, -2f, Space.World);
						break;
                    case CargoSettings.CargoType.Floor:
                        objectAttached.transform.Rotate(270, 90, 0, Space.World);
                        objectAttached.transform.Translate(1.7f, -2, 0, Space.World);
                        break;
                    case CargoSettings.CargoType.Tube:
                        objectAttached.transform.Rotate(270, 0, 0, Space.World);
                        objectAttached.transform.Translate(0, 0, -1.5f, Space.World);
                        break;
                    case CargoSettings.CargoType.TubeSmall:
                        objectAttached.transform.Rotate(270, 0, 0, Space.World);
                        objectAttached.transform.Translate(0, 0, 0, Space.World);
                        break;
                    case CargoSettings.CargoType.Beam:
                        objectAttached.transform.Rotate(270, 0, 0, Space.World);
                        objectAttached.transform.Translate(0, 0, -1.6f, Space.World);
                        break;
                    case CargoSettings.CargoType.Road:
                        objectAttached.transform.Rotate(270, 0, 0, Space.World);
                        objectAttached.transform.Translate(0, 0, -0.3f, Space.World);
                        break;
                    case CargoSettings.CargoType.RoadPerpendicular:
                        objectAttached.transform.Rotate(270, 90, 0, Space.World);
                        objectAttached.transform.Translate(0, 0, -0.3f, Space.World);
                        break;
                    case CargoSettings.CargoType.BeamPerpendicular:
                        objectAttached.transform.Rotate(270, 90, 0, Space.World);
                        objectAttached.transform.Translate(0, 0, -1.6f, Space.World);
                        break;
                    default:
                        break;
                }

                // FollowTarget destroys the copy once it is more than 30 units from the hook,
                // after which Unity's null check on objectAttached lets a new grab take place.
                var followTargetScript = objectAttached.AddComponent<FollowTarget>();
                followTargetScript.target = hook;

                // Joins the cargo body to the hook's rigidbody; a hook without a Rigidbody would
                // leave connectedBody null, which fixes the cargo to the world.
                var fieldJoint = objectAttached.AddComponent<FixedJoint>();
                fieldJoint.connectedBody = hook.GetComponent<Rigidbody>();
            }
        }
        else
        {
            // A null prefab only logs a message.
            Debug.Log("No cargo to lift");
        }
    }
}
