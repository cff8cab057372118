/*
 * Covers the end of a round and the daily objective display. Three helpers are shared with other
 * test classes. Crash kills the car with a copy of an enemy bullet, Log captures what is written
 * to the console during an action, and MeetEveryObjective feeds in enough score, kills and pickups
 * to meet any daily objective. The tests check the shake, the delayed end screen, the ten percent
 * bonus granted once a day, and the panel that is hidden by the saved completion day.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The round's end (daily bonus, scores, end screen, save) and the daily objective panel.
/// </summary>
public class RoundEndTests : GameTest
{
    /// <summary>
    /// Puts an enemy bullet on the car near the edge and runs until the car is dead.
    /// </summary>
    internal static void Crash()
    {
        Character.instance.transform.position = new Vector3(5.5f, -6f, 0f);
        // The bullet is copied from the first loaded object named EnemyBullet and placed right on
        // the car.
        GameObject bullet = EngineLoop.Objects.First(o => o.name == "EnemyBullet");
        UnityEngine.Object.Instantiate(bullet, Character.instance.transform.position, Quaternion.identity);
        // Up to 60 frames are allowed for the hit to kill the car; the assertion below fails if it
        // is still alive by then.
        for (int i = 0; i < 60 && Character.instance.characterState != CharacterState.Dead; i++)
        {
            Frames(1);
        }
        Assert.Equal(CharacterState.Dead, Character.instance.characterState);
    }

    internal static string Log(Action action)
    {
        // The previous writer is put back in finally, so an action that throws does not leave the
        // console pointed at the capture. Nested Log calls each restore their own outer writer.
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    internal static void MeetEveryObjective()
    {
        // Adds 12000 points, 50 kills of each enemy type and 10 pickups of each upgrade type. The
        // loop condition skips none, ending that inner loop at once.
        StageController.instance.IncreaseScore(12000);
        foreach (EnemyType type in Enum.GetValues(typeof(EnemyType)))
        {
            for (int i = 0; i < 50; i++)
            {
                StageController.instance.ReportKill(type);
            }
        }
        foreach (UpgradeType type in Enum.GetValues(typeof(UpgradeType)))
        {
            for (int i = 0; i < 10 && type != UpgradeType.none; i++)
            {
                StageController.instance.ReportUpgradePickup(type);
            }
        }
    }

    [Fact]
    public void DeathEndsTheRoundShakesSavesAndShowsTheEndScreenASecondLater()
    {
        Command("press Start");
        Wait(2f);
        Crash();
        int score = StageController.instance.Score;
        Assert.False(StageController.instance.IsPlaying);
        // The shake is a ShakingScript component on the stage object. By the time the end screen
        // shows, it is expected to be removed and the stage back at the origin.
        Assert.NotNull(StageController.instance.GetComponent<ShakingScript>());
        // The end screen is expected a little after one second: it is not there at 0.95 seconds,
        // but it is three frames later.
        Wait(0.95f);
        Assert.DoesNotContain("CurrentScore", Command("show"));
        Frames(3);

        string screen = Command("show");
        Assert.Contains("text CurrentScore: " + score + "\n", screen);
        Assert.Contains("text HiScore: " + score + "\n", screen);
        Assert.Contains("[Kitty_tip]", screen);
        Assert.Contains("buttons: Play", screen);
        Assert.Equal(Vector3.zero, StageController.instance.transform.position);
        Assert.Null(StageController.instance.GetComponent<ShakingScript>());
        // Build reloads from disk, so the high score checked afterwards is the one written when
        // the round ended.
        Assert.Equal(score, StageController.instance.TotalAccumulatedScore);
        Build();
        Assert.Equal(score, StageController.instance.highScore);
    }

    [Fact]
    public void AMetDailyGivesATenPercentBonusOnlyOnceADayAndTheHighScoreIsKept()
    {
        Command("press Start");
        MeetEveryObjective();
        int before = StageController.instance.Score;
        Crash();
        int first = StageController.instance.Score;
        // The bonus is a tenth of the score, with one point of slack for scoring on the crash
        // frame. For example, before 12000 allows 13200 to 12001 + 1200 = 13201, using integer
        // division.
        Assert.InRange(first, before + before / 10, before + 1 + (before + 1) / 10);
        Assert.Equal(1, StageController.instance.dailyObjectivesCompleted);
        Wait(1.1f);
        Assert.Contains("[Kitty_congrats]", Command("show"));
        Assert.StartsWith("You have completed the daily objective!", EndGameUI.instance.tipText.Text);

        Command("press Play");
        Command("press Restart");
        MeetEveryObjective();
        before = StageController.instance.Score;
        Crash();
        // The second round is on the same day, so no bonus is given; only the one point of slack
        // is allowed.
        Assert.InRange(StageController.instance.Score, before, before + 1);
        Wait(1f);
        string screen = Command("show");
        Assert.Contains("[Kitty_tip]", screen);
        Assert.Contains("text HiScore: " + first + "\n", screen);
        Assert.Equal(1, StageController.instance.dailyObjectivesCompleted);
        // The accumulated total adds both rounds, while the high score keeps the larger first
        // round.
        Assert.Equal(first + StageController.instance.Score, StageController.instance.TotalAccumulatedScore);
    }

    [Fact]
    public void TheDailyTextShowsTodaysObjectiveAndThePanelHidesOnceItIsDone()
    {
        var objectives = Get<DailyObjectivesController.DailyObjectiveStruct[]>(DailyObjectivesController.instance, "allObjectives");
        int today = DateTime.Now.DayOfYear;
        // Today's objective is chosen by day of year modulo the number of objectives; for example,
        // day 100 with 7 objectives gives index 2.
        Assert.Contains("text DailyObjectiveText: " + objectives[today % objectives.Length].Description + "\n", Command("show"));
        Assert.Same(objectives[today % objectives.Length].Action, DailyObjectivesController.instance.GetCurrentObjective());

        // today % 366 + 1 is always a different day from today, even on day 366, which maps to 1.
        // So the panel stays with that saved day and is hidden once today's day is saved.
        new SaveFile { stageControllerSaveString = "{\"lastCompleteDODay\":" + (today % 366 + 1) + "}" }.Save();
        Build();
        Assert.Contains("DailyObjectiveText", Command("show"));
        new SaveFile { stageControllerSaveString = "{\"lastCompleteDODay\":" + today + "}" }.Save();
        Build();
        Assert.DoesNotContain("DailyObjectiveText", Command("show"));
    }

    [Fact]
    public void EveryUpgradeObjectiveNeedsAllSixRealTypesInTheRound()
    {
        var objectives = Get<DailyObjectivesController.DailyObjectiveStruct[]>(DailyObjectivesController.instance, "allObjectives");
        var everyUpgrade = objectives.Single(o => o.Description == "Collect at least one of every upgrade in a single round").Action;
        Command("press Start");
        // Forward is collected twice to show that duplicates don't count. The objective stays
        // false after the five other types and turns true only with the nuke.
        foreach (UpgradeType type in new[] { UpgradeType.forward, UpgradeType.forward, UpgradeType.frequency, UpgradeType.spread, UpgradeType.homing, UpgradeType.shield })
        {
            Assert.False(everyUpgrade());
            Collect(type);
        }
        Assert.False(everyUpgrade());
        Collect(UpgradeType.nuke);
        Assert.True(everyUpgrade());
    }
}
