// Stand-in for 2D Toolkit's tk2dSprite: a renderer showing one sprite of a collection. Nothing is
// drawn; it keeps the sprite id, scale and color, and answers bounds from the definition's size.
using UnityEngine;

public class tk2dSprite : Renderer
{
    public tk2dSpriteCollectionData Collection;
    public int spriteId;

    [SerializeField]
    private Vector3 _scale = Vector3.one;
    [SerializeField]
    private Color _color = Color.white;

    public Vector3 scale
    {
        get { return _scale; }
        set { _scale = value; }
    }

    public Color color
    {
        get { return _color; }
        set { _color = value; }
    }

    // 0 when the name is missing, so index 0 of a collection should be a placeholder sprite.
    public int GetSpriteIdByName(string spriteName)
    {
        int id = Collection != null ? Collection.IndexOf(spriteName) : -1;
        return id < 0 ? 0 : id;
    }

    public void SetSprite(int id)
    {
        if (Collection == null || Collection.Get(id) == null)
        {
            Debug.LogWarning("tk2dSprite " + name + ": no sprite with id " + id);
            return;
        }
        spriteId = id;
    }

    public void SetSprite(string spriteName)
    {
        int id = Collection != null ? Collection.IndexOf(spriteName) : -1;
        if (id < 0)
        {
            Debug.LogWarning("tk2dSprite " + name + ": no sprite named " + spriteName);
            return;
        }
        spriteId = id;
    }

    public tk2dSpriteDefinition GetCurrentSpriteDef()
    {
        return Collection != null ? Collection.Get(spriteId) : null;
    }

    // Centred at zero; size is the definition's size times scale.
    public Bounds GetBounds()
    {
        tk2dSpriteDefinition def = GetCurrentSpriteDef();
        return new Bounds(Vector3.zero, def != null ? Vector3.Scale(def.size, _scale) : Vector3.zero);
    }
}
