/*
 * Drives the game through text commands handed to Game.Run, such as "wait 2.1", "press Play", "tap
 * 2.5 1.5" and "key Escape", and checks the console lines the stubs print and the objects in
 * Engine.objects. xUnit builds a new GameTests for each test; its constructor resets the shared
 * settings, sends Console into output and calls Game.Begin. Play empties output first and returns
 * only the lines its own commands printed, while Shown returns everything since the last clear.
 * Level, Choose and Started chain these into a level with five plants chosen. Parallel runs are
 * off because Console and the members of Engine and Time are static and shared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the player's scenes through typed commands. The fixed seed sends, on level 1, a fly zombie
// in lane 1 at 5 s, a melee zombie in lane 3 at 10 s and a fly zombie in lane 1 at 15 s; the
// melee zombie reaches the lawn at 15 s and its cart at 34 s.
public class GameTests
{
    /// <summary>
    /// Receives every Console line once the constructor redirects it; xUnit makes one instance per
    /// test, so each test has its own writer.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        // Points the PLAYER_PREFS variable at a new, empty temporary file for each test;
        // Path.GetTempFileName creates that file on disk.
        Environment.SetEnvironmentVariable("PLAYER_PREFS", Path.GetTempFileName());
        // English, a reachable network and Android are the baseline; single tests change them: the
        // loading test cuts the network, the language theory swaps the language and the reward
        // test moves to the iPhone.
        Application.systemLanguage = SystemLanguage.English;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Application.platform = RuntimePlatform.Android;
        // Redirection comes before Game.Begin so the first lines Begin prints, "scene 0" and the
        // first loading text, land in output for the loading test to read through Shown.
        Console.SetOut(output);
        Game.Begin();
    }

    List<string> Play(params string[] commands)
    {
        // Clearing the writer's builder drops earlier lines, so a later Shown sees only what came
        // after this Play began.
        output.GetStringBuilder().Clear();
        foreach (string command in commands) Game.Run(command);
        return Shown();
    }

    /// <summary>
    /// RemoveEmptyEntries drops the empty piece after the final newline.
    /// </summary>
    List<string> Shown() => output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).ToList();
    /// <summary>
    /// 2.1 s covers the loading count, which the loading test shows ends in scene 1 within that
    /// wait; Play then opens the level and 0.1 s lets "scene 2" appear.
    /// </summary>
    List<string> Level() => Play("wait 2.1", "press Play", "wait 0.1");

    // Slots 0 to 4: sun plant (50), thrower (100), Capsicum (150), Carnivourous (100), sun plant.
    void Started()
    {
        Level();
        Choose();
    }

    /// <summary>
    /// Fills the five slots with items 0 to 4 in that order, then starts and waits 1.1 s.
    /// </summary>
    void Choose() => Play("press Item 0", "press Item 1", "press Item 2", "press Item 3", "press Item 4", "press Start", "wait 1.1");

    /// <summary>
    /// Unity's GameObject.Find returns only active objects, so a hidden panel reads as not active
    /// here.
    /// </summary>
    static bool Active(string name) => GameObject.Find(name) != null;
    static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;
    /// <summary>
    /// Child 0 is the slot's plant image, whose red drops to 0.5 while the plant can't be afforded;
    /// child 1 is the cooldown overlay, whose fillAmount counts down to 0.
    /// </summary>
    static Image Slot(int slot, int child) => GameObject.Find("Slot " + slot).transform.GetChild(child).GetComponent<Image>();
    static float Progress => GameObject.Find("Progress").GetComponent<Slider>().value;
    /// <summary>
    /// Put-away objects stay in Engine.objects, only inactive, so the activeInHierarchy filter is
    /// what lets a Flame clone be in the list while none is live.
    /// </summary>
    static List<GameObject> Live(string prefab) => Engine.objects.Where(g => g.name == prefab + "(Clone)" && g.activeInHierarchy).ToList();
    /// <summary>
    /// An empty slot shows an empty price.
    /// </summary>
    static IEnumerable<string> SlotPrices() => Enumerable.Range(0, 5).Select(i => Text("Slot Price " + i));

    [Fact]
    public void LoadingCountsToHundredThenShowsTheAdAndHome()
    {
        // Shown here gives the lines Game.Begin printed in the constructor, since no Play has
        // cleared them yet.
        List<string> shown = Shown();
        shown.AddRange(Play("wait 2.1"));
        Assert.Equal(new[] { "scene 0", "text Loading Text: 1%" }, shown.Take(2));
        // Take(2) and Skip(100) with exact matches need exactly 103 lines: "scene 0", 1% at index
        // 1, 100% at index 100, then "ad full" and "scene 1".
        Assert.Equal(new[] { "text Loading Text: 100%", "ad full", "scene 1" }, shown.Skip(100));

        Application.internetReachability = NetworkReachability.NotReachable;
        // Restarting with no network must still reach scene 1, now without the "ad full" line.
        Game.Begin();
        shown = Play("wait 2.1");
        Assert.Contains("scene 1", shown);
        Assert.DoesNotContain("ad full", shown);
    }

    [Fact]
    public void HomeSoundQuitNoAndYes()
    {
        // One press of Sound mutes: the icon becomes "sound off" and the next click is logged as
        // muted.
        Play("wait 2.1", "press Sound");
        Assert.Equal("sound off", GameObject.Find("Sound").GetComponent<Image>().sprite.name);
        Assert.Equal(new[] { "sound click (muted)", "log 广告名称：  AD_QuitGame", "ad AD_QuitGame" }, Play("press Quit"));
        Assert.True(Active("Exit"));
        Play("press No");
        Assert.False(Active("Exit"));
        Assert.Equal("sound click", Play("press Sound", "press Quit")[1]);
        Assert.Equal("sound on", GameObject.Find("Sound").GetComponent<Image>().sprite.name);
        // Yes prints only "quit" and sets Engine.quit.
        Assert.Equal(new[] { "quit" }, Play("press Yes"));
        Assert.True(Engine.quit);
    }

    [Fact]
    public void BackKeyShowsTheQuitAdInAnyScene()
    {
        // Escape is checked on the home scene and again after the level scene loads.
        Assert.Contains("ad AD_QuitGame", Play("wait 2.1", "key Escape"));
        Assert.Contains("ad AD_QuitGame", Play("press Play", "wait 0.1", "key Escape"));
    }

    [Fact]
    public void PlayLoadsLevelOneWithTheUnlockedPlants()
    {
        List<string> shown = Level();
        Assert.Contains("scene 2", shown);
        Assert.Contains("text Level: 关卡.1", shown);
        Assert.Contains("text Sun: 100", shown);
        // The sixth price is empty at first; it reads 100 once the level-1 win has unlocked it, as
        // the Carnivourous test shows.
        Assert.Equal(new[] { "50", "100", "150", "100", "50", "" }, Enumerable.Range(0, 6).Select(i => Text("Item Price " + i)));
    }

    [Fact]
    public void ChoosingFillsTheBarIgnoresRepeatsAndASixthAndRemovesFromASlot()
    {
        PlayerPrefs.SetInt("DataUnlockPlant", 5);
        Level();
        // Picks items 2, 0, 2, 1 and 3; the repeated 2 is ignored, so four slots fill and Start
        // stays hidden.
        Play("press Item 2", "press Item 0", "press Item 2", "press Item 1", "press Item 3");
        Assert.False(Active("Start"));
        Play("press Item 4", "press Item 5");
        // Item 5 was refused as a sixth, so the slots hold items 2, 0, 1, 3 and 4 with prices 150,
        // 50, 100, 100 and 50.
        Assert.Equal(new[] { "150", "50", "100", "100", "50" }, SlotPrices());
        // A chosen item dims to 0.5 red; the refused Item 5 stays at 1.
        Assert.Equal(0.5f, GameObject.Find("Item 2").GetComponent<Image>().color.r);
        Assert.Equal(1f, GameObject.Find("Item 5").GetComponent<Image>().color.r);
        Assert.True(Active("Start"));

        // Removing slot 0 shifts the others left, leaves slot 4 empty with the "mask" sprite,
        // brightens Item 2 again and hides Start, as fewer than five are chosen.
        Play("press Slot 0");
        Assert.Equal(new[] { "50", "100", "100", "50", "" }, SlotPrices());
        Assert.Equal("mask", Slot(4, 0).sprite.name);
        Assert.Equal(1f, GameObject.Find("Item 2").GetComponent<Image>().color.r);
        Assert.False(Active("Start"));
    }

    [Fact]
    public void StartHidesTheChoiceShowsTheHudMovesTheCameraAndSendsZombies()
    {
        Started();
        Assert.False(Active("Select"));
        Assert.False(Active("Preview"));
        Assert.True(Active("HUD"));
        // x 4.5 is the middle of the lawn's x range from 0 to 9 that the edge-tap test shows.
        Assert.Equal(4.5f, Camera.main.transform.position.x);
        Play("wait 5");
        Assert.Single(Live("Fly Zombie"));
    }

    [Fact]
    public void PlantingTakesSunStartsTheCooldownAndNeedsAFreeCellAndASelection()
    {
        Started();
        // A tap with nothing selected plants nothing, and Slot 2, at 150, can't be selected on 100
        // sun.
        Play("tap 2.5 2.5", "press Slot 2");
        Assert.Empty(Live("Sun Plant"));
        Assert.False(Active("Select Icon"));

        Play("press Slot 0");
        Assert.Same(GameObject.Find("Slot 0").transform, GameObject.Find("Select Icon").transform.parent);
        // Slot 0 costs 50, so sun goes from 100 to 50, and the tap at (2.7, 1.2) snaps to the
        // centre of its cell, (2.5, 1.5).
        Assert.Contains("text Sun: 50", Play("tap 2.7 1.2"));
        Assert.Equal(new Vector2(2.5f, 1.5f), (Vector2)Live("Sun Plant").Single().transform.position);
        Assert.False(Active("Select Icon"));

        // One second after planting, slot 0 is still cooling, its fill between 0.7 and 0.9, and
        // pressing it selects nothing.
        Play("wait 1", "press Slot 0");
        Assert.InRange(Slot(0, 1).fillAmount, 0.7f, 0.9f);
        Assert.False(Active("Select Icon"));
        // Slot 4 is selectable on 50 sun, but its taps land on the taken cell and at x 9.5, off
        // the lawn, so nothing is planted and sun stays 50.
        Play("press Slot 4", "tap 2.5 1.5", "tap 9.5 1.5");
        Assert.Single(Live("Sun Plant"));
        Assert.Equal("50", Text("Sun"));

        // 5.2 s after planting the cooldown has run out and Slot 0 selects again.
        Play("wait 4.2", "press Slot 0");
        Assert.True(Slot(0, 1).fillAmount <= 0);
        Assert.True(Active("Select Icon"));
    }

    [Fact]
    public void ShovelRemovesAPlantAndFreesItsCell()
    {
        Started();
        // The shovel tap removes the plant, and the same cell then takes a new one from Slot 4.
        Play("press Slot 0", "tap 2.5 2.5", "press Shovel", "tap 2.5 2.5");
        Assert.Empty(Live("Sun Plant"));
        Play("press Slot 4", "tap 2.5 2.5");
        Assert.Single(Live("Sun Plant"));
    }

    [Fact]
    public void PauseStopsTimeAndTheLawnUntilResume()
    {
        Started();
        Play("wait 6");
        Transform zombie = Live("Fly Zombie").Single().transform;
        float x = zombie.position.x;
        // While paused, time scale is 0, the zombie holds its x and the tap plants nothing.
        Play("press Pause", "wait 1", "press Slot 0", "tap 2.5 2.5");
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(x, zombie.position.x);
        Assert.Empty(Live("Sun Plant"));

        // After Resume the zombie moves left again and the same tap plants.
        Play("press Resume", "wait 1", "tap 2.5 2.5");
        Assert.True(zombie.position.x < x);
        Assert.Single(Live("Sun Plant"));
    }

    [Fact]
    public void CarnivourousFlamesTheFlyZombiesTheCartTheOtherAndTheLevelIsWonAndUnlocked()
    {
        Started();
        // The plant sits in lane 1, where both fly zombies come; 45 s runs past the melee zombie's
        // cart at 34 s, the last of the three zombies.
        List<string> shown = Play("press Slot 3", "tap 4.5 1.5", "wait 45");
        Assert.Contains("sound flame", shown);
        // Flame clones were made but all of them are put away again.
        Assert.Contains(Engine.objects, g => g.name == "Flame(Clone)");
        Assert.Empty(Live("Flame"));
        Assert.Equal("sound win", shown.Last());
        Assert.True(Active("Win"));
        Assert.Equal(1f, Progress);

        // Next opens level 2 and the sixth item now costs 100; after a full restart with the same
        // prefs file it still does, so the unlock is kept.
        shown = Play("press Next", "wait 0.1");
        Assert.Contains("text Level: 关卡.2", shown);
        Assert.Equal("100", Text("Item Price 5"));
        Game.Begin();
        Level();
        Assert.Equal("100", Text("Item Price 5"));
    }

    [Fact]
    public void AFlyZombieFliesOverPlantsToTheBrainAndLoses()
    {
        Started();
        // The fly zombie passes over the sun plant in lane 1, so the level is lost with the plant
        // still standing.
        List<string> shown = Play("press Slot 0", "tap 4.5 1.5", "wait 45");
        Assert.Equal("sound lose", shown.Last());
        Assert.True(Active("Lose"));
        Assert.Single(Live("Sun Plant"));

        // Replay reloads scene 2 and Menu from the pause panel loads scene 1; both leave time
        // scale at 1.
        Assert.Contains("scene 2", Play("press Replay", "wait 0.1"));
        Assert.Equal(1, Time.timeScale);
        Choose();
        Assert.Contains("scene 1", Play("press Pause", "press Menu", "wait 0.1"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void BombCartRunsDownItsLaneKillsTheZombieAndGoesAtFinish()
    {
        Started();
        // By 35 s the melee zombie has set off the lane-3 cart; that cart is gone, lane 2's stays,
        // the zombie is dead and one of three zombies gives progress 1/3.
        Assert.Contains("sound bomb cart", Play("wait 35"));
        Assert.False(Active("BombCart 3"));
        Assert.True(Active("BombCart 2"));
        Assert.Empty(Live("Zombie"));
        Assert.Equal(1 / 3f, Progress);

        // Reactivates the used cart at x -0.5 and spawns a melee zombie 0.3 to its right in the
        // same lane; within 0.1 s the cart must fire again.
        GameObject cart = Engine.objects.Single(g => g.name == "BombCart 3");
        cart.transform.position = new Vector3(-0.5f, 3.5f, 0);
        cart.SetActive(true);
        SmartPool.Spawn(Engine.objects.Single(g => g.name == "Zombie"), new Vector3(-0.2f, 3.5f, 0), Quaternion.identity);
        Assert.Contains("sound bomb cart", Play("wait 0.1"));
    }

    [Fact]
    public void AMeleeZombieEatsThePlantInItsLaneOnlyAndTheCellIsFreed()
    {
        Started();
        // Sun plants go in lane 3 at x 6.5 and lane 2 at x 5.5; at 11 s the zombie is on the
        // Ignore Raycast layer, index 2 in the stub's names.
        Play("press Slot 0", "tap 6.5 3.5", "press Slot 4", "tap 5.5 2.5", "wait 11");
        Assert.Equal(LayerMask.NameToLayer("Ignore Raycast"), Live("Zombie").Single().layer);
        // Over the next 13 s there are three bites, the lane-2 plant survives and the lane-3 cell
        // takes a new plant.
        List<string> shown = Play("wait 13");
        Assert.Equal(3, shown.Count(l => l == "sound bite"));
        Assert.Equal(2.5f, Live("Sun Plant").Single().transform.position.y);
        Play("press Slot 0", "tap 6.5 3.5");
        Assert.Equal(2, Live("Sun Plant").Count);
    }

    [Fact]
    public void CapsicumExplodesOnAZombieInItsLaneAndFreesItsCell()
    {
        Started();
        // Two sun plants go in the lane-0 and lane-4 corners; after 15 s sun must reach the 150
        // that Capsicum costs.
        Play("press Slot 0", "tap 0.5 0.5", "press Slot 4", "tap 0.5 4.5", "wait 15");
        // The Capsicum in lane 3 at x 5.5 explodes on the melee zombie within 8 s and is gone with
        // it; its cell then takes a third sun plant.
        Assert.Contains("sound explosion", Play("press Slot 2", "tap 5.5 3.5", "wait 8"));
        Assert.Empty(Live("Capsicum"));
        Assert.Empty(Live("Zombie"));
        Assert.Equal(1 / 3f, Progress);
        Play("press Slot 0", "tap 5.5 3.5");
        Assert.Equal(3, Live("Sun Plant").Count);
    }

    [Fact]
    public void ASunPlantAddsSunAndLightsUpTheSlotsItAffords()
    {
        Started();
        // Planting leaves 50 sun, so slot 1, the 100 thrower, dims to 0.5.
        Play("press Slot 0", "tap 2.5 2.5");
        Assert.Equal(0.5f, Slot(1, 0).color.r);
        List<string> shown = Play("wait 10.1");
        // Within 10.1 s sun rises in steps of 25, to 75 then 100, and slot 1 lights again.
        Assert.Equal(new[] { "text Sun: 75", "text Sun: 100" }, shown.Where(l => l.StartsWith("text Sun")));
        Assert.Equal(1f, Slot(1, 0).color.r);
    }

    [Fact]
    public void AThrowerLobsShotsThatHitTheZombieInItsLane()
    {
        Started();
        // The thrower in lane 3 kills the melee zombie before its cart fires, while both fly
        // zombies remain.
        List<string> shown = Play("press Slot 1", "tap 0.5 3.5", "wait 25");
        Assert.Contains("sound hit", shown);
        Assert.Contains(Engine.objects, g => g.name == "Hit(Clone)");
        Assert.DoesNotContain("sound bomb cart", shown);
        Assert.Empty(Live("Zombie"));
        Assert.Equal(2, Live("Fly Zombie").Count);
    }

    [Fact]
    public void AThrowerIgnoresAZombieInTheNextLane()
    {
        Started();
        // In lane 2 it never throws at the lane-3 zombie, which reaches the cart within 36 s.
        Assert.Contains("sound bomb cart", Play("press Slot 1", "tap 0.5 2.5", "wait 36"));
        Assert.DoesNotContain(Engine.objects, g => g.name == "Projectile(Clone)");
    }

    [Theory]
    [InlineData(SystemLanguage.Vietnamese, "text Question: Bạn có muốn thoát trò chơi ?", "text Win Text: Chiến thắng !")]
    [InlineData(SystemLanguage.ChineseSimplified, "text Question: 你要退出游戏吗 ?", "text Win Text: 你赢了 !")]
    public void TheHomeQuestionAndLevelPanelsFollowTheLanguage(SystemLanguage language, string question, string win)
    {
        Application.systemLanguage = language;
        // Game.Begin again so the new language holds from the home scene on.
        Game.Begin();
        Assert.Contains(question, Play("wait 2.1"));
        Assert.Contains(win, Play("press Play", "wait 0.1"));
    }

    [Fact]
    public void RewardVideoRunsTheNoRewardActionAndEachCallbackClearsBoth()
    {
        string got = "";
        Play("wait 2.1");
        // ShowADVideo takes a reward action, then a no-reward action, and logs "ad AD_Video".
        SDK.GetInstence().ShowADVideo(() => got += "reward ", () => got += "none ");
        Assert.Contains("ad AD_Video", Shown());
        SDK.GetInstence().ADCallBackCS("1");
        SDK.GetInstence().GetReward.AddListener(() => got += "reward ");
        SDK.GetInstence().NoReward.AddListener(() => got += "none ");
        SDK.GetInstence().ADCallBackCS("1");
        SDK.GetInstence().ADCallBackCS("0");
        Assert.Equal("none reward ", got);

        Application.platform = RuntimePlatform.IPhonePlayer;
        SDK.GetInstence().ShowADVideo(() => got += "first ", () => got += "first ");
        SDK.GetInstence().ShowADVideo(() => got += "second ", () => got += "second ");
        SDK.GetInstence().ADCallBackCS("1");
        // On the iPhone, two ShowADVideo calls before one callback add only "second ", so the
        // later call's actions replace the earlier's.
        Assert.Equal("none reward second ", got);
    }

    [Fact]
    public void TapsOnTheLawnsEdgesPlantInTheEdgeCellsOrNowhere()
    {
        Started();
        // Taps at x 9 and y 5 plant nothing, so the lawn takes x from 0 to below 9 and y from 0 to
        // below 5; (0, 0) gives cell (0.5, 0.5) and (8.99, 4.99) gives (8.5, 4.5).
        Play("press Slot 0", "tap 9 0.5", "tap 0.5 5", "tap 0 0", "press Slot 4", "tap 8.99 4.99");
        Assert.Equal(new[] { new Vector2(0.5f, 0.5f), new Vector2(8.5f, 4.5f) }, Live("Sun Plant").Select(g => (Vector2)g.transform.position));
    }

    [Theory]
    [InlineData(44, 0, 14, 45, 45, 14)]
    [InlineData(45, 0, 4, 0, 0, 4)]
    [InlineData(0, 3, 6, 1, 3, 6)]
    public void AWinUnlocksTheNextLevelAndPlantUpToTheLimits(int level, int unlockLevel, int unlockPlant, int nextLevel, int unlockedLevel, int unlockedPlant)
    {
        // Rows: winning level 44 with unlocks 0 and 14 moves to 45 and unlocks level 45, plant
        // staying 14; winning 45 wraps to level 0, leaving 0 and 4; winning 0 with 3 and 6 moves
        // to 1, leaving 3 and 6.
        PlayerPrefs.SetInt("DataUnlockLevel", unlockLevel);
        PlayerPrefs.SetInt("DataUnlockPlant", unlockPlant);
        Play("wait 2.1");
        // Set once loading has reached home and before Play, so the level scene opens on this
        // level.
        GameManager.instance.currentLevel = level;
        Play("press Play", "wait 0.1");
        LevelManager.instance.WinGame();
        Assert.Equal(nextLevel, GameManager.instance.currentLevel);
        Assert.Equal(unlockedLevel, PlayerPrefs.GetInt("DataUnlockLevel"));
        Assert.Equal(unlockedPlant, PlayerPrefs.GetInt("DataUnlockPlant"));
    }

    [Fact]
    public void DamageStopsAtZeroHealthAndRunsTheDeathActionThere()
    {
        int deaths = 0;
        HealthManager health = new GameObject("Target").AddComponent<HealthManager>();
        health.actionDead = () => deaths++;
        health.currentHealth = 3;
        // 3 - 2 leaves 1, above zero, so there is no death; the next 5 stops health at 0, not -4,
        // and runs actionDead once.
        health.TakeDamage(2);
        Assert.Equal(0, deaths);
        health.TakeDamage(5);
        Assert.Equal(0, health.currentHealth);
        Assert.False(health.isAlive);
        Assert.Equal(1, deaths);
    }
}
