/*
 * Checks the Play Games sign-in, leaderboard and achievements, both ad sessions, and the music and
 * effect sources. Most checks read the console lines that the services print, captured with
 * RoundEndTests.Log. SignedIn asks the platform directly, and Sounds reads SoundController's
 * private list of audio sources. Build is used to start again and see what the save brings back.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Play Games, the ad sessions, music and sound effects.
/// </summary>
public class ServiceTests : GameTest
{
    private static bool SignedIn
    {
        get { return GooglePlayGamesController.instance.GetPlatform().IsAuthenticated(); }
    }

    private static List<AudioSource> Sounds
    {
        get { return Get<List<AudioSource>>(SoundController.instance, "allSounds"); }
    }

    [Fact]
    public void SignInAnswersOnALaterFrameThenSavesAndTheButtonsSignInAndShowTheUIs()
    {
        GooglePlayGamesController.instance.SignIn();
        // The sign-in result comes one frame later; the save file is written only then.
        Assert.False(SignedIn);
        Assert.False(File.Exists(SaveModel.GetSaveFileName(0)));
        Assert.Contains("PlayGames: signed in as Local Player", RoundEndTests.Log(() => Frames(1)));
        Assert.True(SignedIn);
        Assert.True(File.Exists(SaveModel.GetSaveFileName(0)));
        Build();
        // After a restart, the save makes sign-in happen automatically, again one frame later.
        Assert.False(SignedIn);
        Frames(1);
        Assert.True(SignedIn);

        File.Delete(SaveModel.GetSaveFileName(0));
        // Without a save there is no automatic sign-in. Pressing Leaderboard still signs in and
        // shows the leaderboard UI.
        Build();
        Assert.False(SignedIn);
        Assert.Contains("PlayGames: leaderboard UI for LEADERBOARD_ID", RoundEndTests.Log(() => Command("press Leaderboard")));
        Frames(1);
        Assert.True(SignedIn);
        Assert.Contains("PlayGames: achievements UI\n", RoundEndTests.Log(() => Command("press Achievements")));
        // Pressing SignIn while already signed in opens the leaderboard.
        Assert.Contains("PlayGames: leaderboard UI for LEADERBOARD_ID\n", RoundEndTests.Log(() => Command("press SignIn")));
    }

    [Fact]
    public void TheRoundEndReportsScoreAndAchievementStepsOnlyWhenSignedIn()
    {
        Command("press Start");
        StageController.instance.IncreaseScore(10000);
        RoundEndTests.Crash();
        Command("press SignIn");
        Wait(1.1f);
        // Signing in only after the crash means that round's results were never reported.
        Assert.DoesNotContain("ACHIEVEMENT_ID", RoundEndTests.Log(() => Command("press Achievements")));

        Command("press Play");
        Command("press Restart");
        StageController.instance.IncreaseScore(10000);
        RoundEndTests.Crash();
        Frames(1);
        string log = RoundEndTests.Log(() => Command("press Achievements"));
        // One signed-in game adds a step to each of four game-count achievements. 10000 points
        // completes the 10000 score achievement but not the 50000 one.
        for (int i = 1; i <= 4; i++)
        {
            Assert.Contains("ACHIEVEMENT_ID_GAME_" + i + ": 1 steps\n", log);
        }
        Assert.Contains("ACHIEVEMENT_ID_SCORE_10000: 100%", log);
        Assert.DoesNotContain("SCORE_50000", log);
        Assert.Contains("LEADERBOARD_ID: best " + StageController.instance.Score + " by Local Player", RoundEndTests.Log(() => Command("press Leaderboard")));
    }

    [Fact]
    public void AdsStartBothSessionsAndShowTheBannerAndTheInterstitial()
    {
        string log = RoundEndTests.Log(Build);
        Assert.Contains("Flurry: onStartSession(YOUR_FLURRY_API_KEY_2, True, False)\n", log);
        Assert.Contains("Chartboost: init(YOUR_CHARTBOOST_APP_ID_2, YOUR_CHARTBOOST_APP_SIGNATURE_2, True)\n", log);
        // The ad calls are expected in exactly this order, with each service's event line
        // following its request.
        Assert.Equal("Showing flurry ads\nFlurry: fetchAdsForSpace(TeamDS_banner, BannerBottom)\nGH: Flurry: spaceDidReceiveAdEvent: TeamDS_banner\n"
            + "Flurry: displayAd(banner, BannerBottom, 1000)\n", RoundEndTests.Log(AdsModel.instance.ShowFlurryBannerAds));
        Assert.Equal("GH: showing chartboost ads\nChartboost: showInterstitial(TeamDS_Interstitial)\n"
            + "GH: Chartboost: didShowInterstitialEvent: TeamDS_Interstitial\n", RoundEndTests.Log(AdsModel.instance.ShowChartboostAds));
    }

    [Fact]
    public void ANewGamePlaysTheIntroThenTheLoopAndDropsTheIntroWhenItEnds()
    {
        Wait(0.6f);
        AudioSource intro = Assert.Single(Sounds);
        Assert.Equal("intro", intro.clip.name);
        Assert.False(intro.loop);
        // At 7.6 seconds only the non-looping intro is playing, at 7.7 the looping source has
        // joined it, and by 8.1 the intro source is destroyed and dropped from the list.
        Wait(7f);
        Assert.Single(Sounds);
        Wait(0.1f);
        Assert.Equal("loop", Sounds[1].clip.name);
        Assert.True(Sounds[1].loop);
        Wait(0.4f);
        Assert.Equal("loop", Assert.Single(Sounds).clip.name);
        Assert.True(intro == null);
    }

    [Fact]
    public void EachEffectGetsItsOwnSourceThatIsRemovedAfterItsClip()
    {
        Command("press Start");
        AudioSource start = Sounds.Single(s => s.clip.name == "start");
        // An effect source is added to the object that made the sound, here the car.
        Assert.Same(Character.instance.gameObject, start.gameObject);
        Spawn("DriveStraightCars");
        Collect(UpgradeType.nuke);
        Collect(UpgradeType.forward);
        Assert.Equal(2, Sounds.Count(s => s.clip.name == "powerUp"));
        AudioSource[] destroyed = Sounds.Where(s => s.clip.name == "destroy").ToArray();
        Assert.Equal(2, destroyed.Length);
        // After one second the start, powerUp and destroy sources are gone; the destroyed enemies'
        // objects are gone 0.2 seconds later.
        Wait(1f);
        Assert.True(start == null);
        Assert.DoesNotContain(Sounds, s => s.clip.name == "start" || s.clip.name == "powerUp" || s.clip.name == "destroy");
        Wait(0.2f);
        Assert.True(destroyed[0].gameObject == null && destroyed[1].gameObject == null);
    }
}
