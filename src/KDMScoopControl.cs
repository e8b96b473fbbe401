/*
 * Switches a scoop between active and idle. While active, it tilts the scoop about its local X
 * axis at speed degrees per second and disables its collider; KDMScoopTrigger sets underGround.
 */
using UnityEngine;

public class KDMScoopControl : MonoBehaviour
{
    public Transform Scoop;
    public bool isScoopActive = false;
    public bool underGround = false;
    public Collider ScoopeCollider;
    public float speed = 0.5f;

    private Vector3 scoopAngles;

    void Start ()
    {
        // The angles are cached so each frame's change builds on this vector and not on re-read
        // Euler angles.
        scoopAngles = Scoop.localEulerAngles;
    }


	void Update ()
    {
        if (isScoopActive)
        {
            scoopAngles -= Vector3.right * speed * Time.deltaTime;
            Scoop.localEulerAngles = scoopAngles;
        }

        if (underGround && isScoopActive)
        {
            Dig();
        }
    }

    public void ActivateScope()
    {
        isScoopActive = !isScoopActive;
        ScoopeCollider.enabled = !isScoopActive;
    }
    private void Dig()
    {

    }
}
