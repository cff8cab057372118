/*
 * Tests the car being hit by a bullet or touching an enemy, with and without a shield. Shoot drops
 * an enemy bullet onto the car and steps one frame, so each call lands one hit before the next
 * assertion.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The car getting hit: the shield, the death spin and explosion, and the round's end.
/// </summary>
public class HitTests : GameTest
{
    // An enemy bullet dropped onto the car; it hits on the next frame.
    private static Bullet Shoot()
    {
        // The prefab is the DriveStraightCar's bullet from the first spawn group, started on the
        // car itself moving down at 4.
        GameObject prefab = SpawnController.instance.spawnGroups[0].transform.Find("DriveStraightCar").GetComponent<Enemy>().BulletPrefab;
        Bullet bullet = ((GameObject)Object.Instantiate(prefab)).GetComponent<Bullet>();
        bullet.Initialize(Character.instance.transform.position, new Vector2(0, -1), 4f);
        Frames(1);
        return bullet;
    }

    private static Vector3 Car
    {
        get { return Character.instance.transform.position; }
    }

    [Fact]
    public void AHitSpinsTheCarOffToTheSideWhereItExplodesAndTheRoundEnds()
    {
        Command("press Start");
        Shoot();
        Assert.Equal(CharacterState.Dying, Character.instance.characterState);
        // Three frames into dying the car is left of centre and turned 40° about z while the round
        // still runs; 1.5 s later it is Dead at x between −5.7 and −5.6, the round is over and an
        // explosion sits at its x.
        Frames(3);
        Assert.True(Car.x < 0);
        Assert.Equal(40f, Character.instance.transform.eulerAngles.z, 3);
        Assert.True(StageController.instance.IsPlaying);

        Wait(1.5f);
        Assert.Equal(CharacterState.Dead, Character.instance.characterState);
        Assert.InRange(Car.x, -5.7f, -5.6f);
        Assert.False(StageController.instance.IsPlaying);
        Assert.Contains(EngineLoop.Objects, o => o.name == "Explosion(Clone)" && o.transform.position.x == Car.x);
    }

    [Fact]
    public void TheShieldTakesOneBulletOrOneEnemyAndTheCarLivesOn()
    {
        Command("press Start");
        Collect(UpgradeType.shield);
        Assert.True(Character.instance.shieldSpriteGO.activeSelf);
        Bullet bullet = Shoot();
        Assert.True(bullet == null);
        Assert.False(Character.instance.shieldSpriteGO.activeSelf);
        Assert.Equal(CharacterState.Simulating, Character.instance.characterState);

        Collect(UpgradeType.shield);
        Spawn("StayAndShootTanks");
        Frames(2);
        StayAndShoot tank = First<StayAndShoot>();
        // Moving the tank onto the car uses up the second shield without destroying the tank, so
        // the next bullet kills the car.
        tank.transform.position = Car;
        Frames(1);
        Assert.False(Character.instance.HasShield);
        Assert.True(tank != null);
        Assert.Equal(CharacterState.Simulating, Character.instance.characterState);
        Shoot();
        Assert.Equal(CharacterState.Dying, Character.instance.characterState);
    }

    [Fact]
    public void TouchingAnEnemyKillsBothAndTheCarDriftsAwayFromTheCentre()
    {
        Command("press Start");
        // Holding a touch for 0.5 s first moves the car off centre; the crash then kills car and
        // tank without counting a kill, and the car ends Dead at x between 5.6 and 5.7, opposite
        // the first test's side.
        Command("touch 416 96");
        Wait(0.5f);
        Command("release");
        Spawn("StayAndShootTanks");
        Frames(2);
        StayAndShoot tank = First<StayAndShoot>();
        tank.transform.position = Car;
        Frames(1);
        Assert.True(tank == null);
        Assert.Empty(StageController.instance.RoundKills);
        Assert.Equal(CharacterState.Dying, Character.instance.characterState);
        Wait(1f);
        Assert.Equal(CharacterState.Dead, Character.instance.characterState);
        Assert.InRange(Car.x, 5.6f, 5.7f);
    }
}
