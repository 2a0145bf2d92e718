// Stand-in for UnityEngine.Time and Screen (Unity 4): a fixed frame of 1/60 s of game time; a 960x640 screen.
namespace UnityEngine
{
  public static class Time
  {
    public const float FrameTime = 1f / 60f;

    public static float deltaTime { get { return FrameTime; } }
    public static float time { get; internal set; }
    public static int frameCount { get; internal set; }
  }

  public static class Screen
  {
    public static int width { get { return 960; } }
    public static int height { get { return 640; } }
    public static int sleepTimeout { get; set; }
  }

  public static class SleepTimeout
  {
    public const int NeverSleep = -1;
  }
}
