/*
 * Turns terrain trees and small props into physics objects when this body hits them. Start caches
 * the terrain's tree instances, their world positions, the TreeIds components under the terrain
 * and a backup copy of the instances. On a collision, a collider on the SmallObjects layer gets a
 * non-kinematic Rigidbody. Otherwise, if isCarDestroyTree is set, a Terrain-tagged collider with
 * TreeIds is swapped for a loose copy of its tree prefab, and the painted tree is hidden.
 * OnDestroy writes the backed-up instances back to the terrain data.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectsPhysicsAdd : MonoBehaviour {

    public Terrain terrain;
    private TreeInstance[] tI;
    private TerrainData td;
    private TerrainData tdbackup;
    private TreeInstance[] tIbackup;
    private Vector3 rot = Vector3.zero;
    List<TreeIds> treeIds;
    List<Vector3> tIPositions;
    private GameObject go;
    private TreeIds tempTreeId;
    private TreeInstance tree;
    private Color colorZeroA = new Color(0, 0, 0, 0);
    private Collider otherC;
    private Rigidbody newRigidbody;

    public bool isCarDestroyTree = true;
    // Use this for initialization
    void Start () {
        TerrainCollider terrainCollider = terrain.GetComponent<TerrainCollider> ();
        td = terrainCollider.terrainData;
        tI = new TreeInstance[td.treeInstances.Length];
        treeIds = new List<TreeIds>();
        tIPositions = new List<Vector3>();
        tI = td.treeInstances;
        Debug.Log(td.treeInstanceCount);
        Debug.Log(tI.Length); 
        for (int i = 0; i < td.treeInstanceCount; i++)
        {
            // Tree positions are stored as 0–1 fractions of the terrain; e.g. (0.5, 0, 0.25) on a
            // 1000×600×1000 terrain at the origin becomes (500, 0, 250). The list index matches
            // the instance index that TreeIds.Id refers to.
            tIPositions.Add(Vector3.Scale(tI[i].position, terrain.terrainData.size) + terrain.transform.position);
        }
        TreeIds[] ids = terrain.gameObject.GetComponentsInChildren<TreeIds>();
        foreach (TreeIds tId in ids)
        {
            treeIds.Add(tId);
        }
        tIbackup = new TreeInstance[tI.Length];
        // TreeInstance is a struct, so this array keeps the starting values that OnDestroy
        // restores.
        tI.CopyTo(tIbackup, 0);
        Debug.Log("treeIds: " + treeIds.Count);
	}

    void OnCollisionEnter(Collision collision)
    {
        otherC = collision.contacts[0].otherCollider;
        if (otherC.gameObject.layer == LayerMask.NameToLayer("SmallObjects"))
        {
            if (!otherC.gameObject.GetComponent<Rigidbody>())
            {
                otherC.gameObject.AddComponent<Rigidbody>();               
            }
            else
                otherC.gameObject.GetComponent<Rigidbody>().isKinematic = false;


            Debug.Log("1");
            return;
        }
        if (!isCarDestroyTree)
            return;

        if (otherC.gameObject.CompareTag("Terrain"))
        {
            Debug.Log("2");
            tempTreeId = null;
            tempTreeId = otherC.GetComponent<TreeIds>();
            Debug.Log(otherC);
            if (tempTreeId && otherC.enabled)
            {
                Debug.Log("3");
                // Disabling the collider first makes a later hit on the same tree fail the enabled
                // check, so each tree is replaced once.
                otherC.enabled = false;
                Debug.Log(otherC.name);
                int i = tempTreeId.Id;
                go = Instantiate(td.treePrototypes[tI[i].prototypeIndex].prefab);
                // The copy stays inactive until its parent, position, rotation and Rigidbody are
                // set.
                go.SetActive(false);
                go.transform.parent = terrain.transform;
                go.transform.position = tIPositions[i];
                rot.y = tI[i].rotation;
                go.transform.Rotate(rot);
                newRigidbody = go.AddComponent<Rigidbody>();
                // The instance is shrunk to zero and made transparent rather than removed, so
                // every other index in tI and tIPositions, and every TreeIds.Id, stays valid.
                tree = tI[i];
                tree.heightScale = 0;
                tree.widthScale = 0;
                tree.color = colorZeroA;
                td.SetTreeInstance(i, tree);
                newRigidbody.constraints = RigidbodyConstraints.FreezeRotation;
                newRigidbody.mass = 100;
                if (go.GetComponent<Collider>())
                {
                    go.GetComponent<Collider>().enabled = true;
                }
                go.SetActive(true);
            }
        }
    }

    void OnDestroy()
    {
        td.treeInstances = tIbackup;
    }
}
