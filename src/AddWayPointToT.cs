/*
 * Spawns four Waypoint copies at the corners of a 4 by 4 square on the horizontal plane around
 * this object when the scene starts.
 */
using DG.Tweening;
using UnityEngine;

public class AddWayPointToT : MonoBehaviour
{

    public GameObject Waypoint;
    public Transform Container;
    Vector3 Pos1 = new Vector3(-2, 0, -2);
    Vector3 Pos2 = new Vector3(-2, 0, 2);
    Vector3 Pos3 = new Vector3(2, 0, 2);
    Vector3 Pos4 = new Vector3(2, 0, -2);
    void Start()
    {
        // Corners are taken once, from the position at Start; e.g. at (10,0,5) this first copy
        // lands at (8,0,3).
        Instantiate(Waypoint, transform.position + Pos1, new Quaternion());
        Instantiate(Waypoint, transform.position + Pos2, new Quaternion());
        Instantiate(Waypoint, transform.position + Pos3, new Quaternion());
        Instantiate(Waypoint, transform.position + Pos4, new Quaternion());
    }

    void Update()
    {

    }
}
