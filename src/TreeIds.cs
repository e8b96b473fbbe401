/*
 * Tags a collider with Id, the terrain tree-instance index ObjectsPhysicsAdd replaces.
 */
using UnityEngine;

public class TreeIds : MonoBehaviour {

    public int Id;
}
