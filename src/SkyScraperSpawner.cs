/*
 * Builds a tower by cloning the Floors templates in turn under parent, starting at the last
 * template's position, with each clone one floorOffset step along floorOffsetVector from the one
 * before. SetRoof then places Roof relative to the newest floor. Clear deletes every descendant
 * whose name contains "(Clone)", and it works in edit mode too.
 */
using UnityEngine;

public class SkyScraperSpawner : MonoBehaviour {

	Transform parent;
	public GameObject[] Floors;
	public GameObject Roof;

	public float floorOffset = 0.9f;
	public Vector3 floorOffsetVector = new Vector3(0,0,1);
	public float roofOffset = 0;

	public int countFloor;
	public int currentFloor;

	private Transform lastFloor;

	/// <summary>
	/// Spawn with counFloor
	/// </summary>
	public void Spawn ()
	{
		Spawn (countFloor);
	}

	/// <summary>
	/// Spawn with input
	/// </summary>
	/// <param name="_count">Count.</param>
	public void Spawn (int _count)
	{
		if (parent == null)
			parent = transform;

		if (Floors.Length > 0) 
		{
			Vector3 currentPos = Floors[Floors.Length - 1].transform.localPosition;

			GameObject floor;
			int idFloor = 0;

			if(Floors.Length > 1)
			{
				// With two or more templates, the step size is measured from their z spacing and
				// overrides the Inspector value; e.g. z values 0 and 0.9 give a step of 0.9.
				floorOffset = Floors[1].transform.localPosition.z - Floors[0].transform.localPosition.z;
			}

			// Starts at currentFloor, so currentFloor 2 with _count 5 builds three floors; nothing
			// here advances currentFloor.
			for (int i = currentFloor; i < _count; i++)
			{
				floor = Instantiate (Floors[idFloor], Vector3.zero, Floors[idFloor].transform.rotation);
				floor.transform.parent = parent;
				floor.transform.localScale = Floors[idFloor].transform.localScale;
				floor.transform.localPosition = currentPos;
				floor.name = string.Format ("{0} {1} (Clone)", Floors[idFloor].name, i);

				lastFloor = floor.transform;

				if (idFloor < (Floors.Length - 1)) 
				{
					idFloor++;
				} 
				else 
				{
					idFloor = 0;
				}

				currentPos = floor.transform.localPosition;
				currentPos += floorOffsetVector * floorOffset;

			}

		}


	}

	public void SetRoof()
	{
		if (lastFloor == null) 
		{
			lastFloor = Floors[Floors.Length - 1].transform;
		}

		if(lastFloor != null)
		{
			// The roof moves back against floorOffsetVector by half of floorOffset plus
			// roofOffset; e.g. 0.9 and 0 give 0.45.
			Roof.transform.localPosition = lastFloor.transform.localPosition - floorOffsetVector * (floorOffset + roofOffset) / 2;
		}
		else
		{
			Debug.LogError("lastFloor пуст!");
		}
	}

	/// <summary>
	/// Clear this instance.
	/// </summary>
	public void Clear()
	{
		if (parent == null)
			parent = transform;

		Transform[] objects = parent.GetComponentsInChildren<Transform>();

		for (int i = 0; i < objects.Length; i++) 
		{
			if (objects [i] != null && objects[i] != parent) 
			{
				if (objects [i].gameObject.name.Contains ("(Clone)")) 
				{
					if (Application.isPlaying == true) 
					{
						Destroy (objects [i].gameObject);
					} 
					else 
					{
						DestroyImmediate (objects [i].gameObject);
					}
				}
			}
		}
	}
}
