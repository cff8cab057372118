/*
 * Starts a round from the Start button and steers the car with touch commands. It checks the car's
 * state, the score, the ground scrolling, enemies appearing, the tilt sprite and the car's
 * position limits.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Starting a round and steering the car.
/// </summary>
public class RoundTests : GameTest
{
    [Fact]
    public void StartButtonStartsARoundThatScrollsScoresAndSpawns()
    {
        float groundY = StageController.instance.groundSprites[0].transform.position.y;
        // An empty reply means the press was accepted.
        Assert.Equal("", Command("press Start"));
        Wait(5f);

        Assert.Equal(CharacterState.Simulating, Character.instance.characterState);
        Assert.True(StageController.instance.IsPlaying);
        Assert.True(StageController.instance.Score > 0);
        Assert.NotEqual(groundY, StageController.instance.groundSprites[0].transform.position.y);
        Assert.True(Count<Enemy>() > 0);
        Assert.Contains("There is no button Start on screen.", Command("press Start"));
    }

    [Fact]
    public void TheCarHeadsTwoUnitsAboveTheFingerWithinBoundsTiltsAndStopsOnRelease()
    {
        Command("press Start");
        Command("touch 480 480");
        Frames(10);
        tk2dSprite sprite = Character.instance.characterSprite;
        Assert.Equal("CharacterRight", sprite.GetCurrentSpriteDef().name);
        Wait(2f);
        // Touching at 480,480 is expected to bring the car to x 10/3, y 2, and the sprite goes
        // back to normal once sideways movement ends.
        Assert.Equal(new Vector3(10f / 3f, 2f, 0f), Character.instance.transform.position);
        Assert.Equal("CharacterNormal", sprite.GetCurrentSpriteDef().name);

        Command("move 640 480");
        Wait(1f);
        // Moving the finger to 640 is expected to hold the car at x 4.5.
        Assert.Equal(4.5f, Character.instance.transform.position.x, 3);
        Command("move 0 0");
        Frames(10);
        Command("release");
        Vector3 stopped = Character.instance.transform.position;
        Wait(1f);
        Assert.Equal(stopped, Character.instance.transform.position);
        // After release the car stays where it stopped, and the move toward 0,0 is expected to
        // leave it above x -4.5 and y -8.
        Assert.True(stopped.x > -4.5f && stopped.y > -8f);
    }
}
