/*
 * Plays a game scene built by GameScene.Build through the Engine test host frame by frame and
 * checks scores, popups, sounds, ads, achievements, pools and difficulty. It checks them through
 * the scene objects and the console lines the game and its native bridge print. Each test gets a
 * fresh instance, and with it a fresh scene and output buffer, but Time, PlayerPrefs, the console
 * and NaitiveManager.IsSigned are static. For that reason the assembly turns off parallel tests.
 * Helpers wait on conditions rather than fixed times, so most tests first wait for the counter to
 * read GO or a score before acting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lean;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the scene that the host builds, frame by frame, and reads what the game prints.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Collects everything written to Console after the constructor redirects it, so Printed counts
    /// every line printed since then, across every scene the test builds.
    /// </summary>
    readonly StringWriter output = new StringWriter();
    /// <summary>
    /// The field initializer runs before the constructor body, so anything printed while the first
    /// scene is built goes to the previous writer and is not counted.
    /// </summary>
    GM gm = GameScene.Build();

    public GameTests()
    {
        Console.SetOut(output);
        // IsSigned is static and would otherwise carry a signed-in state over from an earlier
        // test.
        NaitiveManager.IsSigned = false;
    }

    /// <summary>
    /// Runs frames until the condition holds.
    /// </summary>
    static void Until(Func<bool> condition)
    {
        // Steps one 1/60 s frame at a time and fails after 60 * 30 = 1800 frames, which is 30 s of
        // game time, if the condition never becomes true.
        for (int frame = 0; !condition(); frame++)
        {
            Assert.True(frame < 60 * 30, "timed out");
            Engine.Run(1 / 60f);
        }
    }

    static GameObject Find(string name) => Engine.Find(name);

    static string Text(string name) => Find(name).GetComponent<Text>().text;

    /// <summary>
    /// Scans WallLeft1 to WallLeft10 in order and returns the first one active in the hierarchy, or
    /// null when none is.
    /// </summary>
    static GameObject ActiveWall() => Enumerable.Range(1, 10).Select(i => Find("WallLeft" + i)).FirstOrDefault(w => w.activeInHierarchy);

    /// <summary>
    /// Counts output lines that contain the text as a substring, so a short key such as
    /// "setAchievement" matches every achievement line.
    /// </summary>
    int Printed(string text) => output.ToString().Split('\n').Count(l => l.Contains(text));

    void DieAndWaitForPopup()
    {
        // Waiting for GO first makes the death happen during play and not during the intro.
        Until(() => gm.Counter.text == "GO");
        gm.Die();
        // A time scale of 0 marks the point where the retry popup has finished showing.
        Until(() => Time.timeScale == 0);
    }

    void Replay()
    {
        DieAndWaitForPopup();
        Find("RetryPopup").SendMessage("RetryClick");
    }

    [Fact]
    public void StartLoadsThePrefabsPlaysTheIntroAndClosesTheFirstWalls()
    {
        // The loading bar fills before the counter reaches READY, and at READY the intro object
        // and loading background are hidden while the player is shown.
        Until(() => gm.LoadingImage.fillAmount == 1);
        Until(() => gm.Counter.text == "READY");
        Assert.False(gm.StartUfo.activeSelf);
        Assert.False(gm.LoadingBg.gameObject.activeSelf);
        Assert.True(gm.Player.activeSelf);
        Until(() => gm.Counter.text == "GO");
        Until(() => ActiveWall() != null);
        Engine.Run(0.5f);
        // Half a second after the first wall appears, it has moved in to between -6 and -1 on x.
        Assert.InRange(ActiveWall().transform.localPosition.x, -6f, -1f);
    }

    [Fact]
    public void AWallSurvivedScoresAPointAndStartsTheNext()
    {
        Until(() => gm.Counter.text == "1");
        var wall = ActiveWall();
        // After the first point the success sound's pitch is 1.2, and exactly one matching line
        // has been printed.
        Assert.Equal(1.2f, gm.SuccessAudio.pitch, 3);
        Assert.Equal(1, Printed("sound success pitch 1.2"));
        Engine.Run(0.25f);
        // The wall that scored is switched off within a quarter second, and then another wall
        // becomes active.
        Assert.False(wall.activeSelf);
        Until(() => ActiveWall() != null);

        // Without the native manager the walls go on all the same.
        gm = GameScene.Build();
        GameObject.Find("_NativeManager").SetActive(false);
        Until(() => gm.Counter.text == "2");
    }

    [Fact]
    public void DeathSavesTheScoresAndShowsTheRetryPopup()
    {
        // No point doesn't beat the best of 0: stored as current only.
        DieAndWaitForPopup();
        Assert.Equal("0", Text("BestScore"));
        Assert.Equal(0, Printed("submitSore"));
        Find("RetryPopup").SendMessage("RetryClick");

        // This round scores one point, which beats the stored best of 0 and is submitted.
        Until(() => gm.Counter.text == "1");
        gm.Player.transform.position = new Vector3(1, 2);
        gm.Die();
        // The explosion takes the player's position, here y = 2.
        Assert.Equal(2f, Find("Boom").transform.position.y);
        Assert.True(Find("Boom").activeSelf);
        // Two crash lines because the output holds both deaths.
        Assert.Equal(2, Printed("sound crash"));
        Assert.Equal(1, Printed("activity: submitSore 1"));
        // At 1.4 s after death the popup is not up yet, and by 1.6 s it shows best and current as
        // 1 while time still runs; one second later time is frozen.
        Engine.Run(1.4f);
        Assert.False(Find("RetryPopup").activeSelf);
        Engine.Run(0.2f);
        Assert.Equal("1", Text("BestScore"));
        Assert.Equal("1", Text("CurrentScore"));
        Assert.Equal(1, Time.timeScale);
        Engine.Run(1f);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void RetryPopupButtonsRestartLeaveOrOpenTheAd()
    {
        Replay();
        Assert.Equal(1, Time.timeScale);
        Assert.False(Find("RetryPopup").activeSelf);
        Assert.Equal("READY", gm.Counter.text);
        // The replayed round counts as the second play.
        Until(() => PlayerPrefs.GetInt("play_cnt") == 2);

        // Retry while the popup still pops: the new game doesn't freeze.
        gm.Die();
        Until(() => Find("RetryPopup").activeSelf);
        Engine.Run(0.3f);
        Find("RetryPopup").SendMessage("RetryClick");
        Engine.Run(1f);
        Assert.Equal(1, Time.timeScale);

        // With no ad loaded, AdClick closes the popup.
        DieAndWaitForPopup();
        Find("RetryPopup").SendMessage("AdClick");
        Assert.False(Find("RetryPopup").activeSelf);

        AndroidJavaClass.currentActivity.Ad = new[] { "Title", "Text", "image.png", "Install", "icon.png" };
        DieAndWaitForPopup();
        Find("RetryPopup").SendMessage("AdClick");
        // With an ad loaded, AdClick keeps the popup open and prints that the ad's link opens.
        Assert.True(Find("RetryPopup").activeSelf);
        Assert.Equal(1, Printed("activity: the ad's link opens"));

        Find("RetryPopup").SendMessage("HomeClick");
        // HomeClick loads scene 0; the object named _GM is gone while _NativeManager survives the
        // load.
        Assert.Equal(1, Printed("LoadScene 0"));
        Assert.Null(GameObject.Find("_GM"));
        Assert.NotNull(GameObject.Find("_NativeManager"));
    }

    [Fact]
    public void RetryPopupShowsTheAdOrRetry()
    {
        AndroidJavaClass.currentActivity.Ad = new[] { "Title", "Text", "image.png", "Install", "icon.png" };
        DieAndWaitForPopup();
        // The ad array maps in order to title, description, big image, button text and icon.
        Assert.Equal("Title", Text("AdTitle"));
        Assert.Equal("Text", Text("AdDescript"));
        Assert.Equal("Install", Text("AdBtnText"));
        Assert.Equal("image.png", Find("AdBigImg").GetComponent<RawImage>().texture.name);
        Assert.Equal("icon.png", Find("AdIcon").GetComponent<RawImage>().texture.name);
        Assert.True(Find("AdIcon").activeSelf);

        // An all-empty ad makes the popup fall back to a RETRY button and hide the icon; Replay
        // lets the next popup read the new ad.
        AndroidJavaClass.currentActivity.Ad = new[] { "", "", "", "", "" };
        Replay();
        DieAndWaitForPopup();
        Assert.Equal("RETRY", Text("AdBtnText"));
        Assert.Equal("", Text("AdTitle"));
        Assert.False(Find("AdIcon").activeSelf);
    }

    [Fact]
    public void PauseShowsTheResumePopupAndFreezesTime()
    {
        Until(() => gm.Counter.text == "GO");
        gm.SendMessage("OnApplicationPause", true);
        Assert.True(Find("ResumePopup").activeSelf);
        Assert.Equal(0, Time.timeScale);
        gm.SendMessage("OnApplicationPause", false);
        // Returning from the pause keeps time frozen; only ResumeClick restarts it.
        Assert.Equal(0, Time.timeScale);
        gm.ResumeClick();
        Assert.False(Find("ResumePopup").activeSelf);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void BackKeyShowsTheFinishPopup()
    {
        Until(() => gm.Counter.text == "GO");
        Engine.Press(KeyCode.Escape);
        Engine.Run(1 / 60f);
        Assert.True(Find("FinishPop").activeSelf);
        Assert.Equal(0, Time.timeScale);
        gm.ResumeClick2();
        Assert.False(Find("FinishPop").activeSelf);
        Assert.Equal(1, Time.timeScale);

        // Once dead, with the retry popup up, Escape no longer opens the finish popup.
        DieAndWaitForPopup();
        Engine.Press(KeyCode.Escape);
        Engine.Run(1 / 60f);
        Assert.False(Find("FinishPop").activeSelf);
        gm.ExitClick();
        Assert.True(Engine.HasQuit);
    }

    [Fact]
    public void AchievementsAreSentOnlyWhenSignedIn()
    {
        Until(() => gm.Counter.text == "1");
        // Unsigned, a scored point sends no achievement.
        Assert.Equal(0, Printed("setAchievement"));

        gm = GameScene.Build();
        NaitiveManager.IsSigned = true;
        // Output accumulates over both scenes, so the two lines counted here come from the signed
        // scene alone.
        Until(() => gm.Counter.text == "2");
        Assert.Equal(1, Printed("activity: setAchievement ACHIEVEMENT_ID_PLAY_1"));
        Assert.Equal(1, Printed("activity: setAchievement ACHIEVEMENT_ID_POINT_1"));
        Assert.Equal(2, Printed("setAchievement"));
    }

    [Fact]
    public void AchievementsUnlockOnlyOnTheExactThresholdAndOnce()
    {
        NaitiveManager.IsSigned = true;
        // Starting at 9, the play count is raised twice in this round to 11, so it passes 10.
        PlayerPrefs.SetInt("play_cnt", 9);
        Replay();
        Until(() => gm.Counter.text == "GO");
        Engine.Run(0.6f);
        Assert.Equal(11, PlayerPrefs.GetInt("play_cnt"));
        // Reset to 9, the count reaches 10 again, yet across both rounds PLAY_10 is printed once
        // and no other achievement appears.
        PlayerPrefs.SetInt("play_cnt", 9);
        Replay();
        Until(() => gm.Counter.text == "GO");
        Engine.Run(0.6f);
        Assert.Equal(10, PlayerPrefs.GetInt("play_cnt"));
        Assert.Equal(1, Printed("setAchievement ACHIEVEMENT_ID_PLAY_10"));
        Assert.Equal(1, Printed("setAchievement"));
    }

    [Fact]
    public void AndroidBridgeReachesTheActivity()
    {
        Engine.Run(1 / 60f);
        var native = GameObject.Find("_NativeManager").GetComponent<NaitiveManager>();
        native.SignIn();
        Assert.True(NaitiveManager.IsSigned);
        // After submitting 7 and then 3, exactly one line reports a best of 7.
        native.SetLeaderBoardScore(7);
        native.SetLeaderBoardScore(3);
        native.ShowLeaderBoard();
        native.SetAchievement("ACHIEVEMENT_ID_PLAY_1");
        native.ShowAchievement();
        native.AdClick();
        // Without an ad loaded, GetFacebookAd returns five empty strings.
        Assert.Equal(new[] { "", "", "", "", "" }, native.GetFacebookAd());
        Assert.Equal(1, Printed("activity: leaderboard best 7"));
        Assert.Equal(1, Printed("activity: achievements ACHIEVEMENT_ID_PLAY_1"));
        Assert.Equal(1, Printed("activity: the ad's link opens"));
    }

    [Fact]
    public void SoundsAndMusicPlay()
    {
        // Sound 1 is the crash at full pitch and volume; music 0 loops at half volume.
        GameObject.Find("Camera").SendMessage("PlaySound", 1);
        GameObject.Find("Camera").SendMessage("PlayMusic", 0);
        Assert.Equal(1, Printed("sound crash pitch 1 volume 1"));
        Assert.Equal(1, Printed("play music pitch 1 volume 0.5 loop True"));
    }

    class Item
    {
    }

    [Fact]
    public void ClassPoolGivesBackDespawnedInstances()
    {
        Item a = new Item(), b = new Item(), c = new Item(), called = null;
        LeanClassPool<Item>.Despawn(a, i => called = i);
        Assert.Same(a, called);
        // Plain Spawn returns the most recently despawned item, c, while Spawn with a predicate
        // returned a, the earliest one that matches, and ran the callback on it.
        LeanClassPool<Item>.Despawn(b);
        LeanClassPool<Item>.Despawn(c);
        Assert.Same(c, LeanClassPool<Item>.Spawn());
        called = null;
        Assert.Same(a, LeanClassPool<Item>.Spawn(i => true, i => called = i));
        Assert.Same(a, called);
        Assert.Same(b, LeanClassPool<Item>.Spawn());
        // An empty pool returns null.
        Assert.Null(LeanClassPool<Item>.Spawn());
    }

    [Fact]
    public void ObjectPoolsReuseClonesAtRest()
    {
        var pooling = GameObject.Find("SimplePooling").GetComponent<SimplePooling>();
        pooling.SpawnPrefab();
        var first = Find("Cube(Clone)");
        first.name = "first";
        pooling.SpawnPrefab();
        var second = Find("Cube(Clone)");
        second.GetComponent<Rigidbody>().velocity = new Vector3(1, 1, 1);
        // DespawnPrefab switches off the newest clone, second, and zeroes its velocity; the next
        // SpawnPrefab reuses that same instance.
        pooling.DespawnPrefab();
        Assert.False(second.activeSelf);
        Assert.True(first.activeSelf);
        Assert.Equal(0f, second.GetComponent<Rigidbody>().velocity.x);
        pooling.SpawnPrefab();
        Assert.True(second.activeSelf);
        Assert.Same(second, Find("Cube(Clone)"));

        GameObject.Find("SimpleDelayedPooling").SendMessage("SpawnPrefab");
        var body = Find("Square(Clone)").GetComponent<Rigidbody2D>();
        body.angularVelocity = 2;
        // The delayed pool keeps the clone alive at 0.9 s and switches it off by 1.1 s, clearing
        // its angular velocity.
        Engine.Run(0.9f);
        Assert.True(body.gameObject.activeSelf);
        Engine.Run(0.2f);
        Assert.False(body.gameObject.activeSelf);
        Assert.Equal(0f, body.angularVelocity);
    }

    [Fact]
    public void DifficultyRisesWithThePoints()
    {
        var times = new List<float>();
        var colors = new List<Color>();
        for (int point = 1; point <= 20; point++)
        {
            // The lambda reads the loop variable, which is safe here because Until runs it before
            // the next iteration.
            Until(() => gm.Counter.text == point.ToString());
            times.Add(Time.time);
            colors.Add(Find("bg").GetComponent<SpriteRenderer>().color);
            // The wall that scored this point started at point - 1.
            Assert.Equal(point > 15, gm.MapContainer.transform.eulerAngles.z != 0);
            Assert.Equal(point > 5, ActiveWall().transform.localPosition.x != 0);
        }
        // The gap between points shrinks from 1.72 to 1.8 s at the start to 1.28 to 1.36 s by
        // point 20, where the success pitch reaches 3.
        Assert.InRange(times[1] - times[0], 1.72f, 1.8f);
        Assert.InRange(times[19] - times[18], 1.28f, 1.36f);
        Assert.Equal(3f, gm.SuccessAudio.pitch);
        var html = new[] { "#FEFFEAFF", "#B9FCFFFF", "#FFDCA8FF", "#613F9DFF", "#2A2D4EFF" };
        for (int i = 0; i < 5; i++)
        {
            ColorUtility.TryParseHtmlString(html[i], out var color);
            // The background changes every four points: the colors at indexes 4i+2 and 4i+3,
            // points 3 and 4, 7 and 8, up to 19 and 20, match palette entry i.
            Assert.Equal(color, colors[4 * i + 2]);
            Assert.Equal(color, colors[4 * i + 3]);
        }
    }
}
