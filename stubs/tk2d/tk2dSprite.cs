// Stand-in for 2D Toolkit 2.x sprites: tk2dBaseSprite, tk2dSprite, tk2dSlicedSprite,
// tk2dSpriteCollectionData, tk2dSpriteDefinition and tk2dSystem. The art does not exist: a
// collection is a blank placeholder that answers any sprite name or id with a 64x64 sprite.
using System.Collections.Generic;
using UnityEngine;

/// <summary>One sprite of a collection: its bounds (center, size) before the sprite's scale.</summary>
public class tk2dSpriteDefinition
{
    public string name = "";
    public Vector3[] boundsData;
    public Vector3[] untrimmedBoundsData;
    public Material material;
}

/// <summary>
/// Placeholder collection: a sprite name gets a stable id on first ask, and any id in use has a
/// definition of the nominal size. All sprites share one material.
/// </summary>
public class tk2dSpriteCollectionData : Object
{
    private const float NominalSize = 64f;
    private readonly Dictionary<string, int> m_ids = new Dictionary<string, int>();
    private readonly List<tk2dSpriteDefinition> m_definitions = new List<tk2dSpriteDefinition>();
    private Material m_material;

    public int GetSpriteIdByName(string spriteName)
    {
        int id;
        if (!m_ids.TryGetValue(spriteName, out id))
        {
            id = m_definitions.Count;
            m_ids.Add(spriteName, id);
            GetDefinition(id).name = spriteName;
        }
        return id;
    }

    /// <summary>The definition of an id, made on first use; a negative id throws as an index would.</summary>
    internal tk2dSpriteDefinition GetDefinition(int id)
    {
        if (m_material == null) m_material = new Material(Shader.Find("tk2d/BlendVertexColor"));
        while (m_definitions.Count <= id)
        {
            Vector3[] bounds = { Vector3.zero, new Vector3(NominalSize, NominalSize, 0f) };
            m_definitions.Add(new tk2dSpriteDefinition { boundsData = bounds, untrimmedBoundsData = bounds, material = m_material });
        }
        return m_definitions[id];
    }
}

public static class tk2dSystem
{
    public static T LoadResourceByName<T>(string name) where T : Object
    {
        return Resources.Load(name, typeof(T)) as T;
    }
}

/// <summary>
/// A sprite of a collection. Its own scale (negative = flipped) multiplies the sprite's bounds;
/// the transform's scale is not included, as in tk2d. Renders through the object's Renderer.
/// </summary>
[RequireComponent(typeof(Renderer))]
public class tk2dBaseSprite : MonoBehaviour
{
    [SerializeField] private tk2dSpriteCollectionData collection;
    public int spriteId;
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;

    /// <summary>A sprite given no collection gets a placeholder of its own.</summary>
    public tk2dSpriteCollectionData Collection
    {
        get
        {
            if (collection == null) collection = new tk2dSpriteCollectionData { name = "placeholder collection" };
            return collection;
        }
        set { collection = value; }
    }

    public tk2dSpriteDefinition CurrentSprite { get { return Collection.GetDefinition(spriteId); } }

    public bool FlipX
    {
        get { return scale.x < 0f; }
        set { scale.x = value ? -Mathf.Abs(scale.x) : Mathf.Abs(scale.x); }
    }

    public bool FlipY
    {
        get { return scale.y < 0f; }
        set { scale.y = value ? -Mathf.Abs(scale.y) : Mathf.Abs(scale.y); }
    }

    public bool SetSprite(string spriteName)
    {
        spriteId = Collection.GetSpriteIdByName(spriteName);
        return true;
    }

    public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
    {
        Collection = newCollection;
        spriteId = newSpriteId;
        UpdateMaterial();
    }

    public bool SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
    {
        Collection = newCollection;
        SetSprite(spriteName);
        UpdateMaterial();
        return true;
    }

    /// <summary>Local bounds: the sprite's bounds times its own scale.</summary>
    public Bounds GetBounds() { return Scaled(CurrentSprite.boundsData); }

    public Bounds GetUntrimmedBounds() { return Scaled(CurrentSprite.untrimmedBoundsData); }

    private Bounds Scaled(Vector3[] data)
    {
        Vector3 size = data[1];
        return new Bounds(Vector3.Scale(data[0], scale),
                          new Vector3(size.x * Mathf.Abs(scale.x), size.y * Mathf.Abs(scale.y), size.z * Mathf.Abs(scale.z)));
    }

    private void UpdateMaterial()
    {
        Renderer r = renderer;
        if (r != null) r.sharedMaterial = CurrentSprite.material;
    }

    /// <summary>The renderer (added with the sprite) shows the collection's material.</summary>
    protected virtual void Awake()
    {
        Renderer r = renderer;
        if (r != null && r.sharedMaterial == null) UpdateMaterial();
    }
}

public class tk2dSprite : tk2dBaseSprite { }

/// <summary>A stretched sprite; dimensions are its size in pixels.</summary>
public class tk2dSlicedSprite : tk2dBaseSprite
{
    public Vector2 dimensions = new Vector2(50f, 50f);
}
