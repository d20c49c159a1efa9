using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;
using Xunit;

public class CoreTests
{
    /// <summary>
    /// A chunk is the text between this prefix and the call's closing parenthesis.
    /// </summary>
    const string chunkCall = "Call: zennodor_api.StoreScreenShotInChunks(";

    /// <summary>
    /// The scene's _Game object with another brand, started as the engine starts it.
    /// </summary>
    static GameScript StartBranded(string aBrand, bool anAnalytics)
    {
        // The object stays inactive while the script is added and its branding and gore are set,
        // so those values are in place when activation wakes the script.
        GameObject game = new GameObject("_Game");
        game.SetActive(false);
        GameScript gameScript = game.AddComponent<GameScript>();
        gameScript.branding.name = aBrand;
        gameScript.branding.analytics = anAnalytics;
        gameScript.settings.gameSpecifics.gore = false;
        game.SetActive(true);
        Engine.Step();
        return gameScript;
    }

    /// <summary>
    /// What the game logs while aCall runs.
    /// </summary>
    static string Logged(Action aCall)
    {
        // The old writer is put back in finally, so a throwing call still restores the console;
        // only text written through Console is captured.
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            aCall();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    static List<string> Gained()
    {
        // Achievement names, in the order their AchievementGained events were recorded.
        return Analytics.events.Where(e => e.Key == "AchievementGained").Select(e => (string)e.Value["achievement"]).ToList();
    }

    [Fact]
    public void PauseStopsTimeAndUnPauseRestoresTheScale()
    {
        if (Isolated.Run(this)) return;
        TestGame.Start();
        // A scale other than 1 shows that UnPause restores the scale held before Pause.
        Time.timeScale = 0.5f;

        Game.Pause();
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Game.state.paused);

        Game.UnPause();
        Assert.Equal(0.5f, Time.timeScale);
        Assert.False(Game.state.paused);
    }

    [Fact]
    public void FirstStartSavesACleanProfileAndALaterStartLoadsIt()
    {
        if (Isolated.Run(this)) return;
        TestGame.Start();

        UserData saved = JsonUtility.FromJson<UserData>(File.ReadAllText(TestGame.profile));
        Assert.Equal("0.0.1", saved.saveVersion);
        Assert.Equal(0, saved.progress.score);
        Assert.Equal(15, saved.achievementData.achievements.Count);

        User.progress.score = 1234;
        User.Save();
        // With the load flag at its default, Initialize returns what it read from disk, and
        // User.progress points at that object's progress.
        UserData loaded = User.Initialize(new UserData());
        Assert.Equal(1234, loaded.progress.score);
        Assert.Same(loaded.progress, User.progress);
    }

    [Fact]
    public void ABrokenProfileOrAnotherVersionGivesACleanOne()
    {
        if (Isolated.Run(this)) return;
        TestGame.Start();
        User.progress.score = 5;
        User.Save();

        // A changed game version discards the saved profile: the score resets and the profile is
        // rewritten under the new version.
        Game.details.version = "0.0.2";
        Assert.Equal(0, User.Initialize(new UserData()).progress.score);
        Assert.Equal("0.0.2", JsonUtility.FromJson<UserData>(File.ReadAllText(TestGame.profile)).saveVersion);

        User.progress.score = 5;
        User.Save();
        // Cut-off JSON likewise gives a clean profile with all 15 achievements, saved under the
        // current version.
        File.WriteAllText(TestGame.profile, "{ \"progress\": { \"score\": ");
        UserData clean = User.Initialize(new UserData());
        Assert.Equal(0, clean.progress.score);
        Assert.Equal(15, clean.achievementData.achievements.Count);
        Assert.Equal("0.0.2", JsonUtility.FromJson<UserData>(File.ReadAllText(TestGame.profile)).saveVersion);
    }

    [Fact]
    public void TheSaveLoadAndDeleteFlagsHold()
    {
        if (Isolated.Run(this)) return;
        TestGame.Start();

        UserData passed = new UserData { loadUserData = false };
        passed.progress.score = 7;
        Assert.Same(passed, User.Initialize(passed));
        Assert.Equal(7, User.progress.score);

        passed.saveUserData = false;
        // With saveUserData off, Save writes nothing, so the file still holds the score of 0 saved
        // at start.
        User.Save();
        Assert.Equal(0, JsonUtility.FromJson<UserData>(File.ReadAllText(TestGame.profile)).progress.score);

        UserData deleting = new UserData { deleteUserDataOnStartup = true };
        // deleteUserDataOnStartup removes the profile file, and Initialize still returns the
        // passed object.
        Assert.Same(deleting, User.Initialize(deleting));
        Assert.False(File.Exists(TestGame.profile));
    }

