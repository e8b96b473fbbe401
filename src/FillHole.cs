/*
 * Counts down a fill amount while a Drainer-tagged collider overlaps this trigger, shows the
 * drainer's Liquid child as an effect during contact, and reports the mission action once the
 * count reaches zero. Update starts the coroutine, which lowers needToFill by one after a
 * one-second wait.
 */
using UnityEngine;
using System.Collections;

public class FillHole : MonoBehaviour
{
    public bool isFilling;
    public bool isDone;
    GameObject effects;
	public int needToFill = 8; //8 for smooth fill and 1 for immidiate filling
    public string missionKey = "Hole filled";
    bool timeToFill = true;

    // Update is called once per frame
    void Update()
    {
        // timeToFill goes false as soon as a coroutine starts and only returns true after its
        // wait, so at most one tick is pending; with needToFill 8 the hole completes after about 8
        // seconds of contact.
        if (timeToFill)
        {
            if (!isDone)
            {
                if (isFilling)
                {
                    StartCoroutine(cr_fillingHole());
                }
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Drainer"))
        {
            // The Liquid child is looked up once, from the first drainer to enter, and reused for
            // every later contact.
            if (effects == null)
            {
                effects =
                    other.transform.FindChild("Liquid").gameObject;
            }
            isFilling = true;

            if (!isDone)
            {
                effects.SetActive(true);
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Drainer"))
        {
            isFilling = false;
            effects.SetActive(false);
        }
    }

    IEnumerator cr_fillingHole()
    {
        timeToFill = false;
        yield return new WaitForSeconds(1);
        timeToFill = true;

        needToFill--;

        if (needToFill <= 0)
        {
            MissionManager.Instance.OnActionDone(missionKey, 1);
            effects.SetActive(false);
            isDone = true;
        }
    }
}
