using System;
using System.Collections.Generic;
using UnityEngine;

// A manager to handle audio sources, provides better control
// Supports background music with crossfading
// Mainly designed for sound effects though.
// SFX this clip can be one-shot or pooled, the settings must be same for pooled
public class RGSoundManager : MonoBehaviour {
	// directory path for music and sfx
	private const string BGM_PATH = "Sounds/BGM/";
	private const string SFX_PATH = "Sounds/SFX/";
	
	// singleton instance
	private static RGSoundManager m_instance;
	
	// sfx pooling
	private Dictionary<string, RGPool> m_soundPools;
	
	// global volume and mute
	private float m_globalVolume = 1.0f;
	private float m_globalVolumeMuteBuffer = 1.0f;
	private float m_globalBGMVolume = 1.0f;
	private float m_globalBGMVolumeMuteBuffer = 1.0f;
	private float m_globalSFXVolume = 1.0f;
	private float m_globalSFXVolumeMuteBuffer = 1.0f;
	
	private bool m_globalMute = false;
	private bool m_globalMuteBGM = false;
	private bool m_globalMuteSFX = false;
	
	// background music
    private RGSoundClip m_BGM;
	
	// cross fade variables
	private RGSoundClip m_newBGM;
	private float m_crossFadeDuration;
	private bool m_isCrossFading;
	private SoundManagerDelegate m_onCrossFade;
	
	// limiting the number of simultaneously played sound
	public int TotalSFXLimit = 30;
	private List<RGSoundFXClip> m_activeSFXList;
	
	// Avoid Monobehaviour.transform
	Transform m_transform;
	
	// see how many instances are in pool
	public bool CountPool = false;
	
	// ----------------------------------------
	// STATIC PROPERTIES
	// ----------------------------------------
	
	// singleton property
	private static RGSoundManager Instance {
		// Created lazily with its own AudioListener on first static access, so any call before a
		// manager exists builds one.
		get {
			if (m_instance == null) {
				GameObject newObj = new GameObject("Sound Manager");
				m_instance = newObj.AddComponent<RGSoundManager>();
				newObj.AddComponent<AudioListener>();
			}
			
			return m_instance;
		}
	}
	
	// Global Volume
	public static float GlobalVolume {
		get { return Instance.m_globalVolume; }
		set {
			// The mute buffer is written too, so unmuting later restores the most recently set
			// volume. Setting a volume while muted replaces the silent 0 directly.
			Instance.m_globalVolume = value;
			Instance.m_globalVolumeMuteBuffer = value;
			UpdateBGMs();
			UpdateSFXs();
		}
	}
	
	// Global Background Volume
	public static float GlobalBGMVolume {
		get { return Instance.m_globalBGMVolume; }
		set {
			Instance.m_globalBGMVolume = value;
			Instance.m_globalBGMVolumeMuteBuffer = value;
			UpdateBGMs();
		}
	}
	
	// Global Sound Effect Volume
	public static float GlobalSFXVolume {
		get { return Instance.m_globalSFXVolume; }
		set {
			Instance.m_globalSFXVolume = value;
			Instance.m_globalSFXVolumeMuteBuffer = value;
			UpdateSFXs();
		}
	}
	
	// Global Mute
	public static bool GlobalMute {
		get { return Instance.m_globalMute; }
		set {
			if (value) {
				// Mute saves the current volume into the buffer and sets it to 0. Unmute copies
				// the buffer back.
				Instance.m_globalVolumeMuteBuffer = Instance.m_globalVolume;
				Instance.m_globalVolume = 0.0f;
			} else {
				Instance.m_globalVolume = Instance.m_globalVolumeMuteBuffer;
			}
			
			Instance.m_globalMute = value;
			UpdateBGMs();
			UpdateSFXs();
		}
	}
	
