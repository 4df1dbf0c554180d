/*
 * Tests that drive the whole game as a player would: Host starts the first scene, and text
 * commands press buttons by name, let time pass ("wait"), press keys, or make the plane touch or
 * crash into objects. Each test then checks the loaded scene index, which objects are shown, the
 * saved Preferences, the time scale and the lines the game printed. The constructor clears the
 * static engine, session and sign-in state before starting, so no test sees another's leftovers.
 * The stub store never pays, so purchases are injected with NPBinding.Billing.ReportPurchase and
 * ReportRestore.
 */
using System.IO;
using System.Linq;
using GooglePlayGames;
using Stubs;
using UnityEngine;
using VoxelBusters.NativePlugins;
using Xunit;
using Console = System.Console;
using Object = UnityEngine.Object;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game anew through the host's scenes and commands, as a player would.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Console output is sent here, so tests can search it for ad, sound, billing and leaderboard
    /// lines; some tests clear it to check only later output.
    /// </summary>
    readonly StringWriter log = new StringWriter();

    /// <summary>
    /// Returns the requested products straight back with a null error, at once and without reaching
    /// any store.
    /// </summary>
    public GameTests()
    {
        Engine.Reset();
        GameManager.Instance.SessionStatus = 0;
        PlayGamesPlatform.Instance.localUser.authenticated = false;
        Console.SetOut(log);
        Host.Start();
    }

    static void Do(params string[] commands)
    {
        foreach (string command in commands)
            Host.Command(command);
    }

    /// <summary>
    /// A missing object gives null, and UnityEngine.Object's bool conversion turns that into false.
    /// </summary>
    static bool Shown(string name) => GameObject.Find(name);

    static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

    /// <summary>
    /// Goes from the main menu to level select, into the level, past the vehicle picker (scene 3
    /// loads after one second) and past the instruction. Before the instruction is hidden, time
    /// stays frozen.
    /// </summary>
    static LevelManager Play(int level)
    {
        Do("MainMenu.PlayBtn", "LevelSelect.PlayLevel " + level, "wait 1", "BusSelection.SelectVehicle", "LevelManager.HideInstruction");
        return Find<LevelManager>();
    }

    /// <summary>
    /// Verification defaults to SUCCESS; passing FAILED builds a transaction that is paid but not
    /// verified.
    /// </summary>
    static BillingTransaction Paid(string id, eBillingTransactionVerificationState verification = eBillingTransactionVerificationState.SUCCESS) =>
        new BillingTransaction { ProductIdentifier = id, TransactionState = eBillingTransactionState.PURCHASED, VerificationState = verification };

    [Fact]
    public void MainMenuResetsTimeAndShowsAdsUnlessRemoved()
    {
        // Ad calls are already printed while the first menu opens.
        Assert.Contains("ShowBanner 0", log.ToString());
        Assert.Contains("ShowInterstitial 0", log.ToString());
        Assert.False(ConsoliAds.Instance.hideAds);
        Preferences.Instance.RemoveAds = 1;
        // The log is cleared so that only output from the return to the menu is checked.
        log.GetStringBuilder().Clear();
        Do("MainMenu.PlayBtn");
        // Time and audio are stopped here so the test can show that going back to the menu starts
        // them again.
        Time.timeScale = 0;
        AudioListener.pause = true;
        Do("LevelSelect.BackBtn");
        Assert.Equal(1, Time.timeScale);
        Assert.False(AudioListener.pause);
        Assert.True(ConsoliAds.Instance.hideAds);
        Assert.DoesNotContain("Show", log.ToString());
    }

    [Fact]
    public void ButtonsAndEscapeMoveBetweenScenes()
    {
        Do("key Escape");
        Assert.True(Shown("ExitDialog"));
        Do("MainMenu.PlayBtn", "LevelSelect.BackBtn");
        // Scenes in these tests: 1 main menu, 2 level select, 3 vehicle picker, 4 gameplay. Back
        // and Escape from level select both lead to scene 1.
        Assert.Equal(1, Application.loadedLevel);
        Do("MainMenu.PlayBtn", "key Escape");
        Assert.Equal(1, Application.loadedLevel);
        // After 0.9 seconds the loading screen is still showing in scene 2; at the full second
        // scene 3 loads and the chosen level is stored.
        Do("MainMenu.PlayBtn", "LevelSelect.PlayLevel 2", "wait 0.9");
        Assert.True(Shown("LoadingScreen"));
        Assert.Equal(2, Application.loadedLevel);
        Do("wait 0.1");
        Assert.Equal(3, Application.loadedLevel);
        Assert.Equal(2, GameManager.Instance.CurrentLevel);
        Do("BusSelection.BackButton");
        Assert.Equal(2, Application.loadedLevel);
        bool quit = false;
        System.Action onQuit = () => quit = true;
        // Application.quitting is static, so the handler is removed again before the next test.
        Application.quitting += onQuit;
        Do("LevelSelect.GameQuit");
        Application.quitting -= onQuit;
        Assert.True(quit);
    }

    [Fact]
    public void LevelButtonsFromTheUnlockedLevelOnAreLocked()
    {
        // Level holds the highest unlocked level: with 2, the buttons for levels 1 and 2 work and
        // the button for level 3 does not.
        Preferences.Instance.Level = 2;
        Do("MainMenu.PlayBtn");
        Assert.Equal(new[] { true, true, false }, Find<LevelSelect>().LevelButtons.Select(b => b.interactable));
    }

    [Fact]
    public void VehiclePickerWrapsSellsAndStartsOnlyOwnedVehicles()
    {
        // LeftFun from the first vehicle wraps round to vehicle 3, which is priced 800 and locked.
        Do("MainMenu.PlayBtn", "LevelSelect.PlayLevel 1", "wait 1", "BusSelection.LeftFun");
        BusSelection picker = Find<BusSelection>();
        Assert.Equal(3, BusSelection.vehicleNumber);
        Assert.Equal("800", picker.price.text);
        Assert.True(Shown("LockImage") && Shown("Specs3") && !Shown("Specs1") && !Shown("PlayButton"));
        Do("BusSelection.SelectVehicle");
        // A locked vehicle cannot be started, so the game stays in scene 3.
        Assert.Equal(3, Application.loadedLevel);
        // Two RightFun presses from vehicle 3 wrap to vehicle 1 and then to vehicle 2. Vehicle 2
        // costs 400: 399 coins is too few, and 500 coins leaves 100.
        Do("BusSelection.RightFun", "BusSelection.RightFun");
        Preferences.Instance.Coins = 399;
        Do("BusSelection.BuyButton");
        Assert.True(Shown("NotEnoughCoinsDialog"));
        Preferences.Instance.Coins = 500;
        Do("BusSelection.BuyButton", "wait 3");
        Assert.Equal(100, Preferences.Instance.Coins);
        Assert.Equal("Owned", picker.price.text);
        Assert.Equal("100", picker.totalEarning.text);
        Assert.Equal(10, Camera.main.transform.position.x, 0.1);
        Assert.Equal(-15, Camera.main.transform.position.z, 0.1);
        Do("BusSelection.SelectVehicle");
        Assert.Equal(4, Application.loadedLevel);
        Assert.True(Shown("Plane2") && !Shown("Plane1"));
        // On a new visit the picker starts again at the first vehicle, so Plane1 is used.
        Do("LevelManager.MainMenu", "MainMenu.PlayBtn", "LevelSelect.PlayLevel 1", "wait 1", "BusSelection.SelectVehicle");
        Assert.True(Shown("Plane1") && !Shown("Plane2"));
    }

    [Fact]
    public void GameplayStartsTheChosenLevelFrozenBehindItsInstruction()
    {
        Do("MainMenu.PlayBtn", "LevelSelect.PlayLevel 2", "wait 1", "BusSelection.SelectVehicle");
        LevelManager manager = Find<LevelManager>();
        Assert.True(Shown("Level2") && !Shown("Level1") && !Shown("Timer") && Shown("Plane1"));
        // Level 2 is Levels[1], because the list is zero-based.
        Assert.Equal(manager.Levels[1].SpawnPoint.position, manager.PlayerMain.transform.position);
        Assert.Same(manager.playerPlanes[0].transform, manager.cameraController.target);
        Assert.Equal("Reach the finish", manager.Game_Elements.InstructionText.text);
        Assert.Equal(0, Time.timeScale);
        Do("LevelManager.HideInstruction");
        Assert.Equal(1, Time.timeScale);
        // Once SessionStatus is cleared, RetryLevel brings up Level1 with its timer shown.
        GameManager.Instance.SessionStatus = 0;
        Do("LevelManager.RetryLevel");
        Assert.True(Shown("Level1") && Shown("Timer"));
    }

    [Fact]
    public void TimerCountsDownTurnsRedAndFailsAtZero()
    {
        // Level 1 starts at 29 seconds: 29 - 13 = 16. One more second leaves 15 and the text turns
        // red. Fifteen more seconds reach 00:00 and the level is lost. The failed panel appears 2
        // seconds later.
        UnityEngine.UI.Text timer = Play(1).Game_Elements.Timer_txt;
        Do("wait 13");
        Assert.Equal("00:16", timer.text);
        Assert.NotEqual(Color.red, timer.color);
        Do("wait 1");
        Assert.Equal(Color.red, timer.color);
        Do("wait 15");
        Assert.Equal("00:00", timer.text);
        Assert.Equal("Loose", GameManager.Instance.GameStatus);
        Do("wait 2");
        Assert.True(Shown("LevelFailed"));
    }

    [Fact]
    public void ClearingALevelPaysCoinsAndUnlocksOnlyTheNextOne()
    {
        LevelManager manager = Play(1);
        // The crash and second finish after the first finish still leave a completed level. The
        // test expects coins between 200 and 499, and level 2 unlocked.
        Do("touch Finish", "crash Obstacle", "touch Finish", "wait 2");
        int coins = Preferences.Instance.Coins;
        Assert.InRange(coins, 200, 499);
        Assert.Equal($"YOU HAVE EARNED {coins} COINS", manager.coins.text);
        Assert.True(Shown("EarnedCoins") && Shown("LevelComplete") && !Shown("FinalComplete"));
        Assert.Equal(2, Preferences.Instance.Level);
        // Replaying level 1 leaves the unlock at 2; only finishing the highest level raises it.
        // Clearing level 3 shows FinalComplete, and Level stays at 3.
        Do("LevelManager.RetryLevel", "LevelManager.HideInstruction", "touch Finish", "wait 2");
        Assert.Equal(2, Preferences.Instance.Level);
        Do("LevelManager.NextLevel", "LevelManager.HideInstruction", "touch Finish", "wait 2");
        Assert.Equal(3, Preferences.Instance.Level);
        Do("LevelManager.NextLevel", "LevelManager.HideInstruction", "touch Finish", "wait 2");
        Assert.True(Shown("Level3") && Shown("FinalComplete") && !Shown("LevelComplete"));
        Assert.Equal(3, Preferences.Instance.Level);
    }

    [Fact]
    public void CrashingFailsOnceWithBlastAndFire()
    {
        LevelManager manager = Play(3);
        // Level 3 starts with 1:29 on its timer.
        Assert.Equal("01:29", manager.Game_Elements.Timer_txt.text);
        // The crash followed by touching the obstacle fails the level only once: a single
        // LevelFailedClip line, with the blast placed at the player.
        Do("crash Obstacle", "touch Obstacle", "wait 2");
        Assert.Equal(manager.PlayerMain.transform.position, GameObject.Find("Blast(Clone)").transform.position);
        Assert.True(Shown("Fire(Clone)") && Shown("LevelFailed"));
        Assert.Contains("BlastSFX plays", log.ToString());
        Assert.Single(log.ToString().Split('\n'), line => line.Contains("LevelFailedClip"));
        // After a retry, touching the obstacle without a crash command also fails the level.
        Do("LevelManager.RetryLevel", "LevelManager.HideInstruction", "touch Obstacle", "wait 2");
        Assert.True(Shown("LevelFailed"));
    }

    [Fact]
    public void FlystartShowsTheFlyObjectAndLetsThePlaneFly()
    {
        Play(2);
        GameOverTrap trap = GameObject.Find("Flystart").GetComponent<GameOverTrap>();
        Do("touch Flystart");
        // The trap's fly1 and fly2 are enabled, and flying is allowed; the Fly object hides again
        // after 2 seconds.
        Assert.True(Shown("Fly") && trap.fly1.enabled && trap.fly2.enabled && PlaneController.instance.allowFlying);
        Do("wait 2");
        Assert.False(Shown("Fly"));
    }

    [Fact]
    public void GameplayPausesResumesAndLeaves()
    {
        Play(2);
        Do("LevelManager.PauseGame");
        Assert.True(Time.timeScale == 0 && AudioListener.pause);
        // Escape during play, once resumed, opens the exit dialog rather than pausing.
        Do("LevelManager.ResumeGame", "key Escape");
        Assert.True(Time.timeScale == 1 && !AudioListener.pause && Shown("GameExitDialog"));
        Do("LevelManager.MainMenu");
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void OnlyVerifiedPaidPurchasesGrantCoinsOrAdRemoval()
    {
        // These button presses reach the stub store, which reports a failed purchase and an empty
        // restore. The game logs zero restored transactions and grants nothing. A paid but
        // unverified purchase then grants nothing either.
        Do("MainMenu.PlayBtn", "LevelSelect.BackBtn", "PurchaseController.BuyProduct 1", "MainMenu.RemoveAdsUp", "MainMenu.RestorePurchases");
        NPBinding.Billing.ReportPurchase(Paid("coins_5000", eBillingTransactionVerificationState.FAILED));
        Assert.Equal(0, Preferences.Instance.Coins);
        Assert.Equal(0, Preferences.Instance.RemoveAds);
        Assert.Contains("Count of transaction information received = 0.", log.ToString());
        // A verified coins_10000 purchase adds exactly 10000 coins.
        NPBinding.Billing.ReportPurchase(Paid("coins_10000"));
        Assert.Equal(10000, Preferences.Instance.Coins);
        NPBinding.Billing.ReportPurchase(Paid("remove_ads"));
        Assert.Equal(1, Preferences.Instance.RemoveAds);
        Preferences.Instance.RemoveAds = 0;
        // A restore gives ad removal back and hides ads, but it grants no coins for the coin
        // product: coins stay at 10000.
        NPBinding.Billing.ReportRestore(Paid("coins_20000"), Paid("remove_ads"));
        Assert.Equal(1, Preferences.Instance.RemoveAds);
        Assert.Equal(10000, Preferences.Instance.Coins);
        Assert.True(ConsoliAds.Instance.hideAds);
    }

    [Fact]
    public void ScoreIsPostedOnlyWhenSignedIn()
    {
        // The leaderboard can be opened without signing in.
        Do("MainMenu.OnShowLeaderBoard");
        Assert.Contains("leaderboard leaderboard_score", log.ToString());
        Play(1);
        Do("touch Finish", "wait 2");
        Assert.False(Shown("ScoreUploadDialog"));
        // Once signed in, finishing the level shows the score upload dialog.
        PlayGamesPlatform.Instance.localUser.authenticated = true;
        Do("LevelManager.RetryLevel", "LevelManager.HideInstruction", "touch Finish", "wait 2");
        Assert.True(Shown("ScoreUploadDialog"));
    }
}
