// Stand-in for Unity 4 rendering: renderers, sprites, textures, materials and shaders. Nothing is drawn; art is a blank placeholder.
namespace UnityEngine
{
  public class Renderer : Component
  {
    [SerializeField] internal bool m_enabled = true;
    private Material m_material;
    public Material sharedMaterial;

    public bool enabled { get { return m_enabled; } set { m_enabled = value; } }

    /// <summary>The renderer's own copy of its shared material, made on first use as in Unity.</summary>
    public Material material
    {
      get
      {
        if (m_material == null) m_material = sharedMaterial != null ? new Material(sharedMaterial) : new Material(Shader.Find("Sprites/Default"));
        return m_material;
      }
      set { m_material = value; }
    }
  }

  public class SpriteRenderer : Renderer
  {
    public Sprite sprite;
    public Color color = Color.white;
  }

  public class TrailRenderer : Renderer { }

  /// <summary>Placeholder art: a blank 100x100 texture of its own.</summary>
  public class Texture : Object
  {
    public virtual int width { get { return 100; } }
    public virtual int height { get { return 100; } }
  }

  public class Texture2D : Texture { }

  public class Sprite : Object
  {
    private Texture2D m_texture;

    public Texture2D texture
    {
      get
      {
        if (m_texture == null) m_texture = new Texture2D { name = name };
        return m_texture;
      }
    }

    public Rect rect { get { return new Rect(0, 0, texture.width, texture.height); } }
    public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(texture.width, texture.height, 0)); } }
  }

  public class Shader : Object
  {
    public static Shader Find(string name) { return new Shader { name = name }; }
  }

  public class Material : Object
  {
    public Shader shader;
    public Texture mainTexture;
    public Vector2 mainTextureOffset;
    public Color color = Color.white;

    public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }

    public Material(Material source)
    {
      shader = source.shader;
      mainTexture = source.mainTexture;
      mainTextureOffset = source.mainTextureOffset;
      color = source.color;
      name = source.name;
    }

    // Shader properties draw nothing here.
    public void SetFloat(string propertyName, float value) { }
  }
}
