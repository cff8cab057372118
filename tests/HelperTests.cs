/*
 * Tests the scrolling ground and background tiles, the rotating and self-removing helper scripts,
 * the restart button's pulse, shaking and the enemy pool's level filter. Each test steps the scene
 * with Frames and Wait and compares transforms with the speeds, distances and times the scene is
 * built with.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The scrolling stage and the small helper scripts.
/// </summary>
public class HelperTests : GameTest
{
    /// <summary>
    /// Runs until the tile jumps up; returns its lowest y before the jump.
    /// </summary>
    private static float UntilWrapped(Transform tile)
    {
        float y = tile.position.y;
        // The loop ends once a frame leaves the tile higher than before, which is the wrap's jump,
        // or after 600 frames; y then holds the position from before that frame.
        for (int i = 0; i < 600 && tile.position.y <= y; i++)
        {
            y = tile.position.y;
            Frames(1);
        }
        return y;
    }

    [Fact]
    public void GroundAndBackgroundScrollAtFullAndThirtyPercentSpeedAndWrapAboveTheirNeighbour()
    {
        StageController stage = StageController.instance;
        Transform ground0 = stage.groundSprites[0].transform, ground1 = stage.groundSprites[1].transform;
        Transform back0 = stage.bgSprites[0].transform, back1 = stage.bgSprites[1].transform;
        Command("press Start");
        Wait(1f);
        float groundY = ground0.position.y, backY = back0.position.y;
        Frames(1);
        // After 1 s at full speed the ground moves 26/60 down per frame and the background 0.3 of
        // that.
        Assert.Equal(-26f / 60f, ground0.position.y - groundY, 4);
        Assert.Equal(-0.3f * 26f / 60f, back0.position.y - backY, 4);

        float last = UntilWrapped(ground0);
        // The ground tile's last position before wrapping lies less than one frame's step above
        // −23.5, and it lands 23.99 above the other tile; the background wraps near −13.5 and
        // lands 15.99 above its partner.
        Assert.InRange(last, -23.5f + 0.001f, -23.5f + 26f / 60f);
        Assert.Equal(ground1.position.y + 23.99f, ground0.position.y, 3);
        UntilWrapped(ground1);
        Assert.Equal(ground0.position.y + 23.99f, ground1.position.y, 3);
        last = UntilWrapped(back0);
        Assert.InRange(last, -13.5f + 0.001f, -13.5f + 0.3f * 26f / 60f);
        Assert.Equal(back1.position.y + 15.99f, back0.position.y, 3);
    }

    [Fact]
    public void AutoDestroyRemovesItsObjectAfterItsTimeAndAutoRotateTurnsAboutZ()
    {
        GameObject explosion = ((ParticleSystem)Object.Instantiate(Character.instance.deathPS, Vector3.zero, Quaternion.identity)).gameObject;
        GameObject wheel = new GameObject("wheel");
        wheel.transform.rotation = Quaternion.Euler(30f, 0f, 10f);
        wheel.AddComponent<AutoRotate>().rotateSpeed = 90f;
        // At 0.95 s the explosion still exists and at 1.05 s it is gone; by then the wheel's z
        // angle has grown by 90 × 1.05 from 10, and its 30° x tilt is expected to be gone.
        Wait(0.95f);
        Assert.True(explosion != null);
        Wait(0.1f);
        Assert.True(explosion == null);
        Assert.Equal(0f, wheel.transform.eulerAngles.x, 3);
        Assert.Equal(10f + 90f * 1.05f, wheel.transform.eulerAngles.z, 3);
    }

    [Fact]
    public void TheRestartButtonPulsatesUpToOnePointOneAndBack()
    {
        Command("press Start");
        RoundEndTests.Crash();
        Wait(1.1f);
        Command("press Play");
        Frames(1);
        Transform button = UI.instance.restartButton.transform;
        List<float> scales = new List<float>();
        for (int i = 0; i < 75; i++)
        {
            Frames(1);
            scales.Add(button.localScale.x);
        }
        // Up in 0.2 s and down in 0.06 s, twice, then 0.4 s at rest before the next pair.
        Assert.Equal(1.1f, scales.Take(16).Max(), 4);
        // Sample 16 is the rest between the two pulses of a pair, and samples 34 to 59 are the
        // rest before the next pair.
        Assert.Equal(1f, scales[16], 4);
        Assert.Equal(1.1f, scales.Skip(17).Take(17).Max(), 4);
        Assert.All(scales.Skip(34).Take(26), scale => Assert.Equal(1f, scale, 4));
        Assert.Equal(1.1f, scales.Skip(60).Max(), 4);
        Assert.InRange(scales.Min(), 1f, 1.1f);
    }

    [Fact]
    public void ShakingMovesWithinTheMagnitudeAfterTheDelayThenPutsTheObjectBackAndGoes()
    {
        GameObject go = new GameObject("shaken");
        go.transform.position = new Vector3(1f, 2f, 3f);
        GHTool.Shake(go, new Vector3(0.5f, 0.25f, 0f), 0f, 0.5f, 0.2f);
        // At 0.15 s the object has not moved; over the next 30 frames every offset stays within
        // the x and y magnitude with z unchanged and more than five differ, and 0.3 s later it is
        // back in place with its ShakingScript removed.
        Wait(0.15f);
        Assert.Equal(new Vector3(1f, 2f, 3f), go.transform.position);
        HashSet<Vector3> seen = new HashSet<Vector3>();
        for (int i = 0; i < 30; i++)
        {
            Frames(1);
            Vector3 offset = go.transform.position - new Vector3(1f, 2f, 3f);
            Assert.True(Mathf.Abs(offset.x) <= 0.5f && Mathf.Abs(offset.y) <= 0.25f && offset.z == 0f);
            seen.Add(offset);
        }
        Assert.True(seen.Count > 5);
        Wait(0.3f);
        Assert.Equal(new Vector3(1f, 2f, 3f), go.transform.position);
        Assert.Null(go.GetComponent<ShakingScript>());
    }

    [Fact]
    public void NextEnemyPicksOnlyGroupsWhoseLevelRangeHoldsTheLevel()
    {
        EnemyPool pool = new GameObject("pool").AddComponent<EnemyPool>();
        pool.enemies = SpawnController.instance.spawnGroups.Select(g => g.gameObject).ToList();
        // Capping the first group at level 2 leaves it out at level 3; with the seed fixed, 300
        // picks per level are expected to reach every fitting group and no other.
        SpawnController.instance.spawnGroups[0].maxLevel = 2;
        string[] all = SpawnController.instance.spawnGroups.Select(g => g.name).ToArray();
        for (int level = 1; level <= 3; level++)
        {
            HashSet<string> picked = new HashSet<string>();
            for (int i = 0; i < 300; i++)
            {
                picked.Add(pool.NextEnemy(level).name);
            }
            string[] unfit = level == 1 ? new[] { "SteamRoller 1x", "ShootSpreadTank" } : level == 2 ? new[] { "ShootSpreadTank" } : new[] { "DriveStraightCars" };
            Assert.Equal(all.Except(unfit).OrderBy(n => n), picked.OrderBy(n => n));
        }
    }
}
