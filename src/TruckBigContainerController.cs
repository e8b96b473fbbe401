/*
 * Tilts a dump body on a Belaz or TruckBig vehicle from a scrollbar and empties its load. Start
 * sets an initial angle by vehicle type, marks the body full if a child of Contains is active, and
 * takes that child's particle system. Each Update reads the body's local X angle and moves it
 * toward maxAngle or minAngle while the scrollbar sits at an end. It tweens the body and door with
 * DOTween and redraws the anchor line. Past a tilt threshold EmptyContainer plays the dust once,
 * and 1.2 s later DeactiveGround hides the load and completes or loses the current mission.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;
using UnityStandardAssets.CrossPlatformInput;

public class TruckBigContainerController : MonoBehaviour
{

    public Scrollbar ContainerControls;

    public Transform Container_t;

    public Transform Cylinder_t;

    public Transform Container_door_t;

    public float speedRotation = 10;

    public float speedRotationDoor = 7;

    private Vector3 curRotation;

    private Vector3 curRotationDoor = Vector3.zero;

    public float minAngle = 45;

    public float maxAngle = 90;

    private float rotateModificator;

    public Transform AnchorOnContainer;

    public Transform AnchorOnCar;

    public LineRenderer line;

    private ParticleSystem groundParticle;

    public bool isConteinerFull;

    public GameObject Contains;

    private Rigidbody carRigidbody;

    private Vehicle vehicle;

    public bool isUnderPlaceToDrop;

    // Use this for initialization
    void Start()
    {
        vehicle = GetComponent<Vehicle>();
        switch (vehicle.GetVehicleType)
        {
            case VehicleType.Belaz:
                curRotation = new Vector3(90f, 0, 0);
                break;

            case VehicleType.TruckBig:
                curRotation = new Vector3(90f, 0, 180);
                break;
        }


        // Only the first active child counts; if none is active, isConteinerFull keeps its
        // serialized value and groundParticle stays unset.
        for (int i = 0; i < Contains.transform.childCount; i++)
        {
            if (Contains.transform.GetChild(i).gameObject.activeInHierarchy)
            {
                isConteinerFull = true;
                groundParticle = Contains.transform.GetChild(i).GetComponentInChildren<ParticleSystem>();
                break;
            }
        }
        carRigidbody = gameObject.GetComponent<Rigidbody>();
    }

    void Update()
    {
        if (vehicle.GetVehicleType == VehicleType.Belaz)
        {
            curRotation.x = Container_t.localEulerAngles.x;
            if (Container_door_t)
            {
                curRotationDoor.x = Container_door_t.localEulerAngles.x;
            }
            // Only the scrollbar's exact end values move the body, and only inside the angle
            // range; any value in between holds it still.
            if (ContainerControls.value == 1f && curRotation.x < maxAngle)
                rotateModificator = 1;
            else if (ContainerControls.value == 0f && curRotation.x > minAngle)
                rotateModificator = -1;
            else
                rotateModificator = 0;

            // With speedRotation 10 and deltaTime 0.02 the target moves 0.2 degrees a frame; each
            // frame starts a new 0.1 s tween toward it, and the door target moves at
            // speedRotationDoor instead.
            curRotation.x += rotateModificator * speedRotation * Time.deltaTime;
            Container_t.DOLocalRotate(curRotation, 0.1F, RotateMode.Fast);

            curRotationDoor.x += rotateModificator * speedRotationDoor * Time.deltaTime;
            if (Container_door_t)
            {
                Container_door_t.DOLocalRotate(curRotationDoor, 0.1F, RotateMode.Fast);
            }
            LineRender();
            // localEulerAngles reports 0–360, so the body counts as tipped when its X reading is
            // below 325; e.g. 320 empties and 330 does not.
            if (curRotation.x < 325f)
            {
                EmptyContainer();
            }
        }
        else if (vehicle.GetVehicleType == VehicleType.TruckBig)
        {

            curRotation.x = Container_t.localEulerAngles.x;
            curRotationDoor.x = Container_door_t.localEulerAngles.x;
            // The TruckBig body turns the other way: the scrollbar at 1 lowers the X angle toward
            // minAngle, at 0 it raises it toward maxAngle, and the body empties below 70.
            if (ContainerControls.value == 1f && curRotation.x > minAngle)
                rotateModificator = -1;
            else if (ContainerControls.value == 0f && curRotation.x < maxAngle)
                rotateModificator = 1;
            else
                rotateModificator = 0;

            curRotation.x += rotateModificator * speedRotation * Time.deltaTime;
            Container_t.DOLocalRotate(curRotation, 0.1F, RotateMode.Fast);

            curRotationDoor.x += rotateModificator * speedRotationDoor * Time.deltaTime;
            Container_door_t.DOLocalRotate(curRotationDoor, 0.1F, RotateMode.Fast);
            LineRender();
            if (curRotation.x < 70f)
            {
                EmptyContainer();
            }
        }

    }

    /// <summary>
    /// Keeps the car body kinematic while timeScale is 0 and releases it once time runs again.
    /// </summary>
    private void CheckTime()
    {
        if (Time.timeScale == 0f)
        {
            carRigidbody.isKinematic = true;
        }
        else if (Time.timeScale > 0f && carRigidbody.isKinematic)
        {
            carRigidbody.isKinematic = false;
        }
    }

    private void EmptyContainer()
    {
        // Clearing isConteinerFull makes emptying happen once, although Update calls this every
        // frame past the threshold; Stop then Play restarts the dust from its beginning.
        if (isConteinerFull)
        {
            if (groundParticle.isPlaying)
            {
                groundParticle.Stop();
            }
            groundParticle.Play();
            Invoke("DeactiveGround", 1.2f);
            isConteinerFull = false;
        }
    }

    void DeactiveGround()
    {
        Contains.SetActive(false);
        // The mission completes only when the truck is over the drop place and the current mission
        // key contains "empty container"; any other dump loses it.
        if (isUnderPlaceToDrop && Managers.Missions.thisMission.key.Contains("empty container"))
        {
            Managers.Missions.CompliteCurrentMission();
        }
        else
        {
            Managers.Missions.LoseMission();
        }
    }

    void LineRender()
    {
        // The line is drawn from car to container only when all three references are set.
        if (line && AnchorOnCar && AnchorOnContainer)
        {
            line.SetPositions(new Vector3[] { AnchorOnCar.position, AnchorOnContainer.position });
        }
    }
}