    [Fact]
    public void SettingsAreKeptAndTheBrandingPicksTheApiAndServices()
    {
        if (Isolated.Run(this)) return;
        GameScript gameScript = StartBranded("Norronor", false);

        // The static settings are the script's own objects.
        Assert.Same(gameScript.settings.gameSpecifics, Settings.gameSpecifics);
        Assert.Same(gameScript.settings.video, Settings.video);
        Assert.False(Settings.gameSpecifics.gore);
        Assert.IsType<NorronorApi>(ThirdPartyApi.api);
        // Picking that API also sends its GameReady call; analytics stays off as passed, while
        // advertising is on.
        Assert.Contains("Call: zennodor_api.GameReady()", Application.externalCalls);
        Assert.False(Services.analytics);
        Assert.True(Services.advertisement);
    }

    [Fact]
    public void WithoutAnApiTheCallsOnlyLog()
    {
        if (Isolated.Run(this)) return;
        StartBranded("Acme", true);

        // This branding has no API, so the award only logs, and no analytics event appears even
        // with analytics on.
        ThirdPartyApi.GiveAward(new Dictionary<string, object> { { "awardID", 1 }, { "name", "LevelUp" } });
        Assert.Null(ThirdPartyApi.api);
        Assert.Empty(Analytics.events);
    }

    [Fact]
    public void ZennodorApiChecksItsKeys()
    {
        if (Isolated.Run(this)) return;
        TestGame.Start();

        // A missing key returns before the value is read.
        ThirdPartyApi.SubmitScore(new Dictionary<string, object>());
        ThirdPartyApi.ShowLeaderboards(new Dictionary<string, object> { { "level", 1 } });
        ThirdPartyApi.GiveAward(new Dictionary<string, object> { { "name", "LevelUp" } });
        ThirdPartyApi.GiveAward(new Dictionary<string, object> { { "awardID", 1 } });
        // None of the four calls above had all their keys; only the call with both awardID and
        // name records the award.
        Assert.Empty(Analytics.events);

        ThirdPartyApi.GiveAward(new Dictionary<string, object> { { "awardID", 1 }, { "name", "LevelUp" } });
        Assert.Equal(new[] { "LevelUp" }, Gained());
    }

    [Fact]
    public void NorronorApiSendsTheScreenShotInChunksThenTheCall()
    {
        if (Isolated.Run(this)) return;
        StartBranded("Norronor", true);
        Application.externalCalls.Clear();

        // Nothing goes out at once. After two steps the calls are ClearScreenShot, then the
        // chunks, then HandleCall, with the long level 2 written as "2".
        ThirdPartyApi.SubmitScore(new Dictionary<string, object> { { "score", 120 }, { "level", 2L }, { "levelName", "Dune" } });
        Assert.Empty(Application.externalCalls);
        Engine.Step();
        Engine.Step();

        List<string> calls = Application.externalCalls;
        Assert.Equal("Call: zennodor_api.ClearScreenShot()", calls.First());
        Assert.Equal("Call: zennodor_api.HandleCall(SubmitScore, 120, 2, Dune)", calls.Last());
        List<string> chunks = calls.Skip(1).Take(calls.Count - 2).ToList();
        Assert.All(chunks, c => Assert.StartsWith(chunkCall, c));
        // Each chunk is 1 to 10000 characters long, and joined they form a base64 JPEG data URL.
        chunks = chunks.Select(c => c.Substring(chunkCall.Length, c.Length - chunkCall.Length - 1)).ToList();
        Assert.All(chunks, c => Assert.InRange(c.Length, 1, 10000));
        string screen = string.Concat(chunks);
        Assert.StartsWith("data:image/jpeg;base64,", screen);
        byte[] jpeg = Convert.FromBase64String(screen.Substring("data:image/jpeg;base64,".Length));
        // The decoded bytes must begin with FF D8, the JPEG start-of-image marker.
        Assert.Equal(new byte[] { 0xFF, 0xD8 }, jpeg.Take(2));

        calls.Clear();
        ThirdPartyApi.GiveAward(new Dictionary<string, object> { { "awardID", 3 }, { "name", "StillGoing" } });
        Engine.Step();
        Engine.Step();
        // An award takes the same two-step path and ends in GiveSilentAward with its ID.
        Assert.Equal("Call: zennodor_api.HandleCall(GiveSilentAward, 3)", calls.Last());

        ThirdPartyApi.Track(new Dictionary<string, object> { { "key", "StartUp" } });
        Assert.Contains("hammer2_loadgame", WWW.requests.Last().url);
        Assert.Single(WWW.requests.Last().postData);
    }

