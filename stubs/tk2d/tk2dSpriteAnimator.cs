// Stand-in for 2D Toolkit 2.x animation: tk2dSpriteAnimator, tk2dSpriteAnimation,
// tk2dSpriteAnimationClip and tk2dSpriteAnimationFrame. The art does not exist: a library is a
// blank placeholder answering any clip name or id with a clip of 10 frames (sprite ids 0..9) at
// 30 fps.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteAnimationFrame
{
    public int spriteId;
}

public class tk2dSpriteAnimationClip
{
    public enum WrapMode { Loop, Once }

    public string name = "";
    public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
    public float fps = 30f;
    public WrapMode wrapMode = WrapMode.Loop;
}

/// <summary>Placeholder library: a clip is made on first ask, by name or by id, and kept.</summary>
public class tk2dSpriteAnimation : UnityEngine.Object
{
    private const int NominalFrames = 10;
    private readonly List<tk2dSpriteAnimationClip> m_clips = new List<tk2dSpriteAnimationClip>();

    public tk2dSpriteAnimationClip GetClipByName(string clipName)
    {
        foreach (tk2dSpriteAnimationClip c in m_clips)
            if (c.name == clipName) return c;
        return AddClip(clipName);
    }

    public tk2dSpriteAnimationClip GetClipById(int id)
    {
        if (id < 0) return null;
        while (m_clips.Count <= id) AddClip("Clip" + m_clips.Count);
        return m_clips[id];
    }

    private tk2dSpriteAnimationClip AddClip(string clipName)
    {
        tk2dSpriteAnimationClip clip = new tk2dSpriteAnimationClip { name = clipName, wrapMode = tk2dSpriteAnimationClip.WrapMode.Once };
        clip.frames = new tk2dSpriteAnimationFrame[NominalFrames];
        for (int i = 0; i < NominalFrames; i++) clip.frames[i] = new tk2dSpriteAnimationFrame { spriteId = i };
        m_clips.Add(clip);
        return clip;
    }
}

/// <summary>
/// Plays clips on the sprite of its object: each frame shown sets the sprite's spriteId. Time runs
/// in Update, not while paused. A clip that runs out stops on its last frame and raises
/// AnimationCompleted.
/// Placeholder clips are one-shot, but how the game starts a clip tells its loop flag: the effects
/// it plays with Play() or Play(name) wait for AnimationCompleted, while the idles that start by
/// themselves (playAutomatically) or at a random frame (PlayFromFrame) cycle; Boss21Pattern21, for
/// one, waits for its idle to reach frame 2 again. Those two starts therefore loop the clip.
/// </summary>
public class tk2dSpriteAnimator : MonoBehaviour
{
    [SerializeField] private tk2dSpriteAnimation library;
    public int defaultClipId;
    public bool playAutomatically;
    [NonSerialized] public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

    private tk2dSpriteAnimationClip m_clip;
    private float m_clipTime;
    private int m_frame = -1;
    private bool m_playing;
    private bool m_paused;
    private bool m_loop;
    private tk2dBaseSprite m_sprite;

    /// <summary>An animator given no library gets a placeholder of its own.</summary>
    public tk2dSpriteAnimation Library
    {
        get
        {
            if (library == null) library = new tk2dSpriteAnimation { name = "placeholder library" };
            return library;
        }
        set { library = value; }
    }

    public tk2dSpriteAnimationClip DefaultClip { get { return Library.GetClipById(defaultClipId); } }
    public bool Playing { get { return m_playing; } }

    public bool IsPlaying(string clipName) { return m_playing && m_clip != null && m_clip.name == clipName; }

    /// <summary>Restarts the current clip, or the default clip if none was played yet.</summary>
    public void Play() { Play(m_clip ?? DefaultClip); }

    public void Play(string clipName) { Play(Library.GetClipByName(clipName)); }

    public void Play(tk2dSpriteAnimationClip clip)
    {
        if (clip != null) Begin(clip, 0, clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Loop);
    }

    public void PlayFromFrame(int frame) { Begin(m_clip ?? DefaultClip, frame, true); }

    public void Stop() { m_playing = false; }
    public void Pause() { m_paused = true; }
    public void Resume() { m_paused = false; }

    private void Start()
    {
        if (playAutomatically) Begin(DefaultClip, 0, true);
    }

    private void Update()
    {
        if (!m_playing || m_paused) return;
        int count = m_clip.frames.Length;
        m_clipTime += Time.deltaTime * m_clip.fps;
        int frame = (int)m_clipTime;
        if (m_loop)
        {
            ShowFrame(frame % count);
        }
        else if (frame < count)
        {
            ShowFrame(frame);
        }
        else
        {
            // Stopped before the event, so a handler may start another clip.
            ShowFrame(count - 1);
            m_playing = false;
            if (AnimationCompleted != null) AnimationCompleted(this, m_clip);
        }
    }

    private void Begin(tk2dSpriteAnimationClip clip, int frame, bool loop)
    {
        if (clip == null || clip.frames.Length == 0) return;
        frame = Mathf.Abs(frame) % clip.frames.Length;
        m_clip = clip;
        m_loop = loop;
        m_playing = true;
        m_clipTime = frame;
        m_frame = -1;
        ShowFrame(frame);
    }

    /// <summary>Sets the sprite only when the frame changes, so a spriteId set by code in between stays.</summary>
    private void ShowFrame(int frame)
    {
        if (frame == m_frame) return;
        m_frame = frame;
        if (m_sprite == null) m_sprite = GetComponent<tk2dBaseSprite>();
        if (m_sprite != null) m_sprite.spriteId = m_clip.frames[frame].spriteId;
    }
}
