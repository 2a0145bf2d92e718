// Stand-in for Unity 4's 3-D physics as the game uses it: box colliders whose overlaps the engine reports each frame (Headless.Triggers).
namespace UnityEngine
{
  public class Collider : Component
  {
    [SerializeField] internal bool m_enabled = true;
    public bool isTrigger;

    public bool enabled { get { return m_enabled; } set { m_enabled = value; } }

    /// <summary>The world-space box of the collider.</summary>
    public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
  }

  public class BoxCollider : Collider
  {
    public Vector3 center = Vector3.zero;
    public Vector3 size = Vector3.one;

    public override Bounds bounds
    {
      get
      {
        Vector3 s = Vector3.Scale(size, transform.lossyScale);
        return new Bounds(transform.TransformPoint(center), new Vector3(System.Math.Abs(s.x), System.Math.Abs(s.y), System.Math.Abs(s.z)));
      }
    }
  }

  public class Collision
  {
    public Collider collider { get; internal set; }
    public GameObject gameObject { get { return collider.gameObject; } }
    public Transform transform { get { return collider.transform; } }
  }
}
