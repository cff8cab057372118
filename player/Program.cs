// The start: builds the scene, then runs the game from typed commands, one a line (see README).
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Runs the game from standard input, one command per line. Main builds the scene, runs one frame
/// and then passes each line to Run until input ends or Run returns false for quit. press, touch,
/// move, release and key act and then run exactly one frame, wait runs many frames, and show only
/// prints. FindButton and Show read EngineLoop.Objects, and Show also reads EngineLoop.playing.
/// </summary>
public static class Program
{
    public static void Main()
    {
        GameScene.Build();
        // One frame runs before the first command is read.
        EngineLoop.Step();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Echoed only when input comes from a redirect, so the output reads as a transcript.
            if (Console.IsInputRedirected)
            {
                Console.WriteLine("> " + line);
            }
            if (!Run(line, Console.Out))
            {
                break;
            }
        }
    }

    /// <summary>
    /// Carries out one command; false for quit. Input commands run one frame so the game sees them.
    /// </summary>
    public static bool Run(string line, TextWriter output)
    {
        // The line is split on spaces with empty entries dropped, so a blank line does nothing and
        // runs no frame.
        string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return true;
        }
        switch (words[0])
        {
            case "press":
                // A missing name becomes the empty string. The error path returns without running
                // a frame.
                tk2dButton button = FindButton(words.Length > 1 ? words[1] : string.Empty);
                if (button == null)
                {
                    output.WriteLine("There is no button " + (words.Length > 1 ? words[1] : string.Empty) + " on screen.");
                    return true;
                }
                button.Tap();
                break;
            case "touch":
                // Coordinates come from Point; missing ones become 0.
                Input.Touch(Point(words));
                break;
            case "move":
                Input.Move(Point(words));
                break;
            case "release":
                Input.Release();
                break;
            case "key":
                Input.PressKey(words.Length > 1 ? words[1] : string.Empty);
                break;
            case "wait":
                // A missing argument means 1 second. The frame count is seconds / FrameTime
                // rounded by Math.Round, which rounds .5 to even. Zero, negative or unparsable
                // values run no frame.
                float seconds = words.Length > 1 ? Number(words[1]) : 1f;
                for (int i = 0; i < Math.Round(seconds / EngineLoop.FrameTime); i++)
                {
                    EngineLoop.Step();
                }
                return true;
            case "show":
                // Prints the state without running a frame.
                Show(output);
                return true;
            case "quit":
                return false;
            default:
                output.WriteLine("Commands: press NAME, touch X Y, move X Y, release, key K, wait S, show, quit.");
                return true;
        }
        // Only press, touch, move, release and key reach this line, and each runs one frame.
        EngineLoop.Step();
        return true;
    }

    private static tk2dButton FindButton(string name)
    {
        // Needs an exact name match on an object active in hierarchy. The first match in
        // EngineLoop.Objects wins.
        foreach (GameObject go in EngineLoop.Objects)
        {
            tk2dButton button = go.GetComponent<tk2dButton>();
            if (button != null && go.name == name && go.activeInHierarchy)
            {
                return button;
            }
        }
        return null;
    }

    /// <summary>
    /// The screen: each active text, each active button, each active sprite's object and position,
    /// and the clip of each sound playing.
    /// </summary>
    public static void Show(TextWriter output)
    {
        // Three separate passes keep texts, then buttons, then sprites grouped in the output.
        foreach (GameObject go in EngineLoop.Objects)
        {
            SpriteText text = go.GetComponent<SpriteText>();
            if (text != null && go.activeInHierarchy)
            {
                output.WriteLine("text " + go.name + ": " + text.Text);
            }
        }
        string buttons = string.Empty;
        foreach (GameObject go in EngineLoop.Objects)
        {
            if (go.GetComponent<tk2dButton>() != null && go.activeInHierarchy)
            {
                buttons += " " + go.name;
            }
        }
        output.WriteLine("buttons:" + buttons);
        foreach (GameObject go in EngineLoop.Objects)
        {
            tk2dSprite sprite = go.GetComponent<tk2dSprite>();
            // Button objects also carry a sprite, which GameScene.Button adds, so they are left
            // out here and listed only under buttons.
            if (sprite != null && sprite.enabled && go.activeInHierarchy && go.GetComponent<tk2dButton>() == null)
            {
                tk2dSpriteAnimator animator = go.GetComponent<tk2dSpriteAnimator>();
                // An animator with a current clip gives the clip's name; otherwise the current
                // sprite definition's name is shown.
                string shown = animator != null && animator.currentClip != null ? animator.currentClip : sprite.GetCurrentSpriteDef().name;
                output.WriteLine("sprite " + Path(go.transform) + " [" + shown + "] at " + go.transform.position);
            }
        }
        string sounds = string.Empty;
        foreach (AudioSource source in EngineLoop.playing)
        {
            sounds += " " + source.clip.name;
        }
        output.WriteLine("sounds:" + sounds);
    }

    private static string Path(Transform t)
    {
        // Builds the path recursively from the root, for example Character/CarSprite.
        return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
    }

    private static Vector2 Point(string[] words)
    {
        return new Vector2(words.Length > 1 ? Number(words[1]) : 0f, words.Length > 2 ? Number(words[2]) : 0f);
    }

    private static float Number(string word)
    {
        float value;
        // Invariant culture makes "1.5" parse the same in every locale. Anything unparsable
        // becomes 0.
        return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0f;
    }
}
