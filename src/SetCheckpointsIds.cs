using UnityEngine;

/// <summary>
/// Set checkpoints in right order
/// </summary>
public class SetCheckpointsIds : MonoBehaviour
{
	[ContextMenu("SetIds")]
	public void SetIds()
	{
		var checkpoints = GetComponentsInChildren<Checkpoint>();
		for (int i = 0; i < checkpoints.Length; i++)
		{
			checkpoints[i].checkpointIndex = i;
		}
	}
}
