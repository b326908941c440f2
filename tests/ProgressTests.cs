/*
 * Loads whole levels and drives the opponent draw, nation and language choice, the store and
 * quality settings through the test host. Each test then checks what these leave in
 * Global.Storage, in achievement progress and in the XML saved under the "Storage" player pref.
 * The constructor makes BuildLevel the scene builder, so loading any scene whose name holds
 * "Level" builds one small pitch where the ball falls straight into Goal2. Tests that need no
 * level build their own objects with Host.Build, then advance frames with Host.Step or Host.Run
 * before asserting.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using InControl;
using SmartLocalization;
using SmartLocalization.Editor;
using Trollpants.CloudOnce.Achievements;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.UI;
using Xunit;

public class ProgressTests : GameTest
{
    public ProgressTests()
    {
        Host.BuildScene = BuildLevel;
        // TestLevel5 also contains "Level", so it gets the same pitch. The second test uses it to
        // check that a test level returns to SceneSelector instead of the Map.
        Host.Scenes = new List<string> { "Map", "SceneSelector", "Virtual Play", "Level3", "Level9", "Level16", "TestLevel5" };
    }

    /// <summary>A level as a scene holds it: the ball drops into Goal2 at once; other scenes are empty.</summary>
    static void BuildLevel(string scene)
    {
        // Contains is case-sensitive and matches anywhere in the name, so "Level3" and
        // "TestLevel5" both build a pitch, while "Map", "SceneSelector" and "Virtual Play" do not.
        if (!scene.Contains("Level"))
        {
            return;
        }
        // Storage is built only when no object of that name exists, so a test that loads several
        // levels in a row keeps a single Storage object.
        if (GameObject.Find("Storage") == null)
        {
            DuelScene.BuildStorage();
        }
        // These bounds markers span x from -16 to 16 and y from -1 to 10.
        DuelScene.Make("LevelStart", null, -16f);
        DuelScene.Make("LevelEnd", null, 16f);
        DuelScene.Make("LevelTop", null, 0f, 10f);
        DuelScene.Make("LevelBottom", null, 0f, -1f);
        // The ground is 40 wide and 1 high, centred at y -0.5, so its top is at y 0. It sits on
        // layer 9.
        Solid(DuelScene.Make("Ground", null, 0f, -0.5f, "Untagged", 9), 40f, 1f, false);
        // Goal2 is a 2 by 3 trigger centred at (14, 1.5), covering x 13 to 15 and y 0 to 3. The
        // ball made at (14, 5) falls straight into it, and the first test's one-second run relies
        // on that.
        Solid(DuelScene.Make("Goal2", null, 14f, 1.5f, "Goal"), 2f, 3f, true);
        DuelScene.Sounds(DuelScene.Make("Music"), "Music", "Scored");
        GameObject referee = DuelScene.Make("Referee", null, 0f, 0.6f);
        DuelScene.Sounds(referee, "Referee");
        DuelScene.Animator(referee, "walk", "idle");
        referee.AddComponent<Referee>();
        // The ball's body is not made kinematic, so gravity pulls it down into the goal.
        GameObject ball = DuelScene.Make("Ball", null, 14f, 5f, "Ball");
        ball.AddComponent<Rigidbody2D>();
        ball.AddComponent<CircleCollider2D>().radius = 0.25f;
        DuelScene.Sounds(ball, "Bounce", "Pinch", "FenceHit");
        ball.AddComponent<SoccerBall>();
        // One human player stands at x -4. The two AI players at 2 and 6 are tagged Opponent, and
        // the first test counts them.
        DuelScene.Player<HumanPlayer>("Player1", "Player", 1, -4f);
        DuelScene.Player<AIPlayer>("Player2", "Opponent", 2, 2f);
        DuelScene.Player<AIPlayer>("Player3", "Opponent", 3, 6f);
        foreach (string button in new[] { "Header", "Airkick", "Tackle", "Evade", "TakeBall", "Spin", "Jump", "LTrigger", "RTrigger" })
        {
            DuelScene.Make("TouchButton " + button).AddComponent<TouchButtonControl>();
        }
        GameObject camera = DuelScene.Make("Main Camera", null, 0f, 3f, "MainCamera");
        camera.transform.localPosition = new Vector3(0f, 3f, -10f);
        camera.AddComponent<Camera>();
        camera.AddComponent<LevelLogic>().GoalText = DuelScene.UIText("GoalText", DuelScene.Make("Canvas"), false);
        camera.AddComponent<CameraTracker>();
    }

    /// <summary>
    /// Adds a box of the given size and a kinematic body, so the object can collide or trigger
    /// without falling. It is used for the ground and the goal.
    /// </summary>
    static void Solid(GameObject go, float width, float height, bool trigger)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        go.AddComponent<Rigidbody2D>().isKinematic = true;
    }

    /// <summary>
    /// Reads the active scene's name, which tests use to see where the game moved after a goal or a
    /// reset.
    /// </summary>
    static string Scene
    {
        get { return SceneManager.GetActiveScene().name; }
    }

    [Fact]
    public void ALevelStartsAgainstANewNationAndAGoalStopsPlayStoresProgressAndLoadsTheMap()
    {
        Goal.Increment(0);
        Global.CurrentLevel = 3;
        // All three counters start at 1, so the sum of 0 checked after the load shows that loading
        // a level clears them.
        Global.NumberOfRefills = Global.NumberOfRestarts = Global.NumberOfDeaths = 1;
        Load("Level3");
        // After the load an opponent has been drawn: it is not -1, it differs from the player's
        // nation, and it is marked in OpponentsHad.
        int opponent = Global.CurrentOpponent;
        Assert.NotEqual(-1, opponent);
        Assert.NotEqual(Global.Storage.PlayNation, opponent);
        Assert.True(Global.OpponentsHad[opponent]);
        GameObject[] opponents = GameObject.FindGameObjectsWithTag("Opponent");
        Assert.Equal(2, opponents.Length);
        foreach (GameObject ai in opponents)
        {
            // Every AI opponent wears the drawn nation's code and accepts input as play begins.
            Assert.Equal(Global.NationCodes[opponent], ai.GetComponent<AIPlayer>().Nation);
            Assert.True(ai.GetComponent<AIPlayer>().AcceptInput);
        }
        Assert.Equal(10f, Find<Referee>().endX);
        Assert.Equal(0, Global.NumberOfRefills + Global.NumberOfRestarts + Global.NumberOfDeaths);

        // One second lets the ball fall from y 5 into Goal2. The goal then stops input for every
        // SoccerPlayer, sets AchGoal and puts Goal progress at 100.
        Host.Run(1f);
        Assert.True(Find<SoccerBall>().InGoal);
        Assert.All(UnityEngine.Object.FindObjectsOfType<SoccerPlayer>(), p => Assert.False(p.AcceptInput));
        Assert.True(Global.Storage.AchGoal);
        Assert.Equal(100, Goal.Progress);
        // Right after the goal the level is still loaded. Within three more seconds the game has
        // moved to Map and saved level 3 as both the last and the highest level played.
        Assert.Equal("Level3", Scene);
        Host.Run(3f);
        Assert.Equal("Map", Scene);
        Assert.Equal(3, Global.Storage.LastLevelPlayed);
        Assert.Equal(3, Global.Storage.HighestLevelPlayed);
        Assert.Equal(3 / 0.07, Area1.Progress);
        // The saved pref holds Storage as XML, so the check looks for the element text.
        Assert.Contains("<HighestLevelPlayed>3</HighestLevelPlayed>", PlayerPrefs.GetString("Storage"));
    }

    [Fact]
    public void GoalAndAreaAchievementsComeOnceAndTestLevelsReturnToTheSceneSelector()
    {
        Goal.Increment(0);
        Area2.Increment(0);
        Area3.Increment(0);
        Global.CurrentLevel = 16;
        Load("Level16");
        // Set after loading, before play: with AchGoal already true, this goal must leave Goal
        // progress at 0, and HighestLevelPlayed 8 must rise to 16.
        Global.Storage.AchGoal = true;
        Global.Storage.HighestLevelPlayed = 8;
        Host.Run(4f);
        Assert.Equal("Map", Scene);
        Assert.Equal(0, Goal.Progress);
        Assert.Equal(2 / 0.08, Area3.Progress);
        Assert.Equal(16, Global.Storage.HighestLevelPlayed);

        // Replaying a lower level updates LastLevelPlayed to 9 but keeps the highest at 16. Area2
        // progress stays at 0.
        Global.CurrentLevel = 9;
        Load("Level9");
        Host.Run(4f);
        Assert.Equal("Map", Scene);
        Assert.Equal(9, Global.Storage.LastLevelPlayed);
        Assert.Equal(16, Global.Storage.HighestLevelPlayed);
        Assert.Equal(0, Area2.Progress);

        // A test level ends in SceneSelector, and LastLevelPlayed stays at 9.
        Global.CurrentLevel = 5;
        Load("TestLevel5");
        Host.Run(4f);
        Assert.Equal("SceneSelector", Scene);
        Assert.Equal(9, Global.Storage.LastLevelPlayed);
    }

    [Fact]
    public void NewOpponentsNeverRepeatNorMatchThePlayerUntilAllHavePlayedThenStartAfresh()
    {
        // Only Storage is needed here; no level is loaded.
        Host.Build(DuelScene.BuildStorage);
        // A fixed seed makes the sequence of random draws the same on every run.
        UnityEngine.Random.InitState(7);
        Global.ClearOpponents();
        HashSet<int> had = new HashSet<int>();
        // Makes NationCodes.Length - 1 draws, one for every nation but the player's. HashSet.Add
        // returns false on a repeat, so each draw must be new.
        for (int i = 1; i < Global.NationCodes.Length; i++)
        {
            Global.SetNewOpponent();
            Assert.NotEqual(Global.Storage.PlayNation, Global.CurrentOpponent);
            Assert.True(had.Add(Global.CurrentOpponent));
        }
        // After every other nation has been drawn, OpponentsLeft reports 1.
        Assert.Equal(1, Global.OpponentsLeft);
        // The first pass draws with every other nation already used, so it checks the start-afresh
        // case. ClearOpponents at the end of each pass then empties the pool, and across 200
        // seeded rounds each draw must differ from the previous opponent and from the player.
        for (int i = 0; i < 200; i++)
        {
            int previous = Global.CurrentOpponent;
            Global.SetNewOpponent();
            Assert.NotEqual(previous, Global.CurrentOpponent);
            Assert.NotEqual(Global.Storage.PlayNation, Global.CurrentOpponent);
            Global.ClearOpponents();
        }
    }

    [Fact]
    public void NextNationDressesThePlayerAndWrapsAndResetAllWritesTheDefaultsAndRestarts()
    {
        Load("Level3");
        HumanPlayer player = Find<HumanPlayer>();
        // The player starts as FRA, the default nation.
        Assert.Equal("FRA", player.Nation);
        // NextNation re-dresses the player at once, with no frame step in between.
        Global.NextNation();
        Assert.Equal("GRC", player.Nation);
        // From the last index, NextNation wraps around to ALB.
        Global.Storage.PlayNation = Global.NationCodes.Length - 1;
        Global.NextNation();
        Assert.Equal("ALB", player.Nation);

        // Non-default values are committed first, so ResetAll's effect shows both in Storage and
        // in the saved pref.
        Global.Storage.Difficulty = 2;
        Global.Storage.HighestLevelPlayed = 9;
        Global.CommitStorage();
        Global.ResetAll();
        Assert.Equal(1, Global.Storage.Difficulty);
        Assert.Equal("FRA", Global.NationCodes[Global.Storage.PlayNation]);
        Assert.Contains("<HighestLevelPlayed>0</HighestLevelPlayed>", PlayerPrefs.GetString("Storage"));
        // One frame after ResetAll, the active scene is Virtual Play.
        Host.Step(Program.FrameTime);
        Assert.Equal("Virtual Play", Scene);
    }

    [Fact]
    public void TheDeviceLanguageIsTheDefaultAndNextLanguageRelabelsEveryLocalizedTextAndIsStored()
    {
        // CurrentUICulture is process-wide, so the original is saved here and put back right after
        // the first frame.
        CultureInfo culture = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");
        Text goal = null, over = null;
        Host.Build(() =>
        {
            DuelScene.BuildStorage();
            GameObject canvas = DuelScene.Make("Canvas");
            goal = DuelScene.UIText("Goal", canvas);
            goal.gameObject.AddComponent<LocalizedText>().localizedKey = "Goal";
            over = DuelScene.UIText("GameOver", canvas);
            over.gameObject.AddComponent<LocalizedText>().localizedKey = "GameOver";
        });
        // The first frame reads fr-FR as the device language "fr" and fills both LocalizedText
        // labels in French.
        Host.Step(Program.FrameTime);
        CultureInfo.CurrentUICulture = culture;
        Assert.Equal("fr", Global.Storage.Language);
        Assert.Equal("But !", goal.text);
        Assert.Equal("Fin du match", over.text);
        Assert.False(Global.Mirrored);

        // NextLanguage goes from fr to en, relabels both texts at once and writes en to the saved
        // pref.
        Global.NextLanguage();
        Assert.Equal("Goal!", goal.text);
        Assert.Equal("Game Over", over.text);
        Assert.Contains("<Language>en</Language>", PlayerPrefs.GetString("Storage"));
        // L and Localize return the same lookup. A key with no entry comes back unchanged.
        Assert.Equal("Goal!", "Goal".L());
        Assert.Equal("Game Over", "GameOver".Localize());
        Assert.Equal("NoSuchKey", "NoSuchKey".L());
        // OptionsDone records the current language as LastCommittedLanguage.
        Global.OptionsDone();
        Assert.Equal("en", Global.LastCommittedLanguage);
        // Here the language after en is fr again, so the goal label returns to the French text.
        Global.NextLanguage();
        Assert.Equal("But !", goal.text);
    }

    [Fact]
    public void TheStoreSetsTheMenusPriceOnTheNextFrameAPurchaseEndsInTheFailureDialogRestoreIsUnsupportedAndOnlyAPaidGameHidesTheButton()
    {
        MenuLogic menu = null;
        Host.Build(() =>
        {
            DuelScene.BuildStorage();
            menu = DuelScene.Make("Menu").AddComponent<MenuLogic>();
            menu.PriceText = DuelScene.UIText("Price", DuelScene.Make("Canvas"));
            menu.PriceText.text = "Price";
            menu.PurchaseButton = DuelScene.Make("PurchaseButton");
        });
        // At build the market is not yet connected, and the price label keeps its placeholder.
        Assert.False(Global.MarketConnected);
        Assert.Equal("Price", menu.PriceText.text);
        // After one frame the market is connected, and the label shows the localized price of
        // "level_pack_ad_free" with the purchase button visible.
        Host.Step(Program.FrameTime);
        Assert.True(Global.MarketConnected);
        Assert.Equal(IAPManager.controller.products.WithID("level_pack_ad_free").metadata.localizedPriceString, menu.PriceText.text);
        Assert.True(menu.PurchaseButton.activeSelf);
        // English is set so the failure dialog's title and message can be compared as text.
        LanguageManager.Instance.ChangeLanguage("en");
        // The purchase fails with PurchasingUnavailable, and one frame later the dialog panel, its
        // texts and its OK button are shown.
        Global.StartPurchase();
        Host.Step(Program.FrameTime);
        UIDialog dialog = Find<UIDialog>();
        Assert.True(dialog.DialogPanel.gameObject.activeSelf);
        Assert.Equal("Purchase failed", dialog.Title.text);
        Assert.Equal("The purchase could not be completed: PurchasingUnavailable", dialog.Text.text);
        Assert.True(dialog.OkButton.gameObject.activeSelf);

        // RestorePurchase reports through Console. Its output is captured in a StringWriter, and
        // Console.Out is restored before asserting.
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        Global.RestorePurchase();
        Console.SetOut(console);
        Assert.Contains("Not supported on this platform", log.ToString());
        // Payed 0 means unpaid. After setting it to 1, UpdatePrice hides the purchase button.
        Assert.Equal(0, Global.Storage.Payed);
        Global.Storage.Payed = 1;
        menu.UpdatePrice();
        Assert.False(menu.PurchaseButton.activeSelf);
    }

    [Fact]
    public void StartupShowsTheAchievementBannerAndALevelLowersQualityOnSlowFramesAndKeepsIt()
    {
        // The build is kept in a lambda so the same scene can be built again after Host.Reset.
        Action build = () => Host.Build(() =>
        {
            DuelScene.BuildStorage();
            DuelScene.Make("Startup").AddComponent<Startup>();
            DuelScene.Sounds(DuelScene.Make("Music"), "Music", "Scored");
            DuelScene.Make("Main Camera", null, 0f, 0f, "MainCamera").AddComponent<LevelLogic>();
        });
        QualitySettings.SetQualityLevel(3, true);
        build();
        // Startup turns on Game Center's default achievement completion banner.
        Assert.True(GameCenterPlatform.DefaultAchievementCompletionBanner);
        // At the default frame step, 2.1 seconds leave quality at 3.
        Host.Run(2.1f);
        Assert.Equal(3, QualitySettings.GetQualityLevel());
        // Frames of 0.1 s, that is 10 per second, for 3 s drop quality one step to 2, and the new
        // level is saved.
        Host.Run(3f, 0.1f);
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.Contains("<QualityLevel>2</QualityLevel>", PlayerPrefs.GetString("Storage"));
        // Another 8 s of slow frames bring quality down to 0.
        Host.Run(8f, 0.1f);
        Assert.Equal(0, QualitySettings.GetQualityLevel());

        // The quality reached earlier is kept: after a reset, quality is set to 5, yet one frame
        // after the rebuild it is back at 0.
        Host.Reset();
        QualitySettings.SetQualityLevel(5, true);
        build();
        Host.Step(Program.FrameTime);
        Assert.Equal(0, QualitySettings.GetQualityLevel());
    }
}