    [Fact]
    public void NorronorApiRoutesThePageCallbacks()
    {
        if (Isolated.Run(this)) return;
        StartBranded("Norronor", true);

        // Each row gives the method, the notice ID and the handler the log must name. The same
        // method with another notice ID reaches another handler.
        string[][] routes = {
            new[] { "services.isLoggedIn", "", "OnUserDetailsReceived" },
            new[] { "player.getUserDetails", "auth_user_details", "OnUserDetailsReceived" },
            new[] { "player.getUserDetails", "auth_login", "OnLogInCompleted" },
            new[] { "player.getUserDetails", "auth_signup", "OnSignUpCompleted" },
            new[] { "player.getUserDetails", "auth_cancelled", "OnLogInCancelled" },
            new[] { "services.saveHighscore", "highscores_close", "OnHighscoresClosed" },
            new[] { "services.showHighscores", "highscores_close_parent", "OnHighscoresClosed" },
            new[] { "services.giveAward", "award_given", "OnAwardGiven" },
            new[] { "services.giveAward", "award_failed", "OnAwardFailed" },
            new[] { "services.giveAward", "award_service_error", "OnAwardError" } };
        foreach (string[] route in routes)
        {
            // lastMethodCalled carries the API's bracketed prefix before the method name.
            string callback = "{\"lastMethodCalled\": \"[NorronorApi]" + route[0] + "\", \"noticeID\": \"" + route[1] + "\", \"payload\": {\"awardID\": 3}}";
            Assert.Contains("[NorronorApi] " + route[2] + "()", Logged(() => ThirdPartyApi.apiObject.SendMessage("ApiCallback", callback)));
        }

        // A payload that is not an object skips the handler; an unknown method takes the default.
        string skipped = Logged(() => ThirdPartyApi.apiObject.SendMessage("ApiCallback", "{\"lastMethodCalled\": \"[NorronorApi]services.giveAward\", \"noticeID\": \"award_given\", \"payload\": [1]}"));
        // An array payload is logged as null, and its handler is not called.
        Assert.Contains("The payload was 'null'.", skipped);
        Assert.DoesNotContain("OnAwardGiven", skipped);
        foreach (string callback in new[] { "{\"lastMethodCalled\": \"services.unknown\"}", "{}" })
        {
            Assert.Contains("[NorronorApi] ApiCallback(). Undefined webGL_noticeID.", Logged(() => ThirdPartyApi.apiObject.SendMessage("ApiCallback", callback)));
        }
        // None of the callbacks sent through SendMessage raised an exception.
        Assert.Empty(Engine.exceptions);

        // Called directly, a numeric lastMethodCalled throws InvalidCastException to the caller.
        Assert.Throws<InvalidCastException>(() => ThirdPartyApi.api.ApiCallback("{\"lastMethodCalled\": 5}"));
    }

    [Fact]
    public void InterstitialAdsAreThrottledForcedAndSkipped()
    {
        if (Isolated.Run(this)) return;
        TestGame.Start();

        // Nothing ready: nothing shown and the force stays for the next call.
        ODRAds.ForceAdOnNextShow();
        ODRAds.ShowAd();
        Advertisement.SetReady("rewardedVideo", ShowResult.Finished);
        // Only the rewarded placement is ready, and ShowAd leaves it unused.
        ODRAds.ShowAd();
        Assert.True(Advertisement.IsReady("rewardedVideo"));
        Advertisement.SetReady(null, ShowResult.Finished);
        ODRAds.ShowAd();
        // IsReady turning false is read as the ad having been shown.
        Assert.False(Advertisement.IsReady());

        Advertisement.SetReady(null, ShowResult.Finished);
        // 89 seconds after the last ad, another is still held back; 2 seconds later it shows.
        Engine.Step(89f);
        ODRAds.ShowAd();
        Assert.True(Advertisement.IsReady());
        Engine.Step(2f);
        ODRAds.ShowAd();
        Assert.False(Advertisement.IsReady());

        Advertisement.SetReady(null, ShowResult.Finished);
        Engine.Step(100f);
        // The skip holds back an ad that is ready 100 seconds after the last one.
        ODRAds.SkipAdOnNextShow();
        ODRAds.ShowAd();
        Assert.True(Advertisement.IsReady());

        // With advertising off, neither a forced interstitial nor a rewarded ad is shown.
        Services.advertisement = false;
        ODRAds.ForceAdOnNextShow();
        ODRAds.ShowAd();
        ODRAds.ShowRewardedAd();
        Assert.True(Advertisement.IsReady());
        Assert.True(Advertisement.IsReady("rewardedVideo"));
    }

