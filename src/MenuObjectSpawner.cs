/*
 * Every 1.5 seconds, forever, spawns a random prefab from Objects at a random point 9 units from
 * this object, using this object's rotation.
 */
using UnityEngine;
using System.Collections;

public class MenuObjectSpawner : MonoBehaviour {

public GameObject[] Objects;

private Transform m_transform;

void Awake()
    {
	m_transform = this.transform;
    }

void Start()
    {
	StartCoroutine(Spawn());
    }

IEnumerator Spawn()
    {
	WaitForSeconds time = new WaitForSeconds(1.5f);
	while(true)
        {
		yield return time;
		Instantiate(Objects[Random.Range(0, Objects.Length)], m_transform.position + Random.onUnitSphere * 9f, m_transform.rotation) ;
        }
    }
}
