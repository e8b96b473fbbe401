/*
 * Sets up and runs a shuttle launch. When this object's MultiMission is the active one, Start
 * switches to the shuttle UI, points the orbit camera at the shuttle and tags it Player.
 * StartCountdown shows the label and starts a coroutine that ticks once a second; at zero it hides
 * the label, and ShuttleStart turns on the particles and pushes the shuttle up.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LaunchPad : MonoBehaviour
{

    public GameObject shuttle;
    public GameObject[] particles;
    public Text countdownLabel;

    public GameObject ShuttleUI;
    public GameObject DriveUI;

    private int countdown = 10;
    private int k = 1;

    void Start()
    {
        MultiMission multiMission = GetComponent<MultiMission>();
        if (multiMission == Managers.Missions.thisMultiMission)
        {
            ShuttleUI.SetActive(true);
            DriveUI.SetActive(false);
            Camera.main.GetComponent<RCCCarCamera>().enabled = false;
            Camera.main.GetComponent<RCCCameraOrbit>().enabled = true;
            Camera.main.GetComponent<RCCCameraOrbit>().target = shuttle.transform;
            Camera.main.GetComponent<RCCCameraOrbit>().distance = 40;
            Camera.main.GetComponent<Camera>().farClipPlane = 2000;
            shuttle.tag = "Player";
        }
    }

    public void StartCountdown()
    {
        countdownLabel.gameObject.SetActive(true);
        StartCoroutine(Countdown());
    }

    IEnumerator Countdown()
    {
        // The label reads 9, 8, … 0, so launch comes about eleven seconds after StartCountdown;
        // countdown is never reset, so a second call launches after one second.
        yield return new WaitForSeconds(1.0f);
        while (countdown > 0)
        {
            countdown--;
            countdownLabel.text = countdown.ToString();
            yield return new WaitForSeconds(1.0f);
        }
        countdownLabel.enabled = false;
        ShuttleStart();
    }

    void ShuttleStart()
    {
        Debug.Log("add");
        foreach (GameObject pr in particles)
        {
            pr.SetActive(true);
        }
        shuttle.GetComponent<Rigidbody>().AddForce(Vector3.up * 100000000f);
        // Schedules eleven more pushes at 2 to 12 seconds; k rises on each call, so the push at 2
        // s is twice the first and the push at 12 s is twelve times it.
        for (int i = 2;i<13;i++)
        {
            Invoke("AddMoreForce", i);
        }
    }

    void AddMoreForce()
    {
        k++;
        Debug.Log("addmore");
        shuttle.GetComponent<Rigidbody>().AddForce(Vector3.up * 100000000f *k);
    }
}