    [Fact]
    public void AWatchedRewardedAdGivesCreditsAndPutsOffTheNextAd()
    {
        if (Isolated.Run(this)) return;
        TestGame.Start();
        Engine.Step(100f);

        Advertisement.SetReady("rewardedVideo", ShowResult.Skipped);
        // A skipped rewarded ad leaves the credits unchanged. A finished one adds 100 (99999936 to
        // 100000036), shows the new total on the game-over panel, gains MoneyMan and plays the
        // Select sound.
        ODRAds.ShowRewardedAd();
        Assert.Equal(99999936, User.details.credits);

        Advertisement.SetReady("rewardedVideo", ShowResult.Finished);
        ODRAds.ShowRewardedAd();
        Assert.Equal(100000036, User.details.credits);
        Assert.Equal(100000036, InterfaceScript.instance.Get("GameOverPanel").GetComponent<GameOverPanel>().credits);
        Assert.Equal(new[] { "MoneyMan" }, Gained());
        Assert.Equal("Select", AudioSource.played.Last().name);

        Advertisement.SetReady(null, ShowResult.Finished);
        // Right after a rewarded ad an interstitial is held back, so it stays ready.
        ODRAds.ShowAd();
        Assert.True(Advertisement.IsReady());
    }

    [Fact]
    public void AnalyticsEventsCarryTheirParameters()
    {
        if (Isolated.Run(this)) return;
        TestGame.Start();
        User.details.credits = 50;
        User.progress.score = 7;

        // Each call records one event. Parameters are formatted with the invariant culture so that
        // 0.99 keeps its dot, and FakePurchase and BasicAttributes send fixed values.
        ODRAnalytics.GameOver();
        ODRAnalytics.BuyPlayer("Jeep");
        ODRAnalytics.UnlockPlayer("Jeep");
        ODRAnalytics.LevelCompleted(3);
        ODRAnalytics.AchievementGained("LevelUp");
        ODRAnalytics.FakePurchase();
        ODRAnalytics.BasicAttributes();

        Assert.Equal(
            "GameOver credits=50 score=7|BuyPlayer player=Jeep|UnlockPlayer player=Jeep|LevelCompleted level=3|AchievementGained achievement=LevelUp|" +
            "Transaction productId=12345abcde amount=0.99 currency=EUR|SetUserGender gender=Female|SetUserBirthYear birthYear=1980",
            string.Join("|", Analytics.events.Select(e => e.Key + " " + string.Join(" ", e.Value.Select(p => p.Key + "=" + Convert.ToString(p.Value, System.Globalization.CultureInfo.InvariantCulture))))));
    }

    [Fact]
    public void AchievementsAreCountedSetAndAwardedOnce()
    {
        if (Isolated.Run(this)) return;
        TestGame.Start();
        AchievementData partTwo = User.achievementData.achievements.First(a => a.name == "FirstBloodPartII");
        AchievementData stillGoing = User.achievementData.achievements.First(a => a.name == "StillGoing");

        // Each name passed counts up by one, and an unknown name is skipped; FirstBloodPartII is
        // achieved at a count of 3.
        Achievements.UpdateAchievement("FirstBloodPartII", "NoSuchAchievement");
        Assert.Equal(1, partTwo.count);
        Assert.False(partTwo.achieved);
        Achievements.UpdateAchievement("FirstBloodPartII");
        Achievements.UpdateAchievement("FirstBloodPartII");
        Assert.Equal(3, partTwo.count);
        Assert.True(partTwo.achieved);

        // SetAchievement sets the count outright: 9 falls short for StillGoing and 10 reaches it.
        Achievements.SetAchievement("StillGoing", 9);
        Assert.False(stillGoing.achieved);
        Achievements.SetAchievement("StillGoing", 10);
        Achievements.SetAchievement("NoSuchAchievement", 10);
        Assert.True(stillGoing.achieved);

        // Each achievement is gained once, in the order it was reached.
        Assert.Equal(new[] { "FirstBloodPartII", "StillGoing" }, Gained());
    }

