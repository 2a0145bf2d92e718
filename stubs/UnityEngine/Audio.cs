// Stand-in for Unity 4 sound: an AudioSource plays placeholder clips silently, keeping time, loop and volume.
namespace UnityEngine
{
  /// <summary>Placeholder sound with a short nominal length.</summary>
  public class AudioClip : Object
  {
    public float length { get { return 1f; } }
  }

  public class AudioListener : Behaviour { }

  public class AudioSource : Behaviour
  {
    public AudioClip clip;
    public float volume = 1f;
    public bool loop;
    public bool mute;
    public bool playOnAwake = true;
    private bool m_playing;
    private float m_time;

    public bool isPlaying { get { return m_playing; } }
    public float time { get { return m_time; } set { m_time = value; } }

    public void Play()
    {
      m_playing = clip != null;
      m_time = 0f;
    }

    public void Stop() { m_playing = false; m_time = 0f; }
    public void Pause() { m_playing = false; }

    /// <summary>Advanced by the engine once a frame.</summary>
    internal void Advance(float deltaTime)
    {
      if (!m_playing) return;
      m_time += deltaTime;
      if (m_time >= clip.length)
      {
        if (loop) m_time -= clip.length;
        else Stop();
      }
    }
  }

  /// <summary>Placeholder particles: alive for a nominal second after Play, or until stopped when looping.</summary>
  public class ParticleSystem : Component
  {
    public bool loop;
    public float duration = 1f;
    private bool m_playing;
    private float m_time;

    public bool isPlaying { get { return m_playing; } }

    public void Play(bool withChildren) { m_playing = true; m_time = 0f; }
    public void Play() { Play(true); }
    public void Stop(bool withChildren) { m_playing = false; }
    public void Stop() { Stop(true); }
    public bool IsAlive(bool withChildren) { return m_playing; }

    internal void Advance(float deltaTime)
    {
      if (!m_playing) return;
      m_time += deltaTime;
      if (!loop && m_time >= duration) m_playing = false;
    }
  }
}