	// Global Mute Background Music
	public static bool GlobalMuteBGM {
		get { return Instance.m_globalMuteBGM; }
		set {
			if (value) {
				Instance.m_globalBGMVolumeMuteBuffer = Instance.m_globalBGMVolume;
				Instance.m_globalBGMVolume = 0.0f;
			} else {
				Instance.m_globalBGMVolume = Instance.m_globalBGMVolumeMuteBuffer;
			}
			
			Instance.m_globalMuteBGM = value;
			UpdateBGMs();
		}
	}
	
	// Global Mute Sound Effects
	public static bool GlobalMuteSFX {
		get { return Instance.m_globalMuteSFX; }
		set {
			if (value) {
				Instance.m_globalSFXVolumeMuteBuffer = Instance.m_globalSFXVolume;
				Instance.m_globalSFXVolume = 0.0f;
			} else {
				Instance.m_globalSFXVolume = Instance.m_globalSFXVolumeMuteBuffer;
			}
			
			Instance.m_globalMuteSFX = value;
			UpdateSFXs();
		}
	}
	
	// ----------------------------------------
	// MONOBEHAVIOUR
	// ----------------------------------------
	
	private void Awake() {
		// Only the first manager survives. Later duplicates are destroyed at once, before any
		// fields are initialised.
		if (m_instance == null) {
			m_instance = this;
		} else {
			DestroyImmediate(gameObject);
			return;
		}
		
		m_transform = transform;
		m_activeSFXList = new List<RGSoundFXClip>();
		m_soundPools = new Dictionary<string, RGPool>();
		// A manager is made anew after each level load, so it takes the saved mute flags.
		GlobalMuteBGM = SaveDataManager.GeneralData.MuteBGM;
		GlobalMuteSFX = SaveDataManager.GeneralData.MuteSFX;
	}
	
	private void OnDestroy() {
		if (m_instance == this) m_instance = null;
	}
	
	// ----------------------------------------
	// STATIC METHODS
	// ----------------------------------------
	
	public static void Init() {
		// This empties the active list without stopping the clips in it, so they no longer count
		// toward the limit.
		Instance.m_activeSFXList.Clear();
	}
	
	// partial method for instantiating sound, pooled is optional
	private static RGSoundClip InstantiateSound(string pathName, bool loop, bool pooled, bool isBGM) {
		string path;
		
		// set path
		if (isBGM) {
			path = BGM_PATH + pathName;
		} else {
			path = SFX_PATH + pathName;
		}
		
		// The name is the last segment after '/'. For example, "UI/Click" gives "Click". It serves
		// as the clip name and as the pool key.
		string[] splitSlashPath = pathName.Split('/');
		string name = splitSlashPath[splitSlashPath.Length - 1];
		
		// create new game object for sound
		GameObject newObj = new GameObject();
		newObj.transform.position = Vector3.zero;
		
		// create new AudioSource with stored clip data
		AudioSource source = (AudioSource) newObj.AddComponent(typeof(AudioSource));
		// Resources.Load returns null when no AudioClip exists at the path.
		source.clip = (AudioClip) Resources.Load(path, typeof(AudioClip));
		source.playOnAwake = false;
		
		RGSoundClip soundRef;
		
		if (isBGM) {
			// add the RGSoundClip component to control the sound
			soundRef = (RGSoundBGMClip) newObj.AddComponent(typeof(RGSoundBGMClip));
			
			// rename gameobject for debug purpose
			newObj.name = name + " - BGM";
		} else {
			RGSoundFXClip sound = (RGSoundFXClip) newObj.AddComponent(typeof(RGSoundFXClip));
			
			// rename gameobject for debug purpose
			newObj.name = name + " - SFX";
			
			// set activity flag
			sound.Pooled = pooled;
			
			// only pooled object uses this
			if (pooled)
				newObj.AddComponent(typeof(RGPooledObject));
			
			soundRef = sound;
		}
		
		// set shared properties
		soundRef.Source = source;
		soundRef.Name = name;
		soundRef.CachedGameobject = newObj;
		soundRef.Loop = loop;
		soundRef.Volume = 1.0f;
		
		return soundRef;
	}
	
