// Stand-in for 2D Toolkit's tk2dSpriteDefinition: one named sprite of a collection, with its size
// in world units (no texture; the art is blank).
using UnityEngine;

public class tk2dSpriteDefinition
{
    public string name;
    public Vector3 size;

    public tk2dSpriteDefinition(string name, Vector3 size)
    {
        this.name = name;
        this.size = size;
    }
}
