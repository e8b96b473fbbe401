/*
 * Enforces the bonus condition stored in DataManager. ActiveBonusMission must run first: it caches
 * Data and the Informer text, and it arms either the time limit or the caution rule, which
 * StartTimer and CautionFall then honor. A missed time limit cuts curReward by a quarter once, and
 * each CautionFall call cuts another quarter; e.g. 1000 becomes 750.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class BonusMissionController : MonoBehaviour {

	public GameObject Informer;
	private DataManager Data;
	private Text bonusText;
	private bool isTimerActive = false;
	private bool isCautionActive = false;
	private bool isRewardAreDown = false;

	void Start()
    { 
    }

	public void ActiveBonusMission()
    {
		Informer.SetActive(false);
		// The true flag finds the Text even though Informer was deactivated just above.
		bonusText = Informer.GetComponentInChildren<Text>(true);
		Data = FindObjectOfType<DataManager>();

		switch (Data.bonusTaskType)
        {
			case MenuMission.BonusTaskType.None:
				break;
			case MenuMission.BonusTaskType.Time:
				Informer.SetActive(true);
				bonusText.text = "Time: " + Data.bonusTaskContent.ToString() + ":00";
				isTimerActive = true;
				break;
			case MenuMission.BonusTaskType.Caution:
				isCautionActive = true;
				break;
			default:
				break;
        }
    }

	public void DeactivateInformer()
    {
		Informer.SetActive(false);
    }

	IEnumerator Timer()
    {
		// bonusTaskContent counts minutes; e.g. 2 gives 120 seconds, shown first as 1:59 because
		// the count drops before it is displayed.
		int timer = Data.bonusTaskContent * 60;
		WaitForSeconds waiter = new WaitForSeconds(1);

		while(true)
        {
			timer = timer - 1;
			bonusText.text = "Time: "+(timer/60) + ":" + (timer % 60).ToString("00");
			if (timer<0)
            {
				if (!isRewardAreDown)
				{
					Data.curReward -= (int)(Data.curReward * 0.25f);
					isRewardAreDown = true;
				}
				bonusText.text = "<color=#FF0000FF>You haven't finished in time</color>";
			}
			yield return waiter;
		}
	}

	public void StartTimer()
    {
		if(isTimerActive)
        {
			StartCoroutine(Timer());
        }
    }

	public void CautionFall()
    {
		if (isCautionActive)
        {
			Informer.SetActive(true);
			bonusText.text = "<color=#FF0000FF>You have damaged surrounding objects</color>";
			Data.curReward -= (int)(Data.curReward * 0.25f);
		}
    }
} 