	// used in RGSoundClip when the sfx fire stops
	public static void RemoveSFXFromActiveList(RGSoundFXClip clip) {
		Instance.m_activeSFXList.Remove(clip);
	}
	
	// clear the instance after loading new scene
	public static void Clear() {
		StopBackgroundMusic(true);
		RemoveAllSFXPools();
	}
	
	// ------------------------------------------------------------------------------
	// RGSoundManager BACKGROUND MUSIC METHODS
	// Only one clip can play at a time. Use fade to cross fade between two clips
	// ------------------------------------------------------------------------------
	
	// update volume, keep the code DRY
	private static void UpdateBGMs() {
		if (Instance.m_BGM != null) Instance.m_BGM.UpdateVolume();
		if (Instance.m_newBGM != null) Instance.m_newBGM.UpdateVolume();
	}
	
	public static void PlayBackgroundMusic(string pathName, float volume, bool loop) {
		PlayBackgroundMusic(pathName, volume, loop, false, 1.0f, null);
	}
	
	public static void PlayBackgroundMusic(string pathName, float volume, bool loop, bool crossFade, float crossFadeDuration) {
		PlayBackgroundMusic(pathName, volume, loop, crossFade, crossFadeDuration, null);
	}
	
	public static void PlayBackgroundMusic(string pathName, float volume, bool loop, bool crossFade, float crossFadeDuration, SoundManagerDelegate onCrossFade) {
		
		// Any new music request is dropped while a cross-fade is running.
		if (Instance.m_isCrossFading) return;
		
		if (Instance.m_BGM != null) {
			if (!crossFade) {
				string[] splitSlashPath = pathName.Split('/');
				string name = splitSlashPath[splitSlashPath.Length - 1];
				// Without cross-fade, requesting the track already loaded (compared by name)
				// leaves it playing at its current volume.
				if (Instance.m_BGM.Name != name) {
					Instance.m_BGM.Stop(true);
					Instance.m_BGM = InstantiateSound(pathName, loop, false, true);
					Instance.m_BGM.Volume = volume;
					Instance.m_BGM.Play();
				}
			} else {
				Instance.m_newBGM = InstantiateSound(pathName, loop, false, true);
				// The new track starts silent and fades to the requested volume while the old
				// track fades to 0.
				Instance.m_newBGM.Volume = 0.0f;
				Instance.m_newBGM.Play();
				Instance.m_crossFadeDuration = crossFadeDuration;
				Instance.m_onCrossFade = onCrossFade;
				// Cross-fade parameters are stored before _crossFade because the finish callback
				// reads them.
				_crossFade(volume);
			}
		} else {
			Instance.m_BGM = InstantiateSound(pathName, loop, false, true);
			Instance.m_BGM.Volume = volume;
			Instance.m_BGM.Play();
		}
		
		// Recomputes the effective volume of both tracks after any change.
		UpdateBGMs();
	}
	
	// check if any background is playing
	// use "and" "or"operator for fast checking
	public static bool IsBackgroundMusicPlaying() {
		bool bgmIsPlaying = false;
		if (Instance.m_BGM != null) bgmIsPlaying = Instance.m_BGM.IsPlaying();
		
		bool newbgmIsPlaying = false;
		if (Instance.m_newBGM != null) newbgmIsPlaying = Instance.m_newBGM.IsPlaying();
		
		return bgmIsPlaying || newbgmIsPlaying;
	}
	
	public static void ResumeBackgroundMusic() {
		if (Instance.m_BGM != null) Instance.m_BGM.Play();
		if (Instance.m_newBGM != null) Instance.m_newBGM.Play();
	}
	
	public static void PauseBackgroundMusic() {
		if (Instance.m_BGM != null) Instance.m_BGM.Pause();
		if (Instance.m_newBGM != null) Instance.m_newBGM.Pause();
	}
	
	public static void StopBackgroundMusic(bool cleanup) {
		if (Instance.m_BGM != null) Instance.m_BGM.Stop(cleanup);
		if (Instance.m_newBGM != null) Instance.m_newBGM.Stop(cleanup);
	}
	
