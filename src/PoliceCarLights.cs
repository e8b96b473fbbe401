/*
 * Alternates the blue and red light objects every interval seconds, starting with blue on. Update
 * starts one coroutine at a time, and the flag it clears and then sets again keeps a second one
 * from overlapping.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PoliceCarLights : MonoBehaviour
{

    public GameObject blueLight;
    public GameObject redLight;
    public float interval;

    bool timeToSwitchLights;

    void Start()
    {
        blueLight.SetActive(true);
        redLight.SetActive(false);
        timeToSwitchLights = true;
    }

    void Update()
    {
        if (timeToSwitchLights)
            StartCoroutine(cr_SwitchLights());
    }

    IEnumerator cr_SwitchLights()
    {
        timeToSwitchLights = false;
        blueLight.SetActive(!blueLight.activeSelf);
        redLight.SetActive(!redLight.activeSelf);
        yield return new WaitForSeconds(interval);
        timeToSwitchLights = true;
    }
}
