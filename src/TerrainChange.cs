/*
 * Editor context-menu tools for this terrain's trees: thinning the tree list, placing a marker
 * that carries the tree's index at each tree, and deleting those markers again.
 */
using System.Collections.Generic;
using UnityEngine;

public class TerrainChange : MonoBehaviour {

	public GameObject objToDestoy;

    [ContextMenu("RemoveTree")]
	public void RemoveTree()
	{
		TerrainCollider currT = this.GetComponent<TerrainCollider>();
		TerrainData langData = currT.terrainData;

		List<TreeInstance> allTrees = new List<TreeInstance>();

		TreeInstance[] trees = langData.treeInstances;

		// Walks from the last index down to 1 and keeps indices that are not divisible by 3, so
		// index 0 is dropped and the kept list comes out reversed. For example, 7 trees (0 to 6)
		// keep 5, 4, 2 and 1.
		for(int i=langData.treeInstanceCount-1;i>0;i--)
		{
			if(i%3!=0)
			{
				allTrees.Add((langData.GetTreeInstance(i)));
			}
		}

        langData.treeInstances = allTrees.ToArray();
    }

    [ContextMenu("SetTreeToDestroy")]
    public void SetTreeToDestroy()
    {
        TerrainCollider currT = this.GetComponent<TerrainCollider>();
        TerrainData langData = currT.terrainData;

        List<TreeInstance> allTrees = new List<TreeInstance>();

        TreeInstance[] trees = langData.treeInstances;
        List<Vector3> loc = new List<Vector3>();
        Terrain terrain = this.GetComponent<Terrain>();
        for (int i = 0; i < langData.treeInstanceCount; i++)
        {
            allTrees.Add(langData.GetTreeInstance(i));

            // Tree positions are normalized to the terrain, so scaling by its size and adding its
            // position gives world space. For example, (0.5, 0, 0.25) on a 1000 by 1000 terrain at
            // the origin lands at x 500, z 250.
            loc.Add(Vector3.Scale(allTrees[i].position, terrain.terrainData.size) + terrain.transform.position);

            GameObject child = Instantiate<GameObject>(objToDestoy);
            child.transform.position = loc[i];
            // The marker's Id is the tree's index in the terrain's list; objToDestoy needs a
            // TreeIds component.
            child.GetComponent<TreeIds>().Id = i;
            child.transform.parent = transform;
        }
    }

    [ContextMenu("DeleteTreeToDestroy")]
    public void DeleteTreeToDestroy()
    {
        TreeIds[] trees = GetComponentsInChildren<TreeIds>();
        for(int i = trees.Length-1; i>=0;i--)
        {
            DestroyImmediate(trees[i].gameObject);
        }
    }
}
