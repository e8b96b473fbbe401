/*
 * Drives the in-game HUD: shows the control panel that matches the current vehicle type and drive
 * regime, pages through tutorial and mission text slides, and shows the win, lose, pause and
 * loading panels. Initialize must run first, because it caches the VehicleInterface components
 * under allDriveControllers and records the interface roots that EnableImages hides and shows.
 * Pause, play, restart, menu and next-level button messages arrive through Messenger and are
 * passed on to the game, pause, audio and player managers.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class GUIController : MonoBehaviour {

    [Header("VEHICLE INTERFACE")]
    [SerializeField]
    private GameObject allDriveControllers;

    [Header("GAME PROCESS")]
    [SerializeField]
    private GameObject staticInterface;
    [SerializeField]
    private GameObject nonStaticInterface;
    [SerializeField]
    private GameObject winPanel;
    [SerializeField]
    private GameObject losePanel;
    [SerializeField]
    private GameObject pausePanel;
    [SerializeField]
    private GameObject loadingPanel;
    [SerializeField]
    private GameObject currentLevel;
    [SerializeField]
    private GameObject cargoCrash;
    [SerializeField]
    private GameObject missionText;
    [SerializeField]
    private GameObject gearbox;

	/// <summary>
	/// Keys are the interface roots whose Image components EnableImages toggles; only the keys are
	/// used there.
	/// </summary>
	private Dictionary<GameObject, bool> interfaceObjects;
    private TextList missionTextCurrent;
    private TextList tutorialTextCurrent;
    /// <summary>
    /// One-based index of the next slide; ShowNextSlide reads fullMissionText[currentSlide - 1].
    /// </summary>
    private int currentSlide;
    private string[] fullMissionText;
    private GameObject rccChangeRegimeButton;
	private VehicleInterface[] vehicleInterfaces;
	private bool isSubscribed;

	/// <summary>
	/// Each call refreshes the interface array and the root dictionary, while Subscribe registers
	/// the listeners only on the first call.
	/// </summary>
	public void Initialize()
	{
		InitializeSettings ();
		FillInterfaceObjects ();
		Subscribe ();
	}

	/// <summary>
	/// Removes the button listeners so Messenger stops calling into this destroyed component.
	/// </summary>
	void OnDestroy()
	{
		Unsubscribe ();
	}

	private void InitializeSettings()
	{
        vehicleInterfaces = allDriveControllers.GetComponentsInChildren<VehicleInterface> ();
	}

	private void Subscribe()
	{
		// Initialize runs once per machine change; the buttons are listened to once.
		if (isSubscribed)
			return;
		isSubscribed = true;
		Messenger.AddListener ("PAUSE_CLICKED", PauseClicked);
		Messenger.AddListener ("PLAY_CLICKED", PlayClicked);
		Messenger.AddListener ("RESTAR_CLICKED", RestartClicked);
        Messenger.AddListener("MENU_CLICKED", MenuClicked);
	    Messenger.AddListener("NEXT_LEVEL_CLICKED", NextLevelClicked);
	}

	private void Unsubscribe()
	{
		Messenger.RemoveListener ("PAUSE_CLICKED", PauseClicked);
		Messenger.RemoveListener ("PLAY_CLICKED", PlayClicked);
		Messenger.RemoveListener ("RESTAR_CLICKED", RestartClicked);
        Messenger.RemoveListener("MENU_CLICKED", MenuClicked);
        Messenger.RemoveListener("NEXT_LEVEL_CLICKED", NextLevelClicked);
	}

	/// <summary>
	/// If no interface matches the current vehicle type, it returns before hiding anything.
	/// Otherwise it hides every drive and non-drive part of every interface, then calls
	/// SetInterface with enable false for each slot of the matching interface, which also
	/// deactivates that interface's root.
	/// </summary>
	private void VehicleInterfaceOff()
	{
		int selectedInterfaceIndex = FindInterface ();
	    if (selectedInterfaceIndex < 0) return;

		for (int i = 0; i < vehicleInterfaces.Length; i++)
		{
			for (int j = 0; j < vehicleInterfaces[i].driveInterfaces.Length; j++)
			{
				for (int k = 0; k < vehicleInterfaces[i].driveInterfaces[j].driveParts.Length; k++)
				{
					vehicleInterfaces[i].driveInterfaces[j].driveParts[k].SetActive(false);
				}
			}
		}

		for (int i = 0; i < vehicleInterfaces.Length; i++)
		{
			for (int j = 0; j < vehicleInterfaces[i].nonDriveInterfaces.Length; j++)
			{
				for (int k = 0; k < vehicleInterfaces[i].nonDriveInterfaces[j].nonDriveParts.Length; k++)
				{
					vehicleInterfaces[i].nonDriveInterfaces[j].nonDriveParts[k].SetActive(false);
				}
			}
		} 

		for (int i = 0; i < vehicleInterfaces[selectedInterfaceIndex].driveInterfaces.Length; i++)
		{
			SetInterface(true, i, false);
		} 

		for (int i = 0; i < vehicleInterfaces[selectedInterfaceIndex].nonDriveInterfaces.Length; i++)
		{
			SetInterface(false, i, false);
		} 
	}

    /// <summary>
    /// Clears everything first, then turns on drive slot indexDrive and the root of the current
    /// vehicle's interface, and requests the default camera.
    /// </summary>
    public void SetDriveInterface(int indexDrive)
    {
        VehicleInterfaceOff();
        SetInterface(true, indexDrive, true);
    }

    public void SetNoNDriveInterface(int indexNonDrive)
    {
        VehicleInterfaceOff();
        SetInterface(false, indexNonDrive, true);
    }

	/// <summary>
	/// drive selects driveInterfaces or nonDriveInterfaces, and indexInterface must be a valid slot
	/// of that array. Both branches set the root's active state to enable, so the last call in a
	/// sequence decides whether the root is visible.
	/// </summary>
	private void SetInterface (bool drive, int indexInterface, bool enable)
	{
		int selectedInterfaceIndex = FindInterface ();

        if (selectedInterfaceIndex < 0) return;

		if (drive)
		{
			vehicleInterfaces[selectedInterfaceIndex].gameObject.SetActive(enable);
			for (int i = 0; i < vehicleInterfaces[selectedInterfaceIndex].driveInterfaces[indexInterface].driveParts.Length; i++)
			{
				vehicleInterfaces[selectedInterfaceIndex].driveInterfaces[indexInterface].driveParts[i].SetActive(enable);
			}
            if (enable)
            {
                Messenger.Broadcast("ACTIVATE_DEFAULT_CAMERA", MessengerMode.DONT_REQUIRE_LISTENER);
            }
		} 
		else 
		{
			vehicleInterfaces[selectedInterfaceIndex].gameObject.SetActive(enable);
			for (int i = 0; i < vehicleInterfaces[selectedInterfaceIndex].nonDriveInterfaces[indexInterface].nonDriveParts.Length; i++)
			{
				vehicleInterfaces[selectedInterfaceIndex].nonDriveInterfaces[indexInterface].nonDriveParts[i].SetActive(enable);
			}
            // The camera changes only when a non-drive slot marked changeCamera is being enabled.
            if (vehicleInterfaces[selectedInterfaceIndex].nonDriveInterfaces[indexInterface].changeCamera && enable)
            {
                Managers.Game.mainCamera.GetComponent<CameraController>().NonDriveCamera();
            }
		}
	}

	/// <summary>
	/// Returns the index of the first interface whose vehicleType equals the player's current type,
	/// or -1 when none does.
	/// </summary>
	private int FindInterface()
	{
       for (int i = 0; i < vehicleInterfaces.Length; i++)
		{
			if (vehicleInterfaces[i].vehicleType == Managers.Player.currentType)
			{
				return i;
			}
		}
		return -1;
	}

    /// <summary>
    /// Entering NonDrive shows non-drive slot index and makes the player's rigidbody kinematic, so
    /// physics no longer moves it. Returning to Drive shows drive slot index and gives the body
    /// back to physics.
    /// </summary>
    public void SwitchRegime(int index)
    {
        if (Managers.Player.driveRegime == PlayerManager.PlayerState.Drive)
        {
            Managers.Player.ChangeDriveRegime(PlayerManager.PlayerState.NonDrive);
            SetNoNDriveInterface(index);
            Managers.Player.player.GetComponent<Rigidbody>().isKinematic = true;
        }
        else
        {
            Managers.Player.ChangeDriveRegime(PlayerManager.PlayerState.Drive);
            SetDriveInterface(index);
            Managers.Player.player.GetComponent<Rigidbody>().isKinematic = false;
        }
    }

    private void ResetGearBox()
    {
        // Turning the gearbox off and on again runs the OnDisable and OnEnable callbacks of its
        // components.
        gearbox.SetActive(false);
        gearbox.SetActive(true);
    }

	/*            Buttons                  */

	public void SetLoading()
	{
        // Hides the pause, win and lose panels so only the loading panel is showing while the next
        // scene loads.
        pausePanel.SetActive(false);
        winPanel.SetActive(false);
        losePanel.SetActive(false);
        loadingPanel.SetActive(true);
	}
	
	public void ShowWinPanel()
	{
	    // Hides the Image components under the tracked interface roots before the panel appears.
	    EnableImages(false);
		winPanel.SetActive (true);
	}
	
	public void ShowLosePanel()
	{
	    EnableImages(false);
		losePanel.SetActive (true);
	}

	public void SetCrash(bool show)
	{
		cargoCrash.SetActive (show);
	}
	

	/// <summary>
	/// Builds one slide list, with the tutorial parts first and the mission parts after them, then
	/// shows the first slide. A null text source counts as zero slides. For example, 2 tutorial
	/// parts and 3 mission parts give 5 slides, and mission part 0 lands at index 2.
	/// </summary>
	public void SetMissionText()
	{
		currentSlide = 1;
        tutorialTextCurrent = Managers.Text.GetTutorialText();
        missionTextCurrent = Managers.Text.GetMissionText();
        
        var countTutorialSlide = tutorialTextCurrent == null ? 0 : tutorialTextCurrent.textPart.Length;
        var countMissionSlide = missionTextCurrent == null ? 0 : missionTextCurrent.textPart.Length;

        fullMissionText = new string[countTutorialSlide + countMissionSlide];

        for (int i = 0; i < countTutorialSlide; i++)
        {
            fullMissionText[i] = tutorialTextCurrent.textPart[i];
        }

        for (int i = countTutorialSlide; i < countTutorialSlide + countMissionSlide; i++)
        {
            fullMissionText[i] = missionTextCurrent.textPart[i - countTutorialSlide];
        }

		ShowNextSlide();
	}

	public void ShowCurrentLevel(int level)
	{
		currentLevel.SetActive (true);
		// level is zero-based, so level 0 is shown as LEVEL: 1.
		currentLevel.GetComponent<Text> ().text = "LEVEL: " + (level + 1);
	}

	public void ShowNextSlide()
	{
        // With 5 slides, the call made when currentSlide has reached 6 hides the text and starts
        // the bonus mission timer. With no slides at all, the first call does this straight away.
        if (currentSlide > fullMissionText.Length)
        {
			missionText.SetActive (false);
        	FindObjectOfType<BonusMissionController>().StartTimer();
			return;
		}

		missionText.SetActive (true);
		// Expects the path TutorialButton/MissionInfoText under missionText, with a Text component
		// on it.
		missionText.transform.FindChild("TutorialButton").transform.FindChild ("MissionInfoText").GetComponent<Text> ().text = fullMissionText[currentSlide - 1];
		currentSlide++;
	}


	/// <summary>
	/// Must run before EnableImages, which iterates this dictionary's keys.
	/// </summary>
	private void FillInterfaceObjects()
	{
		interfaceObjects = new Dictionary<GameObject, bool> ();
		interfaceObjects.Add (staticInterface, staticInterface.activeSelf);
        interfaceObjects.Add (allDriveControllers, allDriveControllers.activeSelf);
	}

	private void EnableImages(bool enable)
	{
		GameObject[] objects = interfaceObjects.Keys.ToArray();
		foreach (GameObject obj in objects)
		{
			var images = obj.GetComponentsInChildren<Image>();
			foreach (Image image in images)
			{
				image.enabled = enable;
			}
		}
	}

	/******				Buttons Event				********/

	void RestartClicked()
	{
		// The loading panel is shown before the scene reload begins.
		SetLoading ();
		Managers.Game.Restart ();
	}

    void MenuClicked()
    {
        SetLoading();
        Managers.Game.Menu();
    }

    void NextLevelClicked()
    {
        SetLoading();
        Managers.Game.MoveNextLevel();
    }

	void PlayClicked()
	{
        // Undoes each step of PauseClicked and also restarts the gearbox.
        EnableImages(true);
        Managers.PauseManager.Play();
		Managers.Audio.PlayCitySound();
        Managers.Player.Audio(true);
        pausePanel.SetActive(false);
        ResetGearBox();
	}

	void PauseClicked()
	{
        EnableImages(false);
        Managers.PauseManager.Pause();
        Managers.Audio.StopAllMusic();
		Managers.Player.Audio(false);
		pausePanel.SetActive (true);
	}
}
