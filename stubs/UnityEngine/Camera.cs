// Stand-in for UnityEngine.Camera (Unity 4): one orthographic camera; with orthographicSize 320 a world unit is a pixel of the 960x640 screen.
namespace UnityEngine
{
  public class Camera : Behaviour
  {
    public float orthographicSize = 320f;

    private static Camera s_main;

    /// <summary>The first enabled camera tagged MainCamera on an active object (kept while it stays so).</summary>
    public static Camera main
    {
      get
      {
        if (s_main != null && s_main.enabled && s_main.tag == "MainCamera" && s_main.gameObject.activeInHierarchy) return s_main;
        s_main = null;
        foreach (GameObject go in Headless.Engine.SceneObjects())
        {
          if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
          Camera c = go.GetComponent<Camera>();
          if (c != null && c.enabled) return s_main = c;
        }
        return null;
      }
    }

    private float UnitsPerPixel { get { return orthographicSize * 2f / Screen.height; } }

    public Vector3 ScreenToWorldPoint(Vector3 position)
    {
      Vector3 c = transform.position;
      return new Vector3(c.x + (position.x - Screen.width / 2f) * UnitsPerPixel, c.y + (position.y - Screen.height / 2f) * UnitsPerPixel, c.z + position.z);
    }

    public Vector3 WorldToScreenPoint(Vector3 position)
    {
      Vector3 c = transform.position;
      return new Vector3((position.x - c.x) / UnitsPerPixel + Screen.width / 2f, (position.y - c.y) / UnitsPerPixel + Screen.height / 2f, position.z - c.z);
    }

    public Vector3 WorldToViewportPoint(Vector3 position)
    {
      Vector3 s = WorldToScreenPoint(position);
      return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
    }
  }
}
