/*
 * Context-menu tool that turns every rendered mesh under this object into a breakable piece. It
 * first swaps in a replacement mesh whose name prefix matches. It then adds whichever of these are
 * missing: a convex MeshCollider, a gDestroyObj triggered by Player, a heavy kinematic Rigidbody
 * and a disabled Meshinator set to fracture. Every such mesh is also moved to the Destroyer layer.
 * Components that already exist are left alone.
 */
using UnityEngine;

public class AddScripts : MonoBehaviour {

	public Mesh[] newMeshes;

	[ContextMenu("ChangeMesh")]
	public void ChangeMesh()
    {
		MeshFilter[] meshs = this.GetComponentsInChildren<MeshFilter>();
			
		for (int i = 0; i < meshs.Length; i++)
        {
			if(meshs[i].GetComponent<MeshRenderer>())
            {
				foreach(Mesh item in newMeshes)
                {
					Debug.Log(item.name);
					// The prefix is the mesh name up to its first space, or the whole name if
					// there is none; e.g. "Wall 02" matches any filter whose name contains "Wall".
					int index = item.name.IndexOf(" ");
					Debug.Log(index);
					if(index==-1)
                    {
						index = item.name.Length;
                    }
					if(meshs[i].name.Contains(item.name.Substring(0, index)))
                    {
						meshs[i].mesh = item;

						if(!meshs[i].GetComponent<MeshCollider>())
                        {
							// A collider added here uses the replacement mesh, so the fallback
							// below skips this filter.
							MeshCollider meshcol = meshs[i].gameObject.AddComponent<MeshCollider>();
							meshcol.sharedMesh = item;
							meshcol.convex = true;
                        }
                    }
                }

				if(!meshs[i].GetComponent<MeshCollider>())
                {
					MeshCollider meshcol = meshs[i].gameObject.AddComponent<MeshCollider>();
					meshcol.sharedMesh = meshs[i].GetComponent<MeshFilter>().mesh;
					meshcol.convex = true;
                }

				meshs[i].gameObject.layer = LayerMask.NameToLayer("Destroyer");

				if(!meshs[i].GetComponent<gDestroyObj>())
                {
					gDestroyObj breakTag = meshs[i].gameObject.AddComponent<gDestroyObj>();
					breakTag.breakObjTag = "Player";
                }

				if(!meshs[i].GetComponent<Rigidbody>())
                {
					Rigidbody rigdibod = meshs[i].gameObject.AddComponent<Rigidbody>();
					rigdibod.mass = 500;
					rigdibod.drag = 2;
					rigdibod.isKinematic = true;
                }

				if(!meshs[i].GetComponent<Meshinator>())
                {
					Meshinator mesh = meshs[i].gameObject.AddComponent<Meshinator>();
					mesh.enabled = false;
					mesh.m_CacheOption = Meshinator.CacheOptions.CacheOnLoad;
					mesh.m_ImpactShape = Meshinator.ImpactShapes.FlatImpact;
					mesh.m_ImpactType = Meshinator.ImpactTypes.Fracture;
					mesh.m_ForceResistance = 0.1f;
                }
            }
                
        }
    }
}
