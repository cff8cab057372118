/*
 * Checks the car's automatic fire by finding active bullet clones by prefab name. Volleys groups
 * forward bullets by height rounded to two decimals, so each group is one volley, and the gap
 * between group heights shows how often volleys fire. Missile headings come from the movement
 * between frames, measured as an angle left of straight up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The car's auto-fire: forward volleys, the spread fan and homing missiles.
/// </summary>
public class WeaponTests : GameTest
{
    private static List<GameObject> Shots(string prefab)
    {
        return EngineLoop.Objects.Where(o => o.activeInHierarchy && o.name == prefab + "(Clone)").ToList();
    }

    // Forward volleys on screen, lowest (latest) first.
    private static List<IGrouping<double, GameObject>> Volleys()
    {
        return Shots("ForwardBullet").GroupBy(o => Math.Round(o.transform.position.y, 2)).OrderBy(g => g.Key).ToList();
    }

    [Fact]
    public void TheCarFiresAVolleyEveryHalfSecondFasterWithFrequencyAndWiderWithForward()
    {
        Command("press Start");
        Wait(1.1f);
        List<IGrouping<double, GameObject>> volleys = Volleys();
        Assert.Equal(new[] { 1, 1 }, volleys.Select(v => v.Count()));
        // Two single-bullet volleys are expected about 5 units apart, centred at x 0. Three
        // frequency pickups shrink the gap to about 2, and one forward pickup makes two-bullet
        // volleys.
        Assert.InRange(volleys[1].Key - volleys[0].Key, 4.9, 5.2);
        Assert.Equal(0f, volleys[0].First().transform.position.x);

        Collect(UpgradeType.frequency);
        Collect(UpgradeType.frequency);
        Collect(UpgradeType.frequency);
        Collect(UpgradeType.forward);
        Wait(0.8f);
        volleys = Volleys();
        Assert.Equal(2, volleys[0].Count());
        Assert.InRange(volleys[1].Key - volleys[0].Key, 1.9, 2.2);
    }

    [Fact]
    public void SpreadBulletsTravelAlongTheirMuzzlesAndLevelThreeFiresSix()
    {
        Command("press Start");
        Collect(UpgradeType.spread);
        Wait(0.3f);
        Collect(UpgradeType.spread);
        Collect(UpgradeType.spread);
        Wait(0.3f);

        List<Vector3> paths = Shots("SpreadBullet").Select(o => o.rigidbody.velocity).ToList();
        // Each spread bullet moves at 10 units per second. The plus and minus 15 degree pair from
        // level one is still on screen alongside level three's six bullets at 15, 30 and 45 on
        // each side, giving eight angles.
        Assert.All(paths, v => Assert.Equal(10f, v.magnitude, 3));
        double[] angles = paths.Select(v => Math.Round(Math.Atan2(-v.x, v.y) * 180 / Math.PI)).OrderBy(a => a).ToArray();
        Assert.Equal(new double[] { -45, -30, -15, -15, 15, 15, 30, 45 }, angles);
    }

    [Fact]
    public void HomingMissilesAlternateMuzzlesAndHitTheEnemies()
    {
        Command("press Start");
        StageController.instance.StopCoroutine("SpawnEnemiesEnum");
        Spawn("StayAndShootTanks");
        Collect(UpgradeType.homing);
        Wait(0.3f);
        // The first missile leaves from the left muzzle and a later one from the right.
        Assert.True(Shots("HomingMissile").Single().transform.position.x < 0);
        Wait(1f);
        Assert.True(Shots("HomingMissile").Last().transform.position.x > 0);

        Wait(1.5f);
        List<StayAndShoot> tanks = EngineLoop.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<StayAndShoot>()).Where(t => t != null).ToList();
        // Two missile hits in total are expected, counted as HP lost from 3 across the tanks.
        Assert.Equal(2f, tanks.Sum(t => 3f - Get<float>(t, "currentHP")));
    }

    [Fact]
    public void AHomingMissileLeavesAlongItsMuzzleAndTurnsToTheEnemyThreeDegreesAFrame()
    {
        Command("press Start");
        StageController.instance.StopCoroutine("SpawnEnemiesEnum");
        Spawn("StayAndShootTanks");
        Wait(1f);
        Collect(UpgradeType.homing);
        while (Shots("HomingMissile").Count == 0)
        {
            Frames(1);
        }
        Transform missile = Shots("HomingMissile").Single().transform;
        List<double> headings = new List<double>();
        for (int i = 0; i < 4; i++)
        {
            Vector3 from = missile.position;
            Frames(1);
            Vector3 step = missile.position - from;
            // Atan2(-x, y) in degrees gives 0 for straight up and positive angles to the left; for
            // example, a step of (-1, 1) gives 45.
            headings.Add(Math.Atan2(-step.x, step.y) * 180 / Math.PI);
        }
        // The left muzzle points 20 degrees left of up; the tank it chose is up and to the right.
        Assert.InRange(headings[0], 16.5, 17.5);
        for (int i = 1; i < headings.Count; i++)
        {
            // Each frame the heading is expected to fall by about 3 degrees as the missile turns
            // right toward the tank.
            Assert.InRange(headings[i - 1] - headings[i], 2.5, 3.1);
        }
    }

    [Fact]
    public void PlayerBulletsGoAboveNineAndWhenTheRoundStops()
    {
        Command("press Start");
        // Over 156 frames no forward bullet is expected above y 9, and three should be on screen
        // at the end.
        for (int i = 0; i < 156; i++)
        {
            Frames(1);
            Assert.All(Shots("ForwardBullet"), o => Assert.True(o.transform.position.y <= 9f));
        }
        Assert.Equal(3, Shots("ForwardBullet").Count);

        // Stopping the round is expected to clear the player bullets within one frame.
        StageController.instance.Stop();
        Frames(1);
        Assert.Empty(Shots("ForwardBullet"));
    }
}
