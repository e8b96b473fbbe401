/*
 * Tests for the menu scene: the garage's browsing, prices, buying and rewards, the camera glides,
 * map marks with their task window and mission start, camera positions by level, menu panels, and
 * the cross-promo banner read from a local file. Menu loads the scene and returns its DataManager.
 * Calling Menu again reloads the scene, which lets a test check what was saved. Tests that use the
 * camera run the engine for fixed times and compare positions with Near.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuSceneTests : GameTest
{
    public MenuSceneTests()
    {
        // xUnit makes a new instance for each test, so every test starts with
        // MIBEVO_Show.IncentivizedAvailable set.
        MIBEVO_Show.IncentivizedAvailable = true;
    }

    static DataManager Menu()
    {
        Engine.LoadScene("Menu");
        // 0.2 s lets the scene's start-up code run before the DataManager is read.
        Engine.Run(0.2f);
        return Find("DataManager").GetComponent<DataManager>();
    }

    /// <summary>
    /// The panel is activated and run for 0.1 s so its enable and start code has filled the UI
    /// before a test reads it.
    /// </summary>
    static T Show<T>(string name)
    {
        var go = FindAny(name);
        go.SetActive(true);
        Engine.Run(0.1f);
        return go.GetComponent<T>();
    }

    static MapMenu OpenMap()
    {
        // Calling OnPointerClick with null fires the button's click handler without an event.
        Find("MapButton").GetComponent<Button>().OnPointerClick(null);
        Engine.Run(0.1f);
        return Find("Map").GetComponent<MapMenu>();
    }

    static Transform Cam { get { return Camera.main.transform; } }

    static void Near(Vector3 expected, Vector3 actual)
    {
        // The 0.01 tolerance absorbs the small error left by tweened camera moves.
        Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual);
    }

    [Fact]
    public void GarageBrowsesPricesAndBuys()
    {
        var data = Menu();
        var g = Show<GarageMenu>("Panel_Garage");
        Assert.False(g.LeftButton.interactable);
        Assert.True(g.RightButton.interactable);
        Assert.False(g.cheatButton.activeSelf);
        Assert.Equal("0", g.MoneyText.text);
        Assert.Equal("GO     ", g.CostText.text);
        Assert.False(FindAny("PricePanel").activeSelf);

        data.cash = 3600;
        // Select is lazy, so the four arrow clicks happen in order only when ToArray enumerates on
        // the next line. Each step checks that CarList[i] is shown.
        var prices = Enumerable.Range(1, 4).Select(i => { g.ClickButtonArrow(1); Assert.True(g.CarList[i].activeSelf); return g.CostText.text; });
        Assert.Equal(new[] { "3500", "2600", "1100", "4200" }, prices.ToArray());
        // The last car costs 4200, more than the 3600 cash, so the buy on the next line leaves
        // cash unchanged.
        Assert.False(g.RightButton.interactable);
        g.ClickButtonBuy();
        Assert.Equal(3600, data.cash);
        // Three left arrows go from car 4 back to car 1 at 3500, and buying it leaves 3600 - 3500
        // = 100.
        for (int i = 0; i < 3; i++)
            g.ClickButtonArrow(0);
        g.ClickButtonBuy();
        Assert.Equal("100", g.MoneyText.text);
        Assert.Equal("GO     ", g.CostText.text);

        // The reload shows that cash and the bought flags were saved.
        data = Menu();
        NoExceptions();
        Assert.Equal(100, data.cash);
        Assert.Equal(new[] { true, true, false, false, false }, data.carBought);
    }

    [Fact]
    public void FirstOpenPricesAnUnboughtFirstCarAndPaysRewards()
    {
        var data = Menu();
        // Clearing the first car's flag before the panel opens makes it show a price of "0"
        // instead of "GO".
        data.carBought[0] = false;
        var g = Show<GarageMenu>("Panel_Garage");
        Assert.Equal("0", g.CostText.text);
        g.EarnButton();
        // One rewarded video pays 35.
        Assert.Equal(35, data.cash);
        NoExceptions();
    }

    [Fact]
    public void CheatInDebugBuildAndOneRewardPerVideoWhileOpen()
    {
        // Cheat reaches 10000. A video while the panel is open then adds 35 and saves 10035.
        Debug.isDebugBuild = true;
        var data = Menu();
        var g = Show<GarageMenu>("Panel_Garage");
        Assert.True(g.cheatButton.activeSelf);
        g.ClickButtonCheat();
        Assert.Equal(10000, data.cash);

        g.gameObject.SetActive(false);
        g.gameObject.SetActive(true);
        g.EarnButton();
        Assert.Equal("10035", g.MoneyText.text);
        Assert.Equal(10035, PlayerPrefs.GetInt("Cash"));
        // With the panel closed, a video pays nothing, so cash stays 10035.
        g.gameObject.SetActive(false);
        MIBEVO_Show.Instance.ShowIncentivized();
        Assert.Equal(10035, data.cash);
    }

    [Fact]
    public void CameraGlidesToSpecPositionOrBack()
    {
        Menu();
        var g = Show<GarageMenu>("Panel_Garage");
        g.ClickButtonArrow(1);
        // The glide takes more than 0.25 s and less than 0.55 s. The next arrow glides back to the
        // home position at (0, 3, -8).
        Engine.Run(0.25f);
        Assert.NotEqual(new Vector3(4f, 2f, -5f), Cam.position);
        Engine.Run(0.3f);
        Near(new Vector3(4f, 2f, -5f), Cam.position);
        g.ClickButtonArrow(1);
        Engine.Run(0.6f);
        Near(new Vector3(0f, 3f, -8f), Cam.position);
    }

    [Fact]
    public void MapMarkTaskWindowAcceptStartsMission()
    {
        Menu();
        var map = OpenMap();
        // The point container is hidden when the map opens. After 1.5 s the camera is over the map
        // at height 100, with touch control on.
        Assert.False(map.MissionPointsContainer.activeSelf);
        Engine.Run(1.5f);
        Near(new Vector3(0f, 100f, 0f), Cam.position);
        Assert.True(Cam.GetComponent<TouchCamera>().enabled);
        var mark = Find("Mark");
        // The mark is green because the mission needs only the Excavator, which is owned.
        Assert.Equal(Color.green, mark.GetComponent<SpriteRenderer>().color);

        mark.SendMessage("OnMouseUp");
        Assert.True(map.TaskWindow.activeSelf);
        Assert.Same(map.PlaceIcons[0], map.MissionImage.sprite);
        Assert.Equal("Dig the pit\nand load the truck", map.MissionDescription.text);
        Assert.Equal("Finish in 3 minutes", map.BonusMissionDescription.text);
        Assert.Equal("<color=#00FF00FF>Excavator</color>", map.CarsText.text);
        Assert.True(map.AcceptButton.interactable);

        // Accept copies the bonus and reward into Managers.Data and loads the game, whose level
        // has Zone 1 and two tasks.
        map.OnAccepButtonClick();
        Engine.Run(0.5f);
        NoExceptions();
        Assert.Equal(MenuMission.BonusTaskType.Time, Managers.Data.bonusTaskType);
        Assert.Equal(3, Managers.Data.bonusTaskContent);
        Assert.Equal(100, Managers.Data.curReward);
        Assert.NotNull(Find("Zone 1"));
        Assert.Equal("Progress: 0 /2", Find("MissionProgress").GetComponent<Text>().text);
    }

    [Fact]
    public void MissingCarKeepsMarkPlainAndAcceptOff()
    {
        Menu();
        var map = OpenMap();
        var mission = map.GetComponent<AllMenuMisssion>().Missions[0];
        // The mission is changed before the 1.5 s run so the mark reads the new car list. The
        // Crane Tower is not owned, so the mark is white, its name is red and Accept is off.
        mission.needCarType = new[] { GarageMenu.CarType.Excavator, GarageMenu.CarType.CraneTower };
        mission.MissionDescription = "Lift the beams";
        mission.HaveBonusTarget = false;
        Engine.Run(1.5f);
        var mark = Find("Mark");
        Assert.Equal(Color.white, mark.GetComponent<SpriteRenderer>().color);
        mark.SendMessage("OnMouseUp");
        Assert.Equal("Lift the beams", map.MissionDescription.text);
        Assert.False(map.BonusMissionDescription.gameObject.activeSelf);
        Assert.Equal("<color=#00FF00FF>Excavator</color> | <color=#FF0000FF>Crane Tower</color>", map.CarsText.text);
        Assert.False(map.AcceptButton.interactable);
    }

    // The mark picks one of two missions at each visit; only the one whose cars are owned is green.
    [Fact]
    public void MarkColourFollowsTheMissionPickedOnEachVisit()
    {
        Menu();
        var map = OpenMap();
        var all = map.GetComponent<AllMenuMisssion>();
        // The second mission needs only the Crane Tower, which is not owned. Green therefore shows
        // only when mission 0 is picked.
        all.Missions = new[] { all.Missions[0], new MenuMission { needCarType = new[] { GarageMenu.CarType.CraneTower } } };
        var mark = FindAny("Mark");
        mark.GetComponent<InMarkReferenceMission>().PossibleMissionIds = new[] { 0, 1 };
        var picked = new bool[2];
        for (int visit = 0; visit < 20; visit++)
        {
            Engine.Run(1.5f);
            // missId is private and is read by reflection.
            int missId = Get<int>(mark.GetComponent<MissionMark>(), "missId");
            picked[missId] = true;
            Assert.Equal(missId == 0 ? Color.green : Color.white, mark.GetComponent<SpriteRenderer>().color);
            // Going home, hiding and reopening the map makes the mark pick again on each of the 20
            // visits.
            map.OnHomeButtonClick();
            map.gameObject.SetActive(false);
            OpenMap();
        }
        Assert.Equal(new[] { true, true }, picked);
    }

    [Fact]
    public void HomeKeepsDraggedMapPosition()
    {
        Menu();
        var map = OpenMap();
        Engine.Run(1.5f);
        // A single frame with one touch drags the map. After home and a reopen, the camera returns
        // to the dragged spot (5, 100, -2), not (0, 100, 0).
        Input.touches.Add(new Touch { deltaPosition = new Vector2(-100f, 40f) });
        Engine.Frame();
        Input.touches.Clear();
        map.OnHomeButtonClick();
        Assert.False(map.MissionPointsContainer.activeSelf);
        Engine.Run(1.6f);
        Near(new Vector3(0f, 3f, -8f), Cam.position);
        // At home, touch control is turned off again.
        Assert.False(Cam.GetComponent<TouchCamera>().enabled);

        map.gameObject.SetActive(false);
        map.gameObject.SetActive(true);
        Engine.Run(1.6f);
        Near(new Vector3(5f, 100f, -2f), Cam.position);
    }

    [Fact]
    public void ChangeCameraPositionByLevel()
    {
        var data = Menu();
        var spots = new[] { Scenes.Make("Spot0").transform, Scenes.Make("Spot1").transform };
        spots[0].position = new Vector3(10f, 20f, 0f);
        spots[1].position = new Vector3(50f, 20f, 0f);
        var change = Scenes.Make<ChangeCameraPosition>("CameraPositions", null, false);
        change.TargetCameraPositions = spots;
        change.OtherUI = new[] { Find("StartMenu") };
        // Level 4 maps to spot 0 and level 5 to spot 1, so each level picks
        // TargetCameraPositions[level - 4]. Re-enabling reruns the enable code with the new level.
        foreach (var level in new[] { 4, 5 })
        {
            data.currentLevel = level;
            change.gameObject.SetActive(false);
            change.gameObject.SetActive(true);
            Assert.Equal(spots[level - 4].position, Cam.position);
        }
        // The listed OtherUI, the start menu, is hidden when the camera moves.
        Assert.False(FindAny("StartMenu").activeSelf);
    }

    [Fact]
    public void MenuUiLevelSoundSpawnerAndUrl()
    {
        Menu();
        var menus = new[] { "StartMenu", "SteeringMenu", "MissionsMenu", "LevelsMenu", "LoadingMenu" };
        // At start only the start menu shows, and ChooseSteering swaps it for the steering menu.
        Assert.Equal(new[] { true, false, false, false, false }, menus.Select(n => FindAny(n).activeSelf));
        Find("Canvas").GetComponent<UIController>().ChooseSteering();
        Assert.Equal(new[] { false, true, false, false, false }, menus.Select(n => FindAny(n).activeSelf));
        var sounds = Find("Canvas").AddComponent<AudioManagesInMenu>();
        sounds.audioSourceOnCanvas = sounds.gameObject.AddComponent<AudioSource>();
        // 4410 samples at 44100 Hz make a 0.1 s clip, so it is still playing right after the
        // click.
        sounds.buttonClip = AudioClip.Create("Click", 4410, 1, 44100, false);
        var spawner = Scenes.Make<MenuObjectSpawner>("Spawner");
        spawner.Objects = new[] { Engine.MakePrefab(Scenes.Make("Cloud")) };
        Engine.Frame();
        Scenes.Make<LevelButton>("LevelButton").Click();
        Assert.True(sounds.audioSourceOnCanvas.isPlaying);

        // No cloud by 1.45 s, and two clones by 3.05 s, each 9 units from the origin.
        Engine.Run(1.45f);
        Assert.Null(Find("Cloud(Clone)"));
        Engine.Run(1.6f);
        var clouds = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == "Cloud(Clone)").ToArray();
        Assert.Equal(2, clouds.Length);
        Assert.Equal(9f, clouds[0].position.magnitude, 3);

        var url = Scenes.Make<OpenUrl>("Rate");
        url.link = "https://example.com/app";
        url.OpenLink();
        Assert.Equal(url.link, Application.lastOpenedURL);
        NoExceptions();
    }

    static CrossPromoBanner Banner(string list, out Canvas canvas)
    {
        // The banner list is written to a temp folder. bannerServerURL is a template whose two
        // fields are expected to name example_Default.txt in that folder, and IMG in each line is
        // replaced by the image file's URI.
        var dir = Directory.CreateTempSubdirectory().FullName;
        var png = new Uri(Path.Combine(dir, "b.png")).AbsoluteUri;
        File.WriteAllBytes(new Uri(png).LocalPath, new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 1, 44, 0, 0, 0, 100 });
        File.WriteAllText(Path.Combine(dir, "example_Default.txt"), list.Replace("IMG", png));
        Menu();
        canvas = Scenes.Make<Canvas>("BannerCanvas");
        // The canvas starts disabled, and the banner turns it on only when it has something to
        // show.
        canvas.enabled = false;
        var banner = Scenes.Make<CrossPromoBanner>("Banner", canvas.transform);
        banner.showOnStart = true;
        banner.removeThisApp = true;
        banner.bannerServerURL = new Uri(dir).AbsoluteUri + "/{0}_{1}.txt";
        banner.uiBannerImg = Scenes.Make<Image>("BannerImage", canvas.transform);
        Engine.Run(0.3f);
        return banner;
    }

    [Fact]
    public void CrossPromoBannerShowsOtherAppAndOpensStore()
    {
        // removeThisApp drops one of the two listed entries, leaving a single entry in tempBase.
        // The list lines use both ';' and ',' separators.
        var banner = Banner("IMG;com.example.game\r\nIMG,com.other.app,123\r\n", out var canvas);
        Assert.True(canvas.enabled);
        // The sprite's 300 by 100 size is taken from the image file written above.
        Assert.Equal(300f, banner.uiBannerImg.sprite.rect.width);
        Assert.Equal(100f, banner.uiBannerImg.sprite.rect.height);
        Assert.Equal("com.other.app", Assert.Single(banner.tempBase).bundle);
        // The button opens the store page of the remaining bundle and hides the canvas.
        banner.BtnBanner();
        Assert.Equal("market://details?id=com.other.app", Application.lastOpenedURL);
        Assert.False(canvas.enabled);
        NoExceptions();
    }

    [Fact]
    public void EmptyBannerListShowsNothing()
    {
        // With an empty list the canvas stays off and no sprite is set.
        var banner = Banner("", out var canvas);
        Assert.False(canvas.enabled);
        Assert.Null(banner.uiBannerImg.sprite);
        NoExceptions();
    }
}
