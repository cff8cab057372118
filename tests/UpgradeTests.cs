/*
 * Tests upgrade drops, pickups, level timers, the nuke and the HUD icons. Level reads a weapon's
 * private upgrade level by its name. Dark counts an icon's ring segments that have zero alpha.
 * Drops searches for a seed whose first value is near a chosen roll, then attempts one drop to see
 * whether the drop chance covers that roll. Several tests stop the enemy spawn coroutine first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Upgrade drops, pickups, their levels and timers, the nuke and the HUD icons.
/// </summary>
public class UpgradeTests : GameTest
{
    private static int Level(string weapon)
    {
        return Get<int>(Character.instance, weapon + "UpgradeLevel");
    }

    private static int Dark(UpgradeIcon icon)
    {
        return icon.circleSprites.Count(s => s.color.a == 0f);
    }

    // Seeds Random so that the drop roll comes out at about the given value, then tries a drop.
    private static bool Drops(float killScore, float roll)
    {
        int seed = 0;
        do
        {
            // Seeds are tried from 1 upward. Reading Random.value advances the generator, so the
            // matching seed is set again afterwards to replay the same value for the drop.
            UnityEngine.Random.seed = ++seed;
        }
        while (Math.Abs(UnityEngine.Random.value - roll) > 0.002f);
        UnityEngine.Random.seed = seed;
        UpgradeController.instance.Reset();
        int before = Count<Upgrade>();
        UpgradeController.instance.TryDropUpgrade(Vector3.zero, killScore);
        return Count<Upgrade>() > before;
    }

    [Fact]
    public void PickupsRaiseALevelUpToThreeWithItsIconAndGunsThenItRunsDown()
    {
        Command("press Start");
        for (int i = 0; i < 4; i++)
        {
            // The fourth pickup is expected to leave the level at three.
            Collect(UpgradeType.spread);
        }
        UpgradeIcon icon = First<UpgradeIcon>();
        Assert.Equal(3, Level("spread"));
        Assert.Equal("spreadIcon", icon.iconSprite.GetCurrentSpriteDef().name);
        Assert.Equal(icon.red, icon.iconSprite.color);
        Assert.True(Character.instance.spreadGunL3.gameObject.activeSelf);

        Wait(3.8f);
        Assert.Equal(2, Level("spread"));
        Assert.Equal(icon.orange, icon.iconSprite.color);
        Assert.False(Character.instance.spreadGunL3.gameObject.activeSelf);
    }

    [Fact]
    public void TimersRunDownALevelAtATime()
    {
        Command("press Start");
        StageController.instance.StopCoroutine("SpawnEnemiesEnum");
        Collect(UpgradeType.frequency);
        Collect(UpgradeType.spread);
        Collect(UpgradeType.spread);
        Collect(UpgradeType.spread);
        // Level three lasts about 3.5 seconds (still 3 at 3.4, down to 2 at 3.6), level two about
        // 7.5 more, and level one about 11 more, while frequency's single level has ended by 15.1.
        Wait(3.4f);
        Assert.Equal(3, Level("spread"));
        Wait(0.2f);
        Assert.Equal(2, Level("spread"));
        Wait(7.5f);
        Assert.Equal(1, Level("spread"));
        Wait(4f);
        Assert.Equal(new[] { 0, 1 }, new[] { Level("frequency"), Level("spread") });
        Wait(11f);
        Assert.Equal(0, Level("spread"));
    }

    [Fact]
    public void EachTypeHasOneIconShiftedLeftWhoseRingGoesDarkAndLevelDropsBeforeItGoes()
    {
        Command("press Start");
        StageController.instance.StopCoroutine("SpawnEnemiesEnum");
        Collect(UpgradeType.frequency);
        Wait(2.6f);
        Collect(UpgradeType.forward);
        Collect(UpgradeType.forward);
        List<UpgradeIcon> icons = Get<List<UpgradeIcon>>(UI.instance, "upgradeIcons");
        // The first icon sits at x 4 and the next 1.5 to the left. When frequency's icon goes,
        // forward moves to x 4.
        Assert.Equal(new[] { new Vector3(4f, -7f, 0f), new Vector3(2.5f, -7f, 0f) }, icons.Select(i => i.transform.position));
        Assert.Equal(new[] { 1, 0 }, icons.Select(Dark));
        UpgradeIcon forward = icons[1];
        Assert.Equal(forward.orange, forward.iconSprite.color);

        Wait(6.3f);
        // At 8.9 seconds, frequency shows 3 dark segments and forward at level two shows 5. At
        // 10.2, frequency shows 4 and forward has dropped to yellow level one with its ring reset
        // to 0.
        Assert.Equal(new[] { 3, 5 }, icons.Select(Dark));
        Wait(1.3f);
        Assert.Equal(new[] { 4, 0 }, icons.Select(Dark));
        Assert.Equal(forward.yellow, forward.iconSprite.color);
        Wait(5f);
        Assert.Same(forward, icons.Single());
        Assert.Equal(new Vector3(4f, -7f, 0f), forward.transform.position);
    }

    [Fact]
    public void TheDropChanceGrowsWithKillScoreUpToItsCap()
    {
        // The expected chance at kill score 10 lies between 0.125 and 0.135, at 13 between 0.25
        // and 0.258, and at 30 between 0.255 and 0.265, barely above 13 because of the cap.
        Assert.True(Drops(10f, 0.125f));
        Assert.False(Drops(10f, 0.135f));
        Assert.True(Drops(13f, 0.25f));
        // After a drop at 13, the leftover kill score is expected to be 3.
        Assert.Equal(3f, Get<float>(UpgradeController.instance, "killScoreSinceLastDrop"));
        Assert.False(Drops(13f, 0.258f));
        Assert.True(Drops(30f, 0.255f));
        Assert.False(Drops(30f, 0.265f));
    }

    [Fact]
    public void PickupTypesFollowTheLevelAndAPickupWithNoTypeGoes()
    {
        Command("press Start");
        HashSet<UpgradeType> seen = new HashSet<UpgradeType>();
        for (int i = 0; i < 300; i++)
        {
            seen.Add(UpgradeController.instance.DetermineUpgradeType());
        }
        // At level one only four types come up in 300 tries. After two large score increases,
        // homing and nuke join them to make six.
        Assert.Equal(new[] { UpgradeType.forward, UpgradeType.frequency, UpgradeType.spread, UpgradeType.shield }, seen.OrderBy(t => t));
        StageController.instance.IncreaseScore(100000);
        StageController.instance.IncreaseScore(100000);
        for (int i = 0; i < 300; i++)
        {
            seen.Add(UpgradeController.instance.DetermineUpgradeType());
        }
        Assert.Equal(6, seen.Count);

        foreach (UpgradeController.UpgradeSettings setting in UpgradeController.instance.upgradeSettings)
        {
            setting.minLevel = 99;
        }
        // With every minLevel out of reach no type can be chosen, and a newly created pickup is
        // expected to remove itself within a frame.
        UpgradeController.instance.LevelUpHandler();
        UnityEngine.Object.Instantiate(UpgradeController.instance.UpgradePrefab, Vector3.zero, Quaternion.identity);
        Frames(1);
        Assert.Equal(0, Count<Upgrade>());
    }

    [Fact]
    public void ANukeScoresEveryEnemyOnScreenButNoneFromTheLastRound()
    {
        Command("press Start");
        Spawn("StayAndShootTanks");
        Frames(2);
        // The first round ends with a tank placed on the car. In the next round the nuke must
        // count only that round's four enemies, at 50 points each: two tanks and two cars.
        First<StayAndShoot>().transform.position = Character.instance.transform.position;
        Wait(2.5f);
        Assert.False(StageController.instance.IsPlaying);
        Command("press Play");
        Command("press Restart");

        Spawn("StayAndShootTanks");
        Spawn("DriveStraightCars");
        Frames(2);
        Collect(UpgradeType.nuke);
        Assert.Equal(0, Count<Enemy>());
        Assert.Equal(4 * 50, StageController.instance.Score);
        Assert.Equal(new[] { 2, 2 }, new[] { StageController.instance.RoundKills[EnemyType.Tank], StageController.instance.RoundKills[EnemyType.Car] });
    }
}
