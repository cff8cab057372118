/*
 * Round-trips the save file through Build, which starts the game again from disk. It also checks
 * the test keys: key 1 logs the save JSON and key 2 saves a random high score. KeyOne captures
 * that log through RoundEndTests.Log and trims the trailing newline, so the whole text can be
 * compared exactly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The save file across starts, and the test keys.
/// </summary>
public class SaveTests : GameTest
{
    private static string KeyOne()
    {
        return RoundEndTests.Log(() => Command("key 1")).Trim();
    }

    [Fact]
    public void EverythingTheSaveWritesComesBackOnTheNextStart()
    {
        Command("press SignIn");
        Command("press Start");
        RoundEndTests.MeetEveryObjective();
        RoundEndTests.Crash();
        StageController.instance.lastSelectedCustomization = 1;
        SoundController.instance.MuteMusic();
        Command("press Mute");
        string saved = KeyOne();
        int score = StageController.instance.Score;
        // lastCompleteDODay appears only after a daily objective is met; the fresh save in the
        // last test has no such key.
        Assert.Equal("{\"highScore\":" + score + ",\"accumulatedScore\":" + score + ",\"shouldAutoSignInGPS\":true,\"muteEffectsOnStart\":true,"
            + "\"muteMusicOnStart\":true,\"dailysCompleted\":1,\"cutomization\":1,\"lastCompleteDODay\":" + DateTime.Now.DayOfYear + "}", saved);

        Build();
        Frames(1);
        Assert.Equal(saved, KeyOne());
        // With the music muted from the save, no intro source is expected one frame after the
        // start.
        Assert.DoesNotContain(Get<List<AudioSource>>(SoundController.instance, "allSounds"), s => s.clip.name == "intro");
        Assert.Equal("MainCar1", Character.instance.carSprite.GetCurrentSpriteDef().name);
    }

    [Fact]
    public void AnUnreadableSaveFileStartsANewGame()
    {
        // Bytes that can't be deserialized count as no save. The log shows the failure, then a new
        // game whose first sound is the intro.
        File.WriteAllBytes(SaveModel.GetSaveFileName(0), new byte[] { 0, 1, 2, 255, 7, 42 });
        string log = RoundEndTests.Log(Build);
        Assert.Contains("Failed to deserialize", log);
        Assert.Contains("No Save File Found, Creating new save file as new game", log);
        Assert.Equal("intro", Get<List<AudioSource>>(SoundController.instance, "allSounds")[0].clip.name);

        // A readable file holding only saveCount 3 is also expected to be treated as no save, and
        // a round can still start.
        SaveModel.WriteSaveFile(SaveModel.GetSaveFileName(0), new SaveFile { saveCount = 3 }, typeof(SaveFile));
        Assert.Contains("No Save File Found", RoundEndTests.Log(Build));
        Command("press Start");
        Assert.True(StageController.instance.IsPlaying);
    }

    [Fact]
    public void KeyOneLogsTheSaveJsonAndKeyTwoSavesARandomHighScore()
    {
        Assert.Equal("{\"highScore\":0,\"accumulatedScore\":0,\"shouldAutoSignInGPS\":false,\"muteEffectsOnStart\":false,"
            + "\"muteMusicOnStart\":false,\"dailysCompleted\":0,\"cutomization\":0}", KeyOne());
        HashSet<int> seen = new HashSet<int>();
        for (int i = 0; i < 30; i++)
        {
            string log = RoundEndTests.Log(() => Command("key 2"));
            seen.Add(StageController.instance.highScore);
            Assert.Equal("saving new high score:" + StageController.instance.highScore, log.Trim());
        }
        // Thirty presses are expected to produce each of 1 to 4 and no other value, and the last
        // one survives a restart.
        Assert.Equal(new HashSet<int> { 1, 2, 3, 4 }, seen);
        int high = StageController.instance.highScore;
        Build();
        Assert.Equal(high, StageController.instance.highScore);
    }
}