    [Fact]
    public void SoundPlaysEffectsByPathOrClipAndStopsMusic()
    {
        if (Isolated.Run(this)) return;
        TestGame.Start();
        AudioSource.played.Clear();

        Audio.PlaySFX("Effects/WaterSplash");
        // A path with no sound behind it plays nothing.
        Audio.PlaySFX("Effects/NoSuchSound");
        AudioClip hello = Resources.Load<AudioClip>("Audio/Interface/Hello");
        Audio.PlaySFX(hello);
        Assert.Equal(new[] { "WaterSplash", "Hello" }, AudioSource.played.Select(c => c.name));

        AudioSource[] sources = GameObject.Find("_Audio").GetComponentsInChildren<AudioSource>();
        foreach (AudioSource source in sources)
        {
            source.clip = hello;
            source.loop = true;
            source.Play();
        }
        // With every source under _Audio looping, StopAllMusic stops only the second of the two
        // sources.
        Audio.StopAllMusic();
        Assert.Equal(new[] { true, false }, sources.Select(s => s.isPlaying));
    }

    [Fact]
    public void CheatAndDebugKeysCallWhatTheyMapTo()
    {
        if (Isolated.Run(this)) return;
        TestGame.Start();
        TestGame.Play();
        Settings.gameSpecifics.debugMode = true;

        // One press acts once: a further step keeps the pause, and a second press ends it with the
        // time scale back at 1.
        Input.Press(KeyCode.F5);
        Engine.Step();
        Assert.True(Game.state.paused);
        Engine.Step();
        Assert.True(Game.state.paused);
        Input.Press(KeyCode.F5);
        Engine.Step();
        Assert.False(Game.state.paused);
        Assert.Equal(1f, Time.timeScale);

        // With debug mode alone F1 does nothing; with cheats on too it completes the current
        // mission and leaves no mission active.
        Input.Press(KeyCode.F1);
        Engine.Step();
        Assert.Equal(Mission.States.New, Mission.currentMissionData.state);
        Settings.gameSpecifics.cheats = true;
        Input.Press(KeyCode.F1);
        Engine.Step();
        Assert.Equal(Mission.States.Complete, Mission.currentMissionData.state);
        Assert.False(Mission.active);
    }

    [Fact]
    public void TheHelperExtensionsKeepTheirRules()
    {
        if (Isolated.Run(this)) return;

        // WrapAdd steps up by one and wraps past the limit to a lower bound that is 1 unless
        // given: 3 → 4, 5 → 1, and 5 → 0 with a bound of 0.
        Assert.Equal(4, 3.WrapAdd(5));
        Assert.Equal(1, 5.WrapAdd(5));
        Assert.Equal(0, 5.WrapAdd(5, 0));

        // null stays null and "" stays ""; only the first character changes case.
        Assert.Null(((string)null).FirstCharToUpper());
        Assert.Null(((string)null).FirstCharToLower());
        Assert.Equal("A", "a".FirstCharToUpper());
        Assert.Equal("Road", "road".FirstCharToUpper());
        Assert.Equal("rOAD", "ROAD".FirstCharToLower());
        Assert.Equal("", "".FirstCharToLower());

        // The helpers return changed copies, so v keeps (-1, 2, -3), and adding 1, 2 and 3 gives
        // (0, 4, 0).
        Vector3 v = new Vector3(-1f, 2f, -3f);
        Assert.Equal(new Vector3(5f, 2f, -3f), v.SetX(5f));
        Assert.Equal(new Vector3(-1f, 5f, -3f), v.SetY(5f));
        Assert.Equal(new Vector3(-1f, 2f, 5f), v.SetZ(5f));
        Assert.Equal(new Vector3(1f, 2f, 3f), v.AbsX().AbsY().AbsZ());
        Assert.Equal(new Vector3(0f, 4f, 0f), v.AddX(1f).AddY(2f).AddZ(3f));
        Assert.Equal(new Vector3(-1f, 2f, -3f), v);
        Assert.Equal(new[] { -1f, 2f, -3f }, v.ToArray());
        Assert.Equal(v, v.ToArray().ToVector3());

        // The quaternion is compared as an array after a round trip through ToQuaternion.
        Quaternion q = new Quaternion(0.1f, 0.2f, 0.3f, 0.9f);
        Assert.Equal(new[] { 0.1f, 0.2f, 0.3f, 0.9f }, q.ToArray());
        Assert.Equal(q.ToArray(), q.ToArray().ToQuaternion().ToArray());
        Color c = new Color(0.1f, 0.2f, 0.3f, 0.4f);
        Assert.Equal(new[] { 0.1f, 0.2f, 0.3f, 0.4f }, c.ToArray());
        Assert.Equal(c, c.ToArray().ToColor());
    }
}
