/*
 * Every half second, checks whether three sample vertices of the shared mesh have all dropped
 * below y = 0. Once they have, it stops polling and broadcasts ACTION_DONE with key and 1.
 */
using UnityEngine;
using System.Collections;

public class GroundSmooth : MonoBehaviour
{
	public string key;
	private MeshFilter m_mesh;
	private bool isSmooth;

    void Start()
    {
		m_mesh = GetComponent<MeshFilter>();
		StartCoroutine(CheckSmooth());
    }

	IEnumerator CheckSmooth()
    {
		WaitForSeconds time = new WaitForSeconds(0.5f);
		while(!isSmooth)
        {
			yield return time;
			// The mesh needs more than 85 vertices for these lookups.
			if(m_mesh.sharedMesh.vertices[45].y<0 && m_mesh.sharedMesh.vertices[60].y < 0 && m_mesh.sharedMesh.vertices[85].y < 0)
            {
				isSmooth = true;
            }
		else
        {
			isSmooth = false;
            }
        }
		if (isSmooth)
		{
			Messenger<string, int>.Broadcast("ACTION_DONE", key, 1, MessengerMode.DONT_REQUIRE_LISTENER);
		}
    }
}