	private static void _crossFade(float volume) {
		Instance.m_isCrossFading = true;
		// Only the new track's fade ends the cross-fade, and its finish stops and removes the old
		// track, so the old track's fade does no cleanup of its own: both fades take the same time.
		Instance.m_BGM.FadeOut(Instance.m_crossFadeDuration, false);
		Instance.m_newBGM.FadeTo(Instance.m_crossFadeDuration, volume, _onCrossFadeFinish);
	}
	
	private static void _onCrossFadeFinish() {
		if (!Instance.m_isCrossFading) return;
		Instance.m_isCrossFading = false;
		Instance.m_BGM.Stop(true);
		// The new track is promoted to the current one, and the slot is emptied for the next
		// cross-fade.
		Instance.m_BGM = Instance.m_newBGM;
		Instance.m_newBGM = null;
		
		if (Instance.m_onCrossFade != null) {
			Instance.m_onCrossFade();
			Instance.m_onCrossFade = null;
		}
	}
	
	// -- fade background music --
	public static void FadeBackgroundMusicIn(float time) {
		// These methods require m_BGM to be non-null and are ignored during a cross-fade.
		if (!Instance.m_isCrossFading) Instance.m_BGM.FadeIn(time);
	}
	
	public static void FadeBackgroundMusicIn(float time, SoundManagerDelegate onFade) {
		if (!Instance.m_isCrossFading) Instance.m_BGM.FadeIn(time, onFade);
	}
	
	public static void FadeBackgroundMusicOut(float time, bool cleanUp) {
		if (!Instance.m_isCrossFading) Instance.m_BGM.FadeOut(time, cleanUp);
	}
	
	public static void FadeBackgroundMusicOut(float time, bool cleanUp, SoundManagerDelegate onFade) {
		if (!Instance.m_isCrossFading) Instance.m_BGM.FadeOut(time, cleanUp, onFade);
	}
	
	public static void FadeBackgroundMusicTo(float time, float toVolume) {
		if (!Instance.m_isCrossFading) Instance.m_BGM.FadeTo(time, toVolume, null);
	}
	
	public static void FadeBackgroundMusicTo(float time, float toVolume, SoundManagerDelegate onFade) {
		if (!Instance.m_isCrossFading) Instance.m_BGM.FadeTo(time, toVolume, onFade);
	}
	
	public static void FadeBackgroundMusicFromTo(float time, float fromVolume, float toVolume) {
		if (!Instance.m_isCrossFading) Instance.m_BGM.FadeFromTo(time, fromVolume, toVolume, null);
	}
	
	public static void FadeBackgroundMusicFromTo(float time, float fromVolume, float toVolume, SoundManagerDelegate onFade) {
		if (!Instance.m_isCrossFading) Instance.m_BGM.FadeFromTo(time, fromVolume, toVolume, onFade);
	}
	
	// ------------------------------------------------------------------------------
	// RGSoundManager SOUND EFFECT METHODS
	// SFX not only supports multi oneshot, but also pooling for better efficiency
	// ------------------------------------------------------------------------------
	
	private static void UpdateSFXs() {
		// update all, including pooled ones with effective volume change
		for (int i = Instance.m_activeSFXList.Count - 1; i >= 0; i--) {
			Instance.m_activeSFXList[i].UpdateVolume();
		}
	}
	
	// pause all sound effect
	public static void PauseAllSFX() {
		for (int i = Instance.m_activeSFXList.Count - 1; i >= 0; i--) {
			Instance.m_activeSFXList[i].Pause();
		}
	}
	
	// resume all sound effect
	public static void ResumeAllSFX() {
		for (int i = Instance.m_activeSFXList.Count - 1; i >= 0; i--) {
			Instance.m_activeSFXList[i].Play();
		}
	}
	
	// stop all sfx
	public static void StopAllSFX(bool cleanUp) {
		// Stop removes each clip from the list, so backwards iteration avoids skipping entries.
		for (int i = Instance.m_activeSFXList.Count - 1; i >= 0; i--) {
			Instance.m_activeSFXList[i].Stop(cleanUp);
		}
	}
	
