/*
 * Plays a random clip from clips and drops any further Play calls until that clip's length has
 * elapsed.
 */
using UnityEngine;

public class DestroyAudio : MonoBehaviour {

	public AudioClip[] clips;
	private AudioSource audioS;
	private bool isClear = true;

	void Awake()
	{
		audioS = GetComponent<AudioSource>();
	}

	public void Play()
	{
		if(isClear)
		{
		 	audioS.clip = clips[Random.Range(0, clips.Length)];
			audioS.Play();
			isClear = false;
			Invoke("Clear", audioS.clip.length);
		}
    }

	void Clear()
    {
		isClear = true;
    }
}
