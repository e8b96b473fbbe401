/*
 * Keeps the player's progress, steering choice, cash and owned vehicles in public fields and
 * mirrors them to PlayerPrefs. Initialize loads the stored values when the FirstRun key exists.
 * Otherwise it builds defaults with Create and writes them at once. Every mutator changes a field
 * and then calls Save, so the stored copy follows each change. Vehicle ownership is stored as a
 * count key plus one key per index.
 */
using UnityEngine;

public class DataManager : MonoBehaviour, IManager
{
    public int firstRun;
    public int currentLevel;     //текущий уровень
    public int currentPlace;     //текущее место на миссии
    public int maxLevel;
    public string steeringType;  //тип управления

    public int curReward;

    public int cash;
    /// <summary>
    /// Index 0 starts owned. Save writes the array length so Load can rebuild an array of the same
    /// size.
    /// </summary>
    public bool[] carBought;
    private int carLength;

    public MenuMission.BonusTaskType bonusTaskType;
    public int bonusTaskContent;

    public void Initialize()
    {
        // Save always writes FirstRun, so the presence of that key shows that defaults were
        // already stored.
        if (PlayerPrefs.HasKey("FirstRun"))
            Load();
        else
        {
            Create();
            Save();
        }
    }

    public void Save()
    {
        PlayerPrefs.SetInt("FirstRun", firstRun);
        PlayerPrefs.SetInt("CurrentLevel", currentLevel);
        PlayerPrefs.SetInt("CurrentPlace", currentPlace);
        PlayerPrefs.SetInt("BonusMission", (int)bonusTaskType);
        PlayerPrefs.SetInt("BonusContent", bonusTaskContent);
        PlayerPrefs.SetInt("Reward", curReward);
        PlayerPrefs.SetInt("MaxLevel", maxLevel);
        PlayerPrefs.SetString("SteeringType", steeringType);
        PlayerPrefs.SetInt("Cash", cash);

        PlayerPrefs.SetInt("CarLength", carBought.Length);
        for (var i = 0; i < carBought.Length; i++)
        {
            PlayerPrefs.SetInt("CarBought" + i, carBought[i] ? 1 : 0);
        }

        PlayerPrefs.Save();
    }

    public void Load()
    {
        firstRun = PlayerPrefs.GetInt("FirstRun");
        currentLevel = PlayerPrefs.GetInt("CurrentLevel");
        currentPlace = PlayerPrefs.GetInt("CurrentPlace");
        bonusTaskType = (MenuMission.BonusTaskType)PlayerPrefs.GetInt("BonusMission");
        bonusTaskContent = PlayerPrefs.GetInt("BonusContent");
        curReward = PlayerPrefs.GetInt("Reward");
        maxLevel = PlayerPrefs.GetInt("MaxLevel");
        steeringType = PlayerPrefs.GetString("SteeringType");
        cash = PlayerPrefs.GetInt("Cash");

        // If CarLength is absent, GetInt returns 0 and carBought comes back empty.
        carLength = PlayerPrefs.GetInt("CarLength");
        carBought = new bool[carLength];
        for (var i = 0; i < carLength; i++)
        {
            // Any stored value other than 1 reads as not bought.
            carBought[i] = PlayerPrefs.GetInt("CarBought" + i) == 1 ? true : false;
        }
    }

    public void IncreaseMaxLevel()
    {
        Debug.Log(maxLevel);
        maxLevel++;
        Save();
    }

    public void IncreaseFirstRun()
    {
        // Copies maxLevel into firstRun rather than counting up.
        firstRun = maxLevel;
        Save();
    }

    public void IncreaseCurrentLevel()
    {
        currentLevel++;
        // Wraps past the last unlocked level. For example, with maxLevel 3, currentLevel 2 becomes
        // 3 and is reset to 0.
        if (currentLevel >= maxLevel)
            currentLevel = 0;
        Save();
    }

    public void ResetCurrentLevel()
    {
        currentLevel = 0;
        Save();
    }

    public void SetSteeringType(string type)
    {
        steeringType = type;
        Save();
    }

    private void Create()
    {
        firstRun = 0;
        currentLevel = 0;
        cash = 0;
        currentPlace = 0;
        // Debug builds start with 40 levels unlocked, and release builds start with 1.
        maxLevel = Debug.isDebugBuild ? 40 : 1;
        carBought = new[] { true, false, false, false, false };
        steeringType = "Arrows";
    }

    [ContextMenu("Clear prefs")]
    public void Clear()
    {
        PlayerPrefs.DeleteAll();
    }
}
