// Stands in for 2D Toolkit's sprites: tk2dBaseSprite, tk2dSprite, tk2dSlicedSprite and
// tk2dAnimatedSprite. The art is missing, so nothing is drawn: a sprite keeps its collection,
// sprite id, colour and scale, and its bounds are its size times its scale (no size for a sprite
// of a blank collection, the texture region for one made from a texture, the dimensions for a
// sliced sprite).
using System;
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
    public enum Anchor { LowerLeft, LowerCenter, LowerRight, MiddleLeft, MiddleCenter, MiddleRight, UpperLeft, UpperCenter, UpperRight }

    public Color color = Color.white;
    public Vector3 scale = Vector3.one;
    public int spriteId;

    tk2dSpriteCollectionData collection;
    // The sprite's size and the centre of its mesh, in pixels before scale.
    protected Vector2 size;
    protected Vector2 center;

    public bool FlipX
    {
        get { return scale.x < 0; }
        set { scale.x = value ? -Math.Abs(scale.x) : Math.Abs(scale.x); }
    }

    public bool FlipY
    {
        get { return scale.y < 0; }
        set { scale.y = value ? -Math.Abs(scale.y) : Math.Abs(scale.y); }
    }

    protected virtual Vector2 Size
    {
        get { return size; }
    }

    public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
    {
        collection = newCollection;
        spriteId = newSpriteId;
    }

    // -1 when the sprite's collection has no sprite of that name.
    public int GetSpriteIdByName(string name)
    {
        return collection == null ? -1 : collection.GetSpriteIdByName(name);
    }

    // A blank definition when the sprite's collection has none under its id.
    public tk2dSpriteDefinition GetCurrentSpriteDef()
    {
        if (collection != null && spriteId >= 0 && spriteId < collection.spriteDefinitions.Length)
        {
            return collection.spriteDefinitions[spriteId];
        }
        return new tk2dSpriteDefinition { name = string.Empty };
    }

    public Bounds GetBounds()
    {
        Vector2 s = Size;
        return new Bounds(new Vector3(center.x * scale.x, center.y * scale.y, 0),
            new Vector3(Math.Abs(s.x * scale.x), Math.Abs(s.y * scale.y), 0));
    }

    // There is no trimming without art: the same as GetBounds.
    public Bounds GetUntrimmedBounds()
    {
        return GetBounds();
    }

    // Nothing is drawn, so there is no mesh to rebuild.
    public void ForceBuild()
    {
    }
}

public class tk2dSprite : tk2dBaseSprite
{
    // A new object with a sprite the size of the region; the anchor is in pixels from the
    // region's top left corner.
    public static GameObject CreateFromTexture(Texture2D texture, tk2dSpriteCollectionSize size, Rect region, Vector2 anchor)
    {
        GameObject go = new GameObject("Sprite");
        tk2dSprite sprite = go.AddComponent<tk2dSprite>();
        sprite.size = new Vector2(region.width, region.height);
        sprite.center = new Vector2(region.width / 2 - anchor.x, anchor.y - region.height / 2);
        return go;
    }
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
    public Vector2 dimensions = new Vector2(50, 50);

    protected override Vector2 Size
    {
        get { return dimensions; }
    }
}

// A blank clip has no frames: a clip that is played ends on the next frame.
public class tk2dAnimatedSprite : tk2dSprite
{
    public delegate void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId);

    [NonSerialized]
    public AnimationCompleteDelegate animationCompleteDelegate;

    bool playing;

    public void Play()
    {
        playing = true;
    }

    public void SetFrame(int currFrame)
    {
    }

    void Update()
    {
        if (!playing)
        {
            return;
        }
        playing = false;
        if (animationCompleteDelegate != null)
        {
            animationCompleteDelegate(this, 0);
        }
    }
}
