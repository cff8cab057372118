using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in is shared state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds the start's scene in a fresh working directory (where the save file goes) and runs its
/// first frame; helpers drive it as the start does.
/// </summary>
public abstract class GameTest
{
    protected GameTest()
    {
        string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        Directory.SetCurrentDirectory(folder);
        UnityEngine.Random.seed = 7;
        Build();
    }

    protected static void Build()
    {
        GameScene.Build();
        EngineLoop.Step();
    }

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            EngineLoop.Step();
        }
    }

    protected static void Wait(float seconds)
    {
        Frames((int)Math.Round(seconds / EngineLoop.FrameTime));
    }

    /// <summary>
    /// A start command, as typed; returns what it printed.
    /// </summary>
    protected static string Command(string line)
    {
        StringWriter output = new StringWriter();
        Program.Run(line, output);
        return output.ToString();
    }

    protected static T Get<T>(object target, string field)
    {
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (info != null)
            {
                return (T)info.GetValue(target);
            }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    protected static List<T> All<T>() where T : Component
    {
        return EngineLoop.Objects.Where(o => o.activeInHierarchy && o.GetComponent<T>() != null).Select(o => o.GetComponent<T>()).ToList();
    }

    protected static int Count<T>() where T : Component
    {
        return All<T>().Count;
    }

    protected static T First<T>() where T : Component
    {
        return All<T>().FirstOrDefault();
    }

    protected static SpawnGroupInfo Group(string name)
    {
        return SpawnController.instance.spawnGroups.Find(g => g.name == name);
    }

    /// <summary>
    /// Raises the level through the score, one level a call, as the game does.
    /// </summary>
    protected static void LevelTo(int level)
    {
        while (StageController.instance.Level < level)
        {
            StageController.instance.IncreaseScore(100000);
        }
    }

    /// <summary>
    /// Makes the next pickups all of one type, drops one on the car and lets the car collect it.
    /// </summary>
    protected static void Collect(UpgradeType type)
    {
        foreach (UpgradeController.UpgradeSettings setting in UpgradeController.instance.upgradeSettings)
        {
            setting.minLevel = 1;
            setting.minChance = setting.maxChance = setting.upgradeType == type ? 1f : 0f;
        }
        UpgradeController.instance.LevelUpHandler();
        UnityEngine.Object.Instantiate(UpgradeController.instance.UpgradePrefab, Character.instance.transform.position, Quaternion.identity);
        Frames(2);
    }

    /// <summary>
    /// Spawns the named group of the SpawnController as SpawnController.SpawnNextEnemy does.
    /// </summary>
    protected static GameObject Spawn(string groupName)
    {
        SpawnGroupInfo group = Group(groupName);
        return (GameObject)UnityEngine.Object.Instantiate(group.gameObject, group.spawnPosition, Quaternion.identity);
    }
}
