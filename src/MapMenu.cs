/*
 * Runs the map screen: enabling it flies the main camera to a map viewpoint, after which mission
 * points appear and touch panning turns on. A mission point calls ShowTaskWindow, which fills the
 * task window and enables Accept only when every required vehicle is bought; Accept passes the
 * chosen mission to MenuManager.LoadGame. The home button saves the panned position and flies the
 * camera back.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class MapMenu : MonoBehaviour
{

	public Transform MapCamPosition;
	public int MapMovementSpeed = 1000;
	private Transform cam_t;

	private Vector3 startCamPos;
	private Vector3 startCamRot;
	private Vector3 prePos;

	public GameObject MissionPointsContainer;

	public GameObject TaskWindow;
	public Image MissionImage;
	public Text MissionDescription;
	public Text BonusMissionDescription;
	public Text CarsText;

	private int curMissionId = -1;
	private int curPlaceId = -1;
	private AllMenuMisssion allMission;
	private DataManager Data;
	public Button AcceptButton;
	private bool isCanAcceptTask = true;
	private TouchCamera touchCamera;
	public Sprite[] PlaceIcons;
	private bool isTweenEnd;

	private void Awake ()
	{
		allMission = GetComponent<AllMenuMisssion> ();
	}

	private MenuMission curMission;

	public bool MarksColored (int missionId)
	{
		// Starts true and is cleared by any unbought required vehicle, so a mission with no
		// required vehicles counts as colored.
		bool result = true;
		Debug.Log (missionId);
		for (int i = 0; i < allMission.Missions [missionId].needCarType.Length; i++) {
			int curCarId = (int)allMission.Missions [missionId].needCarType [i];
			if (Data.carBought [curCarId]) {
				continue;
			} else {
				result = false;
			}
		}
		return result;
	}

	private void OnEnable ()
	{
		Time.timeScale = 1;
		cam_t = Camera.main.transform;
		touchCamera = Camera.main.GetComponent<TouchCamera> ();
		// Captures the starting pose only while it is still zero, which is the first enable, so
		// every later return goes back to that first pose.
		if (startCamPos == Vector3.zero) {
			startCamPos = cam_t.position;
			startCamRot = cam_t.rotation.eulerAngles;
		}
		prePos = Vector3.zero;
		Debug.Log (cam_t.name);
		Data = FindObjectOfType<DataManager> ();



		// The 1.5 s move outlasts the 1 s rotation; only its completion shows the mission points,
		// marks the fly-in done and enables touch panning.
		cam_t.DOMove (MapCamPosition.position, 1.5f).OnComplete (() => {
			MissionPointsContainer.SetActive (true);	
			isTweenEnd = true;
			touchCamera.enabled = true;
		});
		cam_t.DORotate (MapCamPosition.rotation.eulerAngles, 1.0f);

	}

	private void DisableMapCamera ()
	{
		Debug.Log ("disable");
		// Stops any running camera tweens so the fly-in cannot fight the return tweens started
		// below.
		DOTween.Kill (cam_t);
		MissionPointsContainer.SetActive (false);
		cam_t.DOMove (startCamPos, 1.5f);
		cam_t.DORotate (startCamRot, 1.0f);
		touchCamera.enabled = false;

	}

	public void OnHomeButtonClick ()
	{
		// Saving only after the fly-in finished avoids storing a mid-flight position as the map
		// viewpoint.
		if (isTweenEnd)
			SavePosition ();
		DisableMapCamera ();
	}

	public void SavePosition ()
	{
		Vector3 pos = cam_t.position;
		// Keeps the map height but takes the panned horizontal position, so the next opening flies
		// to where the player left off.
		pos.y = MapCamPosition.position.y;
		MapCamPosition.position = pos;
	}


	public void ShowTaskWindow (int placeId, int missionId)
	{

		curMissionId = missionId;
		curPlaceId = placeId;
		isCanAcceptTask = true;
		curMission = allMission.Missions [missionId];
		//установка картники
		MissionImage.sprite = PlaceIcons [placeId];
		//установка описания
		int index = curMission.MissionDescription.IndexOf ("#");
		if (index != -1) {
			MissionDescription.text = (curMission.MissionDescription.Substring (0, index) + "\n" + curMission.MissionDescription.Substring (index + 2));
		} else {
			MissionDescription.text = curMission.MissionDescription;
		}
		//установка бонусного задания
		if (curMission.HaveBonusTarget) {
			BonusMissionDescription.gameObject.SetActive (true);
			index = curMission.BonusMissionDescription.IndexOf ("$");
			if (index != -1) {
				// Replaces the first '$' with BonusTaskContent, e.g. "Finish in $ s" with 90
				// becomes "Finish in 90 s".
				BonusMissionDescription.text = (curMission.BonusMissionDescription.Substring (0, index) + curMission.BonusTaskContent.ToString () + curMission.BonusMissionDescription.Substring (index + 1));
			} else {
				BonusMissionDescription.text = curMission.BonusMissionDescription;
			}
		} else {
			BonusMissionDescription.gameObject.SetActive (false);
		}
		//выделение недоступной техники
		CarsText.text = string.Empty;
		for (int i = 0; i < curMission.needCarType.Length; i++) {
			if (i != 0) {
				CarsText.text += " | ";
			}
			int curCarId = (int)curMission.needCarType [i];
			if (Data.carBought [curCarId]) {
				CarsText.text += "<color=#00FF00FF>" + GetCarNameById (curCarId) + "</color>";
			} else {
				isCanAcceptTask = false;
				CarsText.text += "<color=#FF0000FF>" + GetCarNameById (curCarId) + "</color>";
			}
		}
		AcceptButton.interactable = isCanAcceptTask;
		TaskWindow.SetActive (true);

	}

	private string GetCarNameById (int id)
	{
		switch (id) {
		case 0:
			return "Excavator";
		case 1:
			return "Bulldozer";
		case 2:
			return "Truck Crane";
		case 3:
			return "Truck";
		case 4:
			return "Crane Tower";
		default:
			return "noname";
		}
	}

	public void OnAccepButtonClick ()
	{
		// Relies on ShowTaskWindow having set curMission and both ids first.
		FindObjectOfType<MenuManager> ().LoadGame (curMissionId, curPlaceId, curMission.bonusTaskType, curMission.BonusTaskContent, curMission.Reward);
	}
}
