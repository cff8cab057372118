// Stand-in for 2D Toolkit's tk2dSpriteCollectionData: the list of sprite definitions a sprite picks
// from by index. Built in code, e.g. new tk2dSpriteCollectionData(("Blank", 1, 1), ("MainCar", 1, 2)).
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteCollectionData
{
    public List<tk2dSpriteDefinition> spriteDefinitions = new List<tk2dSpriteDefinition>();

    public tk2dSpriteCollectionData(params (string name, float width, float height)[] entries)
    {
        foreach (var entry in entries)
        {
            Add(entry.name, entry.width, entry.height);
        }
    }

    // Adds a definition and returns its index.
    public int Add(string name, float width, float height)
    {
        spriteDefinitions.Add(new tk2dSpriteDefinition(name, new Vector3(width, height, 0f)));
        return spriteDefinitions.Count - 1;
    }

    // The index of the named definition, or -1 when there is none.
    public int IndexOf(string name)
    {
        return spriteDefinitions.FindIndex(d => d.name == name);
    }

    // The definition at an index, or null when there is none.
    public tk2dSpriteDefinition Get(int id)
    {
        return id >= 0 && id < spriteDefinitions.Count ? spriteDefinitions[id] : null;
    }
}
