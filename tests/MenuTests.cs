/*
 * Exercises the restart screen reached after a round ends, and the mute button. ToRestartScreen
 * starts a round, crashes the car, waits for the end screen and presses Play. Look presses a
 * button and then checks both the car sprite and the unlock text, so every step matches what the
 * player sees. The mute test calls Build, which starts the game again from the save file, to show
 * the setting is kept.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The restart screen with its car looks, and the mute button.
/// </summary>
public class MenuTests : GameTest
{
    private static void ToRestartScreen()
    {
        Command("press Start");
        Wait(2f);
        RoundEndTests.Crash();
        // Crash returns once the car is dead; the 1.1 second wait covers the delay before the end
        // screen and its Play button appear.
        Wait(1.1f);
        Command("press Play");
    }

    private static void Look(string button, string sprite, string text)
    {
        Command("press " + button);
        Assert.Equal(sprite, Character.instance.carSprite.GetCurrentSpriteDef().name);
        Assert.Equal(text, UI.instance.customizationText.Text);
    }

    [Fact]
    public void PlayShowsTheRestartScreenWithTheRoundResetAndRestartStartsANewRound()
    {
        ToRestartScreen();
        string screen = Command("show");
        Assert.Contains("text Score: 0\n", screen);
        // The restart screen is expected to list exactly these buttons in this order, with no
        // CurrentScore text left from the end screen.
        Assert.Contains("buttons: Restart Left Right Mute SignIn Leaderboard Achievements\n", screen);
        Assert.DoesNotContain("CurrentScore", screen);
        Assert.Equal(1, StageController.instance.Level);
        Assert.Equal(new Vector3(0f, -6f, 0f), Character.instance.transform.position);

        Command("press Restart");
        Wait(3.5f);
        Assert.Equal(CharacterState.Simulating, Character.instance.characterState);
        Assert.True(StageController.instance.IsPlaying);
        Assert.True(StageController.instance.Score > 0);
        Assert.True(Count<Enemy>() > 0);
        // Once the round is running, the Restart button is expected to be gone from the screen.
        Assert.Contains("There is no button Restart on screen.", Command("press Restart"));
    }

    [Fact]
    public void LeftAndRightCycleTheLooksWithWrapAndOnlyUnlockedOnesAreKept()
    {
        // One completed daily objective is expected to unlock the first two looks but not the ones
        // that need 15 or 30.
        StageController.instance.dailyObjectivesCompleted = 1;
        ToRestartScreen();
        Assert.Equal("Unlocked", UI.instance.customizationText.Text);
        // Pressing Left from the first look wraps around to the last one, MainCar3.
        Look("Left", "MainCar3", "1/30 Daily Objectives to Unlock");
        Look("Right", "MainCar", "Unlocked");
        Look("Right", "MainCar1", "Unlocked");
        Look("Right", "MainCar2", "1/15 Daily Objectives to Unlock");
        // The look that is kept is the last unlocked one shown, MainCar1 at index 1, even though
        // the locked MainCar2 is on screen when Restart is pressed.
        Assert.Equal(1, StageController.instance.lastSelectedCustomization);

        Command("press Restart");
        Assert.Equal("MainCar1", Character.instance.carSprite.GetCurrentSpriteDef().name);
        // The key is spelled "cutomization" in the JSON that key 1 logs.
        Assert.Contains("\"cutomization\":1", RoundEndTests.Log(() => Command("key 1")));
    }

    [Fact]
    public void MuteTurnsEffectsOffAndOnWithTheOverlayAndIsSaved()
    {
        Assert.DoesNotContain("MuteOverlay", Command("show"));
        Command("press Mute");
        Assert.True(SoundController.instance.EffectsMuted);
        Assert.Contains("sprite UI/Mute/MuteOverlay", Command("show"));
        Wait(0.6f);
        Command("press Start");
        Spawn("DriveStraightCars");
        Collect(UpgradeType.nuke);
        // With effects muted, the nuke's pickup and explosions are expected to add no sounds,
        // leaving only the intro music.
        Assert.Contains("sounds: intro\n", Command("show"));

        // Build starts again from the save file, so the muted state has to come back from it.
        Build();
        Assert.True(SoundController.instance.EffectsMuted);
        Assert.Contains("MuteOverlay", Command("show"));
        Command("press Mute");
        Assert.False(SoundController.instance.EffectsMuted);
        Assert.DoesNotContain("MuteOverlay", Command("show"));
        Command("press Start");
        // Once unmuted, the start effect is expected to play again.
        Assert.Matches("sounds:.* start", Command("show"));
        Build();
        Assert.False(SoundController.instance.EffectsMuted);
    }
}
