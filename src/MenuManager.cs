/*
 * The start of the Menu scene. Start loads or creates the stored progress through the scene's
 * DataManager and opens the start menu. LoadGame stores the chosen mission, place, bonus task and
 * reward, saves them and loads the Game scene. locationButtons tell from which level each map
 * location opens.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuManager : MonoBehaviour
{
    [Serializable]
    public class LocationButton
    {
        public int enableOnLevel;
    }

    public LocationButton[] locationButtons;

    private DataManager data;

    private void Start()
    {
        data = FindObjectOfType<DataManager>();
        data.Initialize();

        UIController uiController = FindObjectOfType<UIController>();
        if (uiController != null)
        {
            uiController.Initialize();
        }
    }

    public void LoadGame(int missionId, int placeId, MenuMission.BonusTaskType bonusTaskType, int bonusTaskContent, int reward)
    {
        if (data == null)
        {
            data = FindObjectOfType<DataManager>();
        }

        data.currentLevel = missionId;
        data.currentPlace = placeId;
        data.bonusTaskType = bonusTaskType;
        data.bonusTaskContent = bonusTaskContent;
        data.curReward = reward;
        data.Save();

        SceneManager.LoadScene("Game");
    }
}
