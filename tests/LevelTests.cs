/*
 * Checks the level curve by driving StageController's score directly. It reads private fields with
 * Get to see the next level's threshold, the points a level adds, the upgrade multiplier and type
 * chances, and the spawn and group cooldowns. Stage reads StageController.instance on every
 * access, so each test uses whatever instance is current at that point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The level curve: thresholds, the score multiplier, and the drop chances and spawn cooldowns
/// that follow the level.
/// </summary>
public class LevelTests : GameTest
{
    private static StageController Stage
    {
        get { return StageController.instance; }
    }

    [Fact]
    public void TheScoreTickToAThousandMakesLevelTwoWhereScoresAndSpawnsComeFaster()
    {
        Command("press Start");
        Stage.IncreaseScore(999);
        Assert.Equal(1, Stage.Level);
        // The level stays one at 999 points. About a second of running score is then expected to
        // carry it over the threshold, with the score at exactly 1000 and the level at two.
        Wait(1.1f);
        Assert.Equal(new[] { 2, 1000 }, new[] { Stage.Level, Stage.Score });

        Stage.IncreaseScore(100);
        // At level two, adding 100 points is expected to raise the score by 134.
        Assert.Equal(1134, Stage.Score);
        Assert.Equal(0.7f, Get<float>(UpgradeController.instance, "levelMultiplier"), 4);
        Assert.Equal(2.9f, SpawnController.instance.SpawnNextEnemy(), 4);
    }

    [Fact]
    public void ThresholdsGrowByAShrinkingFactorOneLevelACall()
    {
        int[] thresholds = { 1000, 2400, 4318, 6888 };
        for (int i = 0; i < 4; i++)
        {
            Assert.Equal(thresholds[i], Get<int>(Stage, "nextLevelScore"));
            // One huge increase is expected to raise the level by exactly one. The loop therefore
            // walks the thresholds 1000, 2400, 4318 and 6888 in turn, whose steps shrink in ratio:
            // 1400, 1918, 2570.
            Stage.IncreaseScore(1000000);
            Assert.Equal(i + 2, Stage.Level);
        }
        int score = Stage.Score;
        Stage.IncreaseScore(1000);
        // At level five, adding 1000 points is expected to raise the score by 2052.
        Assert.Equal(2052, Stage.Score - score);
    }

    [Fact]
    public void SpawnAndGroupCooldownsShortenWithTheLevelToTheirFloors()
    {
        // By level 26 the enemy spawn cooldown is expected to have reached its floor, so each of
        // six spawns in a row returns 1 second.
        LevelTo(26);
        for (int i = 0; i < 6; i++)
        {
            Assert.Equal(1f, SpawnController.instance.SpawnNextEnemy());
            Frames(1);
        }
        Assert.Equal(6, Count<SpawnGroupInfo>());
        Wait(2.6f);
        SpawnGroupType[] onCooldown = { SpawnGroupType.LoopingATV, SpawnGroupType.DrivingCar, SpawnGroupType.ZigZagMotorcycle, SpawnGroupType.SteamRoller };
        // After 2.6 seconds, four of the six groups are expected to still be on cooldown; the
        // ordering compares them by enum order.
        Assert.Equal(onCooldown, Get<HashSet<SpawnGroupType>>(SpawnController.instance, "groupsOnCD").OrderBy(t => t));
    }

    [Fact]
    public void DropAndTypeChancesFollowTheLevelUpToTheirCaps()
    {
        UpgradeController upgrades = UpgradeController.instance;
        Dictionary<UpgradeType, float> chances = Get<Dictionary<UpgradeType, float>>(upgrades, "upgradeChance");
        int[] levels = { 1, 3, 20 };
        double[][] expected = { new[] { 0.65, 0, 0 }, new[] { 0.75, 0.12, 0.05 }, new[] { 1.5, 0.25, 0.1 } };
        for (int i = 0; i < 3; i++)
        {
            LevelTo(levels[i]);
            float[] actual = { Get<float>(upgrades, "levelMultiplier"), chances[UpgradeType.homing], chances[UpgradeType.nuke] };
            Assert.Equal(expected[i], actual.Select(c => Math.Round(c, 4)));
        }
    }
}
