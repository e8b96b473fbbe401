/*
 * Marks a point of a route.
 */
using UnityEngine;

public class Waypoint : MonoBehaviour
{
}
