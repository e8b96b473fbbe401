/*
 * Checks the progress the Game scene stores on first load, that it survives a reread of the stored
 * file, that the current-level counter wraps, and that Clear empties the stored file. A second
 * test checks the level a debug build starts with.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DataTests : GameTest
{
    // Setting the same path again drops the values in memory, so the next read comes from the
    // stored file, as on a new run.
    static void NewRun()
    {
        // Assigning the path to itself reloads the prefs from that file and drops anything held
        // only in memory.
        PlayerPrefs.path = PlayerPrefs.path;
    }

    [Fact]
    public void ProgressIsCreatedSavedAndLoaded()
    {
        Engine.LoadScene("Game");
        Assert.Equal(1, PlayerPrefs.GetInt("MaxLevel"));
        Assert.Equal("Arrows", PlayerPrefs.GetString("SteeringType"));
        // CarLength holds the number of cars, here five, and only the first starts bought.
        Assert.Equal(new[] { 1, 0, 0, 0, 0 }, Enumerable.Range(0, PlayerPrefs.GetInt("CarLength")).Select(i => PlayerPrefs.GetInt("CarBought" + i)));

        Managers.Data.SetSteeringType("Wheel");
        Managers.Data.IncreaseMaxLevel();
        Managers.Data.IncreaseMaxLevel();
        NewRun();
        Engine.LoadScene("Game");
        var data = Managers.Data;
        Assert.Equal("Wheel", data.steeringType);
        // MaxLevel starts at 1, so the two increases before the reload give 3.
        Assert.Equal(3, data.maxLevel);
        Assert.Equal(new[] { true, false, false, false, false }, data.carBought);

        data.IncreaseCurrentLevel();
        data.IncreaseCurrentLevel();
        Assert.Equal(2, PlayerPrefs.GetInt("CurrentLevel"));
        data.IncreaseCurrentLevel();
        // The third increase wraps the stored counter from 2 back to 0.
        Assert.Equal(0, PlayerPrefs.GetInt("CurrentLevel"));
        data.ResetCurrentLevel();
        Assert.Equal(0, PlayerPrefs.GetInt("CurrentLevel"));

        data.Clear();
        NewRun();
        // NewRun rereads the file first, so this shows that Clear removed the FirstRun key from
        // storage, not only from memory.
        Assert.False(PlayerPrefs.HasKey("FirstRun"));
        NoExceptions();
    }

    [Fact]
    public void DebugBuildStartsWithFortyLevels()
    {
        Debug.isDebugBuild = true;
        Engine.LoadScene("Game");
        Assert.Equal(40, PlayerPrefs.GetInt("MaxLevel"));
        Assert.Equal(40, Managers.Data.maxLevel);
        NoExceptions();
    }
}
