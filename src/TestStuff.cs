/*
 * Debug-only helper that switches its own object off in non-debug builds; its context-menu items
 * set the global time scale to 0.5, 1, 2 or 4.
 */
using UnityEngine;

public class TestStuff : MonoBehaviour {

	// Use this for initialization
	void Start () {
	    if(!Debug.isDebugBuild)
        {
            gameObject.SetActive(false);
        }
	}

    [ContextMenu("SetTimeScaleX0.5")]
    public void TimeSet05()
    {
        Time.timeScale = .5f;
    }

    [ContextMenu("SetTimeScaleX1")]
    public void TimeSet1()
    {
        Time.timeScale = 1f;
    }

    [ContextMenu("SetTimeScaleX2")]
    public void TimeSet2()
    {
        Time.timeScale = 2f;
    }

    [ContextMenu("SetTimeScaleX4")]
    public void TimeSet4()
    {
        Time.timeScale = 4f;
    }
}
