using UnityEngine;

// fx clip can either be one-shot or part of a pool
public class RGSoundFXClip : RGSoundClip {
	// identify if the clip is pooled, if not, it is one-shot clip
	// only pooled clip will be stored in the RGPool
	private bool m_pooled;
	private RGPooledObject m_soundPoolObject;
	
	public bool Pooled {
		get { return m_pooled; }
		set { m_pooled = value; }
	}
	
	public bool IsOneShot {
		get { return !m_pooled; }
	}
	
	protected override void Awake() {
		base.Awake();
		
		m_soundPoolObject = GetComponent<RGPooledObject>();
	}
	
	public override void UpdateVolume() {
		// Effective volume is clip × SFX × global. For example, 0.5 × 0.8 × 1.0 gives 0.4.
		m_source.volume = Volume * RGSoundManager.GlobalSFXVolume * RGSoundManager.GlobalVolume;
		base.UpdateVolume();
	}
	
	protected override System.Collections.IEnumerator CheckIsPlaying() {
	    yield return new WaitForSeconds(m_source.clip.length);
	    while (true) {
	        if (!IsPlaying() && !m_paused) {
	            // On a natural finish, one-shot clips destroy themselves and pooled clips go back
	            // to their pool.
	            Stop(IsOneShot);
				if (m_onFinishedPlaying != null) {
					m_onFinishedPlaying();
					m_onFinishedPlaying = null;
				}
	            break;
	        }
	        yield return new WaitForSeconds(0.25f);
	    }
	}
	
	/// <summary>
	/// Pooled clips always return to their pool, whatever cleanup is. One-shot clips are destroyed
	/// only when cleanup is true. Every clip leaves the active list, which frees a slot under
	/// TotalSFXLimit.
	/// </summary>
	public override void Stop(bool cleanup) {
		m_source.Stop();
		
		// after finished, unspawn and recalculate
		if (m_pooled) RGSoundManager.Unspawn(m_soundPoolObject);
		
		// destroy oneshot clips
		if (!m_pooled && cleanup) Destroy(CachedGameobject);
		
		// remove from list
		RGSoundManager.RemoveSFXFromActiveList(this);
	}
}
