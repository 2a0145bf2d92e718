// Stand-in for UnityEngine.Input, Touch and TouchScreenKeyboard (Unity 4): touches and keys fed by the host (Headless.Engine).
using System.Collections.Generic;

namespace UnityEngine
{
  public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

  public enum KeyCode { None = 0, Escape = 27 }

  public struct Touch
  {
    public int fingerId { get; internal set; }
    public Vector2 position { get; internal set; }
    public Vector2 deltaPosition { get; internal set; }
    public float deltaTime { get; internal set; }
    public TouchPhase phase { get; internal set; }
  }

  public static class Input
  {
    internal static Touch[] s_touches = new Touch[0];
    internal static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();

    public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }
    public static int touchCount { get { return s_touches.Length; } }
    public static Touch GetTouch(int index) { return s_touches[index]; }
    public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }
  }

  public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

  /// <summary>The on-screen keyboard: the host types its text and closes it (Headless.Engine.Type).</summary>
  public class TouchScreenKeyboard
  {
    internal static TouchScreenKeyboard s_open;

    public string text;
    public bool active;
    public bool done;

    public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert)
    {
      s_open = new TouchScreenKeyboard { text = text ?? "", active = true };
      System.Console.WriteLine("[keyboard] open");
      return s_open;
    }
  }
}
