/*
 * Tests enemy spawning, group settings, each enemy kind's movement and fire, and shooting enemies
 * down, each on the scene GameTest builds with the random seed fixed at 7. Time moves only through
 * Frames and Wait, "press Start" begins a round where play matters, and Spawn instantiates a group
 * straight from SpawnController's list. Objects are found through All, which sees only active
 * ones, and private fields such as currentHP, allEnemies and killScoreSinceLastDrop are read by
 * reflection through Get, so renaming them breaks these tests at run time rather than at compile
 * time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Enemy waves (spawning, settings, each kind's moves and fire) and shooting enemies down.
/// </summary>
public class EnemyTests : GameTest
{
    // Player bullets fired into the enemy together: they hit on the next frame.
    private static void Hit(Enemy enemy, int bullets = 1)
    {
        for (int i = 0; i < bullets; i++)
        {
            // Each bullet starts on the enemy's own position moving up at speed 10, so it overlaps
            // the enemy at once; the single frame after the loop lets all of them land in the same
            // frame.
            GameObject bullet = (GameObject)UnityEngine.Object.Instantiate(Character.instance.forwardBulletPrefab);
            bullet.GetComponent<Bullet>().Initialize(enemy.transform.position, new Vector2(0, 1), 10f);
        }
        Frames(1);
    }

    private static string Look(Enemy enemy, string part)
    {
        // Reads the name of the definition the named child sprite shows now, which is how the hit
        // flash is checked; a missing child throws.
        return enemy.transform.Find(part).GetComponent<tk2dSprite>().GetCurrentSpriteDef().name;
    }

    [Fact]
    public void ARoundSendsALevelFittingGroupWhoseEnemiesTakeItsSettings()
    {
        Command("press Start");
        // 3.1 s after Start exactly one group is expected to exist, and at level 1 its minLevel
        // must allow level 1.
        Wait(3.1f);
        SpawnGroupInfo group = All<SpawnGroupInfo>().Single();
        Assert.True(group.minLevel <= 1);
        List<Enemy> enemies = All<Enemy>();
        Assert.NotEmpty(enemies);
        Assert.All(enemies, e => Assert.Equal(group.MaxHP, Get<float>(e, "currentHP")));
    }

    [Fact]
    public void SpawnNextEnemyTakesEachTypeInItsLevelsOnceUntilItsCooldownEnds()
    {
        // A maxLevel of 0 takes these two groups out of level 1, leaving four group types to
        // choose from.
        Group("DriveStraightCars").maxLevel = 0;
        Group("StayAndShootTanks").maxLevel = 0;
        List<float> waits = new List<float>();
        for (int i = 0; i < 5; i++)
        {
            waits.Add(SpawnController.instance.SpawnNextEnemy());
            Frames(1);
        }
        // The return is the wait before the next spawn: each of the four fitting types spawns once
        // with a 3 s wait, and the fifth call gets 1 s.
        Assert.Equal(new[] { 3f, 3f, 3f, 3f, 1f }, waits);
        List<SpawnGroupInfo> groups = All<SpawnGroupInfo>();
        Assert.Equal(4, groups.Select(g => g.groupType).Distinct().Count());
        Assert.All(groups, g => Assert.True(g.minLevel == 1 && g.groupType != SpawnGroupType.TopCars));

        // After 5 s a type's cooldown has ended, so one more spawns with a 3 s wait, that type is
        // TopMotorcycle, and the following call is back to 1 s.
        Wait(5f);
        Assert.Equal(3f, SpawnController.instance.SpawnNextEnemy());
        Assert.Equal(1f, SpawnController.instance.SpawnNextEnemy());
        Assert.Equal(SpawnGroupType.TopMotorcycle, All<SpawnGroupInfo>().Last().groupType);
    }

    [Fact]
    public void AGroupPassesItsSettingsAndItsManagersToEachEnemy()
    {
        ZigZagMotorcycleSpawnManager group = (ZigZagMotorcycleSpawnManager)Group("ZigZagMotorcycles");
        group.MaxHP = 2f;
        group.FiringInterval = 0.5f;
        group.BulletSpeed = 6f;
        group.FiringDirection = new Vector2(1f, -1f);
        group.AimAtPlayer = true;
        group.XBound = 2f;
        // Two frames let the spawned group hand these settings to its bikes before they are read.
        Spawn("ZigZagMotorcycles");
        Frames(2);

        List<ZigZagMotorcycle> bikes = All<ZigZagMotorcycle>();
        Assert.Equal(2, bikes.Count);
        Assert.All(bikes, b =>
        {
            Assert.Equal(new object[] { 2f, 0.5f, 6f, new Vector2(1f, -1f), true }, new object[] { Get<float>(b, "currentHP"), b.FiringInterval, b.BulletSpeed, b.FiringDirection, b.AimAtPlayer });
            Assert.Equal(new object[] { 6f, true, 2f }, new object[] { b.MoveSpeed, b.CanShoot, b.XBound });
        });
    }

    [Fact]
    public void CarsCreepWhileFiringAndTanksStopAtStayY()
    {
        Command("press Start");
        Spawn("DriveStraightCars");
        Spawn("StayAndShootTanks");
        // One second in, the cars still drive down at 5 and no enemy bullet exists; a second later
        // they have slowed to 0.7 while firing and the tanks have stopped with y between 5.3 and
        // 5.5.
        Wait(1f);
        Assert.All(All<DriveStraightCar>(), c => Assert.Equal(new Vector3(0, -5f, 0), c.rigidbody.velocity));
        Assert.Empty(All<Bullet>().Where(b => !b.isPlayers));

        Wait(1f);
        Assert.All(All<DriveStraightCar>(), c => Assert.Equal(new Vector3(0, -0.7f, 0), c.rigidbody.velocity));
        Assert.All(All<StayAndShoot>(), t => Assert.InRange(t.transform.position.y, 5.3f, 5.5f));
        List<Bullet> shots = All<Bullet>().Where(b => !b.isPlayers).ToList();
        // Enemy shots come from four distinct x positions, ±2 and ±2.5, and all travel straight
        // down at 4.
        Assert.Equal(new[] { -2.5f, -2f, 2f, 2.5f }, shots.Select(b => b.transform.position.x).Distinct().OrderBy(x => x));
        Assert.All(shots, b => Assert.Equal(new Vector3(0, -4f, 0), b.rigidbody.velocity));
    }

    [Fact]
    public void ABombExplodesAfterItsTimeAndItsBlastCatchesTheCar()
    {
        Command("press Start");
        GameObject prefab = Group("BombTrucks").transform.Find("BombTruckCar").GetComponent<Enemy>().BulletPrefab;
        Bullet bomb = ((GameObject)UnityEngine.Object.Instantiate(prefab)).GetComponent<Bullet>();
        // The bomb starts 3.5 above the car moving down at 2, so by 1.05 s it has covered only
        // about 2.1 units; the car dying between 0.95 and 1.05 s comes from the blast after the
        // bomb's time, not from contact.
        bomb.Initialize(Character.instance.transform.position + new Vector3(0, 3.5f, 0), new Vector2(0, -1), 2f);
        Wait(0.95f);
        Assert.Equal(CharacterState.Simulating, Character.instance.characterState);
        Wait(0.1f);
        Assert.Equal(CharacterState.Dying, Character.instance.characterState);
        Assert.True(bomb == null);
    }

    [Fact]
    public void ZigZagBikesTurnAtTheirXBound()
    {
        Spawn("ZigZagMotorcycles");
        Frames(2);
        List<ZigZagMotorcycle> bikes = All<ZigZagMotorcycle>();
        // The first bike is expected to head right and the second left, so the loop keeps the
        // largest offset each way over 150 frames.
        float[] start = bikes.Select(b => b.transform.position.x).ToArray();
        float[] far = new float[2];
        for (int i = 0; i < 150; i++)
        {
            Frames(1);
            far[0] = Math.Max(far[0], bikes[0].transform.position.x - start[0]);
            far[1] = Math.Min(far[1], bikes[1].transform.position.x - start[1]);
        }
        Assert.InRange(far[0], 3f, 4f);
        Assert.InRange(far[1], -4f, -3f);
        Assert.True(bikes[0].rigidbody.velocity.x < 0 && bikes[1].rigidbody.velocity.x > 0);
    }

    [Fact]
    public void LoopingATVsComeFromBothSidesAndDriveTowardTheOther()
    {
        for (int i = 0; i < 6; i++)
        {
            Spawn("LoopingATVs");
            Frames(2);
        }
        List<ATVEnemy> atvs = All<ATVEnemy>();
        // Six spawns of two ATVs give 12; they must start beyond x = ±6 on both sides, and x times
        // x-velocity below zero means each drives toward the centre.
        Assert.Equal(12, atvs.Count);
        Assert.Contains(atvs, a => a.transform.position.x < -6f);
        Assert.Contains(atvs, a => a.transform.position.x > 6f);
        Assert.All(atvs, a => Assert.True(a.transform.position.x * a.rigidbody.velocity.x < 0));
    }

    [Fact]
    public void AnATVLoopsOnceAtTheCentre()
    {
        Spawn("LoopingATVs");
        Frames(2);
        ATVEnemy atv = All<ATVEnemy>().First(a => Math.Abs(Math.Abs(a.transform.position.x) - 7f) < 0.2f);
        float side = Math.Sign(atv.transform.position.x);
        // After 1.75 + 1.5 s the ATV moves toward its starting side at y between 2 and 2.4; 1.6 s
        // later its x-velocity has flipped and y is about 6.
        Wait(1.75f + 1.5f);
        Assert.Equal(side, Math.Sign(atv.rigidbody.velocity.x));
        Assert.InRange(atv.transform.position.y, 2f, 2.4f);
        Wait(1.6f);
        Assert.Equal(-side, Math.Sign(atv.rigidbody.velocity.x));
        Assert.Equal(6f, atv.transform.position.y, 1);
    }

    [Fact]
    public void ASequenceActivatesItsEnemiesAfterTheirDelaysOnlyWhilePlaying()
    {
        Spawn("ZigZagMotorcycle x1_seq");
        Wait(1.3f);
        Assert.Equal(0, Count<ZigZagMotorcycle>());

        Command("press Start");
        Spawn("ZigZagMotorcycle x1_seq");
        // While playing, the first bike appears within two frames and one more after each 0.6 s,
        // whereas before Start none appeared even after 1.3 s.
        Frames(2);
        Assert.Equal(1, Count<ZigZagMotorcycle>());
        Wait(0.6f);
        Assert.Equal(2, Count<ZigZagMotorcycle>());
        Wait(0.6f);
        Assert.Equal(3, Count<ZigZagMotorcycle>());
    }

    [Fact]
    public void EnemiesNeverAimAtLevelSevenAndAlwaysAtSeventeen()
    {
        foreach (int level in new[] { 7, 17 })
        {
            // Each level gets five groups of two tanks, 20 in all; the expected list is ten false
            // then ten true, which also relies on All listing tanks in spawn order.
            LevelTo(level);
            for (int i = 0; i < 5; i++)
            {
                Spawn("StayAndShootTanks");
            }
            Frames(2);
        }
        List<bool> aims = All<StayAndShoot>().Select(t => t.AimAtPlayer).ToList();
        Assert.Equal(Enumerable.Range(0, 20).Select(i => i >= 10), aims);
    }

    [Fact]
    public void EnemiesDestroyThemselvesAfterTheirTimeAndUnregister()
    {
        Spawn("StayAndShootTanks");
        // Both tanks still exist at 14.9 s and are gone by 15.1 s, and they must also have left
        // StageController's private allEnemies list.
        Wait(14.9f);
        Assert.Equal(2, Count<StayAndShoot>());
        Wait(0.2f);
        Assert.Equal(0, Count<StayAndShoot>());
        Assert.Empty(Get<List<Enemy>>(StageController.instance, "allEnemies"));
    }

    [Fact]
    public void TheCarShootsATruckDownForScoreAndAKill()
    {
        Command("press Start");
        Spawn("BombTrucks");
        // With no input past Start, the car's own fire must bring the truck down within 3.5 s,
        // counting as a Car kill.
        Wait(3.5f);
        Assert.Equal(0, Count<BombTruck>());
        Assert.Equal(1, StageController.instance.RoundKills[EnemyType.Car]);
        Assert.Equal(3 + 3 * 5 + 50, StageController.instance.Score);
    }

    [Fact]
    public void HitsFlashAndScoreUntilMaxHPThenTheKillScoresCountsAndTriesADrop()
    {
        Spawn("StayAndShootTanks");
        Frames(2);
        StayAndShoot tank = First<StayAndShoot>();
        // One hit adds 5 and swaps body and gun to their _OnHit sprites; the body still flashes
        // after 0.1 s and both are back after 0.2 s.
        Hit(tank);
        Assert.Equal(5, StageController.instance.Score);
        Assert.Equal(new[] { "Tank_OnHit", "TankGun_OnHit" }, new[] { Look(tank, "CarSprite"), Look(tank, "GunSprite") });
        Wait(0.1f);
        Assert.Equal("Tank_OnHit", Look(tank, "CarSprite"));
        Wait(0.1f);
        Assert.Equal(new[] { "Tank", "TankGun" }, new[] { Look(tank, "CarSprite"), Look(tank, "GunSprite") });

        // The third hit kills: the second adds 5 and the killing hit 50, giving 60, one Tank kill,
        // one point of kill score toward a drop, and one tank left of the two.
        Hit(tank);
        Hit(tank);
        Assert.True(tank == null);
        Assert.Equal(5 + 5 + 50, StageController.instance.Score);
        Assert.Equal(1, StageController.instance.RoundKills.Single(k => k.Key == EnemyType.Tank).Value);
        Assert.Equal(1f, Get<float>(UpgradeController.instance, "killScoreSinceLastDrop"));
        Assert.Equal(1, Count<StayAndShoot>());

        // Two bullets on the last hit point in one frame: the enemy dies and scores once.
        StayAndShoot other = First<StayAndShoot>();
        Hit(other);
        Hit(other);
        Hit(other, 2);
        // The second tank's totals exactly double the first's, so the extra bullet added nothing.
        Assert.Equal(2 * (5 + 5 + 50), StageController.instance.Score);
        Assert.Equal(2, StageController.instance.RoundKills[EnemyType.Tank]);
        Assert.Equal(2f, Get<float>(UpgradeController.instance, "killScoreSinceLastDrop"));
    }
}
