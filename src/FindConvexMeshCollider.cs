/*
 * Editor context-menu tool that refills objects with child game objects whose convex MeshCollider
 * mesh has more than 200 vertices.
 */
using UnityEngine;
using System.Collections.Generic;

public class FindConvexMeshCollider : MonoBehaviour
{

	public List<GameObject> objects;

	[ContextMenu("FindMeshCollider")]
	void FindMeshCollider()
	{
		objects = new List<GameObject>();

		MeshCollider[] mcs = GetComponentsInChildren<MeshCollider>();
		for (int i = 0; i < mcs.Length; i++) {
			if (mcs[i].convex && mcs[i].sharedMesh.vertexCount > 200){
				objects.Add(mcs[i].gameObject);
			}
		}
	}

}
