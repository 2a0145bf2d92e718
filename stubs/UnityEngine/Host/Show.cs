// Host side of the headless Unity 4 stand-in: what a player would see (active level, visible texts, sprites and
// buttons with their screen positions), and taps on a named object.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Headless
{
  public static class Show
  {
    private static string Where(GameObject go)
    {
      Camera cam = Camera.main;
      Vector3 p = go.transform.position;
      if (cam != null) p = cam.WorldToScreenPoint(p);
      return "(" + Mathf.RoundToInt(p.x) + ", " + Mathf.RoundToInt(p.y) + ")";
    }

    private static bool Visible(Color c) { return c.a > 0.01f; }

    /// <summary>One line for the level, then one for each visible text, sprite and button, in scene order.</summary>
    public static string Screen()
    {
      StringBuilder sb = new StringBuilder();
      sb.AppendLine("level " + Engine.LevelName);
      foreach (GameObject go in Engine.SceneObjects())
      {
        if (!go.activeInHierarchy) continue;
        Renderer r = go.GetComponent<Renderer>();
        bool shown = r == null || r.enabled;
        foreach (Component c in go.m_components)
        {
          if (c is tk2dTextMesh && shown && ((tk2dTextMesh)c).enabled && Visible(((tk2dTextMesh)c).color) && !string.IsNullOrEmpty(((tk2dTextMesh)c).text))
            sb.AppendLine("text   " + go.name + " " + Where(go) + " \"" + ((tk2dTextMesh)c).text.Replace("\n", "\\n") + "\"");
          else if (c is SpriteRenderer && ((SpriteRenderer)c).enabled && ((SpriteRenderer)c).sprite != null && Visible(((SpriteRenderer)c).color))
            sb.AppendLine("sprite " + go.name + " " + Where(go));
          else if (c is tk2dBaseSprite && shown && ((tk2dBaseSprite)c).enabled && Visible(((tk2dBaseSprite)c).color))
            sb.AppendLine("sprite " + go.name + " " + Where(go));
          else if (c is RGButton)
            sb.AppendLine("button " + go.name + " " + Where(go) + (((RGButton)c).enabled ? "" : " (disabled)"));
        }
      }
      return sb.ToString();
    }

    /// <summary>The screen point of the named active object (its collider's centre if it has one), preferring buttons.</summary>
    public static Vector2? PointOf(string name)
    {
      GameObject best = null;
      foreach (GameObject go in Engine.SceneObjects())
      {
        if (go.name != name || !go.activeInHierarchy) continue;
        if (best == null || (go.GetComponent<RGButton>() != null && go.GetComponent<RGButton>().enabled)) best = go;
      }
      if (best == null || Camera.main == null) return null;
      Collider col = best.GetComponent<Collider>();
      return (Vector2)Camera.main.WorldToScreenPoint(col != null ? col.bounds.center : best.transform.position);
    }

    /// <summary>Finger 0 down at the named object, up one frame later; false if no such object is shown.</summary>
    public static bool Tap(string name)
    {
      Vector2? p = PointOf(name);
      if (p == null) return false;
      Engine.TouchDown(0, p.Value.x, p.Value.y);
      Engine.Step();
      Engine.TouchUp(0);
      Engine.Step();
      return true;
    }
  }
}
