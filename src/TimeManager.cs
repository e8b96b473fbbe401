/*
 * Starts the game unpaused, and pauses or resumes by setting the global time scale to 0 or 1.
 */
using UnityEngine;

public class TimeManager : MonoBehaviour, IManager {

	// Use this for initialization
	public void Initialize () {
		Play();
	}
	
	public void Play()
    {
        Time.timeScale = 1;
    }

    public void Pause()
    {
        Time.timeScale = 0;
    }
}