	// stop all sfx with name
	public static void StopAllSFXWithName(string sfxName, bool cleanUp) {
		for (int i = Instance.m_activeSFXList.Count - 1; i >= 0; i--) {
			if (Instance.m_activeSFXList[i].Name == sfxName) {
				Instance.m_activeSFXList[i].Stop(cleanUp);
			}
		}
	}
	
	// play sfx one-shot
	public static RGSoundFXClip PlaySFXOneShot(string pathName) {
		return PlaySFXOneShot(pathName, 1.0f, null, false);
	}
	
	public static RGSoundFXClip PlaySFXOneShot(string pathName, float volume) {
		return PlaySFXOneShot(pathName, volume, null, false);
	}
	
	public static RGSoundFXClip PlaySFXOneShot(string pathName, float volume, SoundManagerDelegate onFinishedPlaying) {
		return PlaySFXOneShot(pathName, volume, onFinishedPlaying, false);
	}
	
	public static RGSoundFXClip PlaySFXOneShot(string pathName, float volume, SoundManagerDelegate onFinishedPlaying, bool loop) {
		// Returns null once the limit is reached. The count includes both one-shot and pooled
		// clips.
		if (Instance.m_activeSFXList.Count >= Instance.TotalSFXLimit) return null;
		
		RGSoundFXClip newSound = InstantiateSound(pathName, loop, false, false) as RGSoundFXClip;
		Instance.m_activeSFXList.Add(newSound);
		
		newSound.Volume = volume;
		newSound.Play(onFinishedPlaying);
		
		return newSound;
	}
	
	// preinstantiate this is a prefab, and then play at intervals without worry of instantiation
	// incur CPU load
	
	// play pooled sfx, the very efficient way
	public static RGSoundFXClip PlaySFX(string sfxName) {
		return PlaySFX(sfxName, 1.0f, null, false);
	}
	
	public static RGSoundFXClip PlaySFX(string sfxName, float volume) {
		return PlaySFX(sfxName, volume, null, false);
	}
	
	public static RGSoundFXClip PlaySFX(string sfxName, float volume, SoundManagerDelegate onFinishedPlaying) {
		return PlaySFX(sfxName, volume, onFinishedPlaying, false);
	}
	
	public static RGSoundFXClip PlaySFX(string sfxName, float volume, SoundManagerDelegate onFinishedPlaying, bool loop) {
		if (Instance.m_activeSFXList.Count >= Instance.TotalSFXLimit) return null;
		
		// The dictionary indexer throws KeyNotFoundException if CreateSFXPool was never called for
		// this name.
		RGPool soundPool = Instance.m_soundPools[sfxName];
		RGPooledObject poolObject = soundPool.Spawn();
		RGSoundFXClip spawnedObject = null;
		
		// Spawn may return null, in which case nothing plays and null is returned.
		if (poolObject != null) {
			if (Instance.CountPool) {
				soundPool.ShowPoolCount();
			}
			
			spawnedObject = poolObject.Target as RGSoundFXClip;
			spawnedObject.Loop = loop;
			
			// add to list  if not exist
			if (!Instance.m_activeSFXList.Contains(spawnedObject)) Instance.m_activeSFXList.Add(spawnedObject);
			
			spawnedObject.Volume = volume;
			spawnedObject.Play(onFinishedPlaying);
		}
		
		return spawnedObject;
	}
	
	public static void Unspawn(RGPooledObject instance) {
		RGPool p = Instance.m_soundPools[instance.PoolName];
		p.Unspawn(instance);
		if(Instance.CountPool) {
			p.ShowPoolCount();
		}
	}
	
