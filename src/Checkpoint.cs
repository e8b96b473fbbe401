/*
 * Marks a checkpoint with its place in the route.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour
{
    public int checkpointIndex;
}
