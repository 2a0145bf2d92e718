// Host side of the headless Unity 4 stand-in: each frame, overlapping enabled box colliders on active objects get
// OnTriggerEnter/Stay/Exit (OnCollision* when neither is a trigger) on every script of both objects. Boxes are
// compared in x and y (the play field is flat).
using System.Collections.Generic;
using UnityEngine;

namespace Headless
{
  internal static class Triggers
  {
    private static Dictionary<long, Collider[]> s_touching = new Dictionary<long, Collider[]>();
    private static readonly Dictionary<Collider, int> s_ids = new Dictionary<Collider, int>();

    private struct Box
    {
      public Collider Collider;
      public int Id;
      public float MinX, MaxX, MinY, MaxY;
    }

    // The game's layer collision matrix (a Unity project setting, not in the scripts): layers below 8 meet every
    // layer; 8 player hit box, 9 player pickup collider, 10 player bullets, 11 enemies, 12 enemy bullets, 13 pickups,
    // 14 specials meet only these pairs.
    private static readonly int[,] s_meets = { { 8, 11 }, { 8, 12 }, { 9, 13 }, { 10, 11 }, { 14, 11 }, { 14, 12 } };

    private static bool Meet(int a, int b)
    {
      if (a < 8 || b < 8) return true;
      for (int i = 0; i < s_meets.GetLength(0); i++)
        if ((s_meets[i, 0] == a && s_meets[i, 1] == b) || (s_meets[i, 0] == b && s_meets[i, 1] == a)) return true;
      return false;
    }

    public static void Clear()
    {
      s_touching.Clear();
      s_ids.Clear();
    }

    private static bool Live(Collider c)
    {
      return !c.m_destroyed && c.m_enabled && c.gameObject.activeInHierarchy;
    }

    public static void Step()
    {
      List<Box> boxes = new List<Box>();
      foreach (GameObject go in Engine.SceneObjects())
      {
        if (!go.activeInHierarchy) continue;
        foreach (Component comp in go.m_components)
        {
          Collider c = comp as Collider;
          if (c == null || !Live(c)) continue;
          int id;
          if (!s_ids.TryGetValue(c, out id)) s_ids[c] = id = s_ids.Count + 1;
          Bounds b = c.bounds;
          boxes.Add(new Box { Collider = c, Id = id, MinX = b.min.x, MaxX = b.max.x, MinY = b.min.y, MaxY = b.max.y });
        }
      }
      boxes.Sort((a, b) => a.MinX.CompareTo(b.MinX));

      Dictionary<long, Collider[]> now = new Dictionary<long, Collider[]>();
      for (int i = 0; i < boxes.Count; i++)
      {
        for (int j = i + 1; j < boxes.Count && boxes[j].MinX <= boxes[i].MaxX; j++)
        {
          Box a = boxes[i], b = boxes[j];
          if (a.MinY > b.MaxY || b.MinY > a.MaxY || a.Collider.gameObject == b.Collider.gameObject) continue;
          if (!Meet(a.Collider.gameObject.layer, b.Collider.gameObject.layer)) continue;
          if (a.Id > b.Id) { Box t = a; a = b; b = t; }
          now[((long)a.Id << 32) | (uint)b.Id] = new[] { a.Collider, b.Collider };
        }
      }

      Dictionary<long, Collider[]> before = s_touching;
      s_touching = now;
      foreach (KeyValuePair<long, Collider[]> p in now)
        Notify(p.Value[0], p.Value[1], before.ContainsKey(p.Key) ? "Stay" : "Enter");
      foreach (KeyValuePair<long, Collider[]> p in before)
        if (!now.ContainsKey(p.Key) && Live(p.Value[0]) && Live(p.Value[1])) Notify(p.Value[0], p.Value[1], "Exit");
    }

    private static void Notify(Collider a, Collider b, string phase)
    {
      bool trigger = a.isTrigger || b.isTrigger;
      Send(a, b, trigger, phase);
      Send(b, a, trigger, phase);
    }

    private static void Send(Collider self, Collider other, bool trigger, string phase)
    {
      object arg = trigger ? (object)other : new Collision { collider = other };
      self.gameObject.SendMessage((trigger ? "OnTrigger" : "OnCollision") + phase, arg, SendMessageOptions.DontRequireReceiver);
    }
  }
}
