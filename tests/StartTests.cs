/*
 * Loads each scene, lets it run briefly, and checks the start state left behind: shared manager
 * references, saved preferences, time scale, the player and which menus show.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void GameSceneStartsAtManagers()
    {
        Engine.LoadScene("Game");
        Engine.Run(1f);

        NoExceptions();
        Assert.Same(Find("Managers").GetComponent<DataManager>(), Managers.Data);
        Assert.NotNull(Managers.Missions);
        Assert.True(PlayerPrefs.HasKey("FirstRun"));
        Assert.Equal(1f, Time.timeScale);
        Assert.Same(Find("Excavator"), Managers.Player.player);
        Assert.Equal(Vector3.zero, Managers.Player.player.transform.position);
        // The level is expected to hold two steps, with none done at start.
        Assert.Equal("Progress: 0 /2", Find("MissionProgress").GetComponent<Text>().text);
    }

    [Fact]
    public void MenuSceneStartsAtMenuManager()
    {
        Engine.LoadScene("Menu");
        Engine.Run(0.5f);

        NoExceptions();
        Assert.Equal(1, PlayerPrefs.GetInt("MaxLevel"));
        Assert.Equal("Arrows", PlayerPrefs.GetString("SteeringType"));
        Assert.True(Find("StartMenu").activeSelf);
        // Every submenu other than the start menu is expected to start hidden.
        foreach (var name in new[] { "SteeringMenu", "MissionsMenu", "LevelsMenu", "LoadingMenu" })
            Assert.False(FindAny(name).activeSelf);
    }
}