	// create a sfx pool
	public static void CreateSFXPool(string pathName, int sfxLimit, bool limitFIFO) {
		// The prototype is built before the duplicate check and destroyed if a pool with that name
		// already exists.
		RGSoundClip sound = InstantiateSound(pathName, false, true, false) as RGSoundClip;
		
		// check if a sfx pool of this type already exist
		string[] splitSlashPath = pathName.Split('/');
		string poolName = splitSlashPath[splitSlashPath.Length - 1];
		if (Instance.m_soundPools.ContainsKey(poolName)) {
			Destroy(sound.CachedGameobject);
			return;
		}
		
		// create a game object for managing the pool
		GameObject pool = new GameObject(poolName + " - Pool");
		pool.transform.parent = Instance.m_transform;
		// Hierarchy: manager > pool object > prototype.
		sound.CachedGameobject.transform.parent = pool.transform;
		
		// add a pool component and initialize
		RGPool poolComponent = (RGPool)pool.AddComponent(typeof(RGPool));
		poolComponent.Initialize(poolName, sound.CachedGameobject, sfxLimit, limitFIFO, OnCreateSFXInstance);
		
		// add the pool to the dictionary and save a reference
		Instance.m_soundPools.Add(poolName, poolComponent);
		
		// rename and disable the prototype
		sound.CachedGameobject.name = poolName + " - SoundPrototype";
		// The prototype stays disabled. The pool copies it, and each copy is set up in
		// OnCreateSFXInstance.
		sound.CachedGameobject.SetActive(false);
	}
	
	private static void OnCreateSFXInstance(RGPooledObject instance) {
		RGSoundFXClip sound = instance.GetComponent<RGSoundFXClip>();
		sound.Name = instance.PoolName;
		// The legacy audio accessor returns the AudioSource on the copied object.
		sound.Source = instance.CachedGameobject.audio;
		sound.CachedGameobject = instance.CachedGameobject;
		sound.Volume = 1.0f;
		sound.Loop = false;
		sound.Pooled = true;
		
		RGPoolManager.RegisterPoolObject(sound);
	}
	
	// prepool instances
	public static void PreloadSFX(string sfxName, int quantity) {
		// check if pool exist
		if (!Instance.m_soundPools.ContainsKey(sfxName)) {
			Debug.LogError("SFX not exist");
			return;
		}
		
		Instance.m_soundPools[sfxName].Preload(quantity);
	}
	
	// prepool instances over time, to avoid a frame rate hit on starting
	// for example, instantiates 3 instances every 5 frames, with a delay of 2.0 seconds
	public static void PreloadSFXOverTime(string sfxName, int quantity, int frames, float delay) {
		// check if pool exist
		if (!Instance.m_soundPools.ContainsKey(sfxName)) {
			Debug.LogError("SFX not exist");
			return;
		}
		
		Instance.m_soundPools[sfxName].PreloadOverTime(quantity, frames, delay);
	}
	
	// prepool instance over time with proper interval to alleviate uneven frame rate
	public static void PreloadSFXOverTimeInterval(string sfxName, int quantity, int amountPerInterval, float interval, float delay) {
		// check if pool exist
		if (!Instance.m_soundPools.ContainsKey(sfxName)) {
			Debug.LogError("SFX not exist");
			return;
		}
		
		Instance.m_soundPools[sfxName].PreloadOverTimeInterval(quantity, amountPerInterval, interval, delay);
	}
	
	public static void RemoveSFXPool(string sfxName) {
		// Clips are stopped first so pooled ones unspawn back into the pool before it is cleaned.
		StopAllSFXWithName(sfxName, true);
		
		if (Instance.m_soundPools.ContainsKey(sfxName)) {
			Instance.m_soundPools[sfxName].CleanPool();
			Instance.m_soundPools.Remove(sfxName);
		}
	}
	
	public static void RemoveAllSFXPools() {
		// Stops every clip first so pooled ones return to their pools before the pools are
		// destroyed.
		StopAllSFX(true);
		
		// destroy pools
		if (Instance.m_soundPools != null) {
			foreach (KeyValuePair<string, RGPool> entry in Instance.m_soundPools) {
				if (entry.Value != null) {
					entry.Value.CleanPool();
				}
			}
			
			Instance.m_soundPools.Clear();
		}
	}
}
