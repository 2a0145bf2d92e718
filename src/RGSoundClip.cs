using UnityEngine;

/// <summary>
/// Each clip wraps one AudioSource on its own GameObject. Awake disables the component, so Update
/// runs only while Fade has switched it on.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class RGSoundClip : MonoBehaviour {
	// Basic AudioSource Components
	protected string m_soundName;
	protected AudioSource m_source;
	protected GameObject m_cachedGameobject;
	private float m_volume;
	protected bool m_loop;
	protected bool m_paused;
	
	// Fade utilities
	private float m_targetFadeVolume;   // the volume when fading is over
	private float m_fadeSpeed;          // amount of volume to add per second
	private bool m_isFading;
	private bool m_cleanUpOnFadeOut;
	private SoundManagerDelegate m_onFadeFinished;
	
	// on sound finished playing
	protected SoundManagerDelegate m_onFinishedPlaying;
	
	public string Name {
		get { return m_soundName; }
		// Name, Source and CachedGameobject are set once. Later assignments are ignored after a
		// value exists; for Name, after it is non-empty.
		set { if (string.IsNullOrEmpty(m_soundName)) m_soundName = value; }
	}
	
	public AudioSource Source {
		get { return m_source; }
		set { if (m_source == null) m_source = value; }
	}
	
	public GameObject CachedGameobject {
		get { return m_cachedGameobject; }
		set { if (m_cachedGameobject == null) m_cachedGameobject = value; }
	}
	
	public float Volume {
		get { return m_volume; }
		set {
			// Volume is clamped to 0..1, so a fade step past 0 or 1 stays in range. The source is
			// only touched once it has been assigned.
			m_volume = Mathf.Clamp(value, 0.0f, 1.0f);
			if (m_source != null) UpdateVolume();
		}
	}
	
	public bool Loop {
		get { return m_loop; }
		set {
			m_loop = value;
			if (m_source != null) m_source.loop = m_loop;
		}
	}
	
	protected virtual void Awake() {
		enabled = false;
	}
	
	private void Update() {
		if (m_isFading) {
			// For example, fading from 1 to 0 over 2 s gives a speed of -0.5. At 60 fps each frame
			// then lowers the volume by about 0.0083.
			Volume += m_fadeSpeed * Time.deltaTime;
			// A step that reaches or passes the target snaps the volume to the target and ends the
			// fade (Volume is clamped, so a fade to 0 or 1 only ever reaches it).
			if (((m_fadeSpeed < 0.0f) && (Volume <= m_targetFadeVolume))
				|| ((m_fadeSpeed > 0.0f) && (Volume >= m_targetFadeVolume))) {
				
				Volume = m_targetFadeVolume;
				m_isFading = false;
				enabled = false;
				
				// The callback is cleared after one call, so a later fade does not fire it again.
				if (m_onFadeFinished != null) {
					m_onFadeFinished();
					m_onFadeFinished = null;
				}
				if (m_cleanUpOnFadeOut) Stop(true);
			}
		} else {
			enabled = false;
		}
	}
	
	/// <summary>
	/// Mute is derived from the source's already computed volume. Subclasses must set
	/// m_source.volume before calling this base method.
	/// </summary>
	public virtual void UpdateVolume() {
		// if the volume == 0, mute it so it does not waste CPU
		if (Mathf.Approximately(m_source.volume, 0.0f)) {
			m_source.mute = true;
		} else {
			m_source.mute = false;
		}
	}
	
	// these two methods do not work if spawned on runtime !!!
	public void Play() {
		// make sure we do not try to play twice
		if (IsPlaying()) return;
		
		// if reseted
		if (!m_loop && !m_paused) {
			// The finish watcher is started only for a fresh non-looping play. When resuming from
			// pause, the running watcher is kept.
			StopAllCoroutines();
			StartCoroutine(CheckIsPlaying());
		}
		
		// Only a fresh start rewinds the source. A resume continues from the paused position.
		bool wasPaused = m_paused;
		m_paused = false;
		
		// stop and play again to simulate the replay effect
		if (!wasPaused) m_source.Stop();
		m_source.Play();
	}
	
	public void Play(SoundManagerDelegate onFinishedPlaying) {
		// make sure we do not try to play twice
		if (IsPlaying()) return;
		
		// The callback is stored before Play so the watcher started there can fire it.
		m_onFinishedPlaying = onFinishedPlaying;
		Play();
	}
	
	protected virtual System.Collections.IEnumerator CheckIsPlaying() {
	    // The watcher waits one clip length, then polls every 0.25 s. Completion can therefore be
	    // reported up to a quarter second late.
	    yield return new WaitForSeconds(m_source.clip.length);
	    while (true) {
	        if (!IsPlaying() && !m_paused) {
	            Stop(false);
				if (m_onFinishedPlaying != null) {
					m_onFinishedPlaying();
					m_onFinishedPlaying = null;
				}
	            break;
	        }
	        yield return new WaitForSeconds(0.25f);
	    }
	}
	
	public bool IsPlaying() {
		return m_source.isPlaying;
	}
	
	public void Pause() {
		m_source.Pause();
		m_paused = true;
	}
	
	public virtual void Stop(bool cleanup) {
	}
	
	public void FadeIn(float time) {
		FadeTo(time, 1.0f, null);
	}
	
	public void FadeIn(float time, SoundManagerDelegate onFadeFinished) {
		FadeTo(time, 1.0f, onFadeFinished);
	}
	
	public void FadeOut(float time, bool cleanUp) {
		FadeTo(time, 0.0f, null);
		m_cleanUpOnFadeOut = cleanUp;
	}
	
	public void FadeOut(float time, bool cleanUp, SoundManagerDelegate onFadeFinished) {
		FadeTo(time, 0.0f, onFadeFinished);
		m_cleanUpOnFadeOut = cleanUp;
	}
	
	public void FadeTo(float time, float volume, SoundManagerDelegate onFadeFinished) {
		Fade(time, Volume, volume, onFadeFinished);
	}
	
	public void FadeFromTo(float time, float fromVolume, float toVolume, SoundManagerDelegate onFadeFinished) {
		Fade(time, fromVolume, toVolume, onFadeFinished);
	}
	
	// private instantiate
	private void Fade(float time, float from, float to, SoundManagerDelegate onFadeFinished) {
		// only fade when Playing
		if (!IsPlaying()) return;
		
		Volume = from;
		// Callbacks are combined with +=, so callbacks from earlier unfinished fades stay attached
		// and fire together.
		m_onFadeFinished += onFadeFinished; 
		m_cleanUpOnFadeOut = false;
		
		m_targetFadeVolume = to;
		// Example: from 0.2 to 0.8 over 3 s gives a speed of 0.2 volume per second.
		m_fadeSpeed = (to - from) / time;
		m_isFading = true;
		enabled = true;
	}
}
