/*
 * Plays a special-attack animation on the player sprite from a collection chosen by the equipped
 * weapon. AnimateSpecial switches to that collection and plays the given frames forward, one per
 * timer tick. At the end it fires the one-shot finish callback, then cycles loopFrames.
 * StopAnimationSpecial plays the given frames backward to index 0, then stops the timer and calls
 * Player.SetToNormalAnimation(true). AnimateCustom restarts forward playback with new frames but
 * leaves the collection and the Player call alone.
 */
using UnityEngine;

public class SpecialAnimation : MonoBehaviour 
{
	private static SpecialAnimation m_instance = null;
	
	private SpriteControllerTK2D m_sprite;	
	private tk2dSpriteCollectionData m_specialSpriteCollection;
	
	private bool m_isLooping;
	private bool m_isBackward;
	
	private int[] m_frames;
	private int[] m_loopFrames;
	private int m_frameIndex;
	private int m_loopFrameIndex;
	
	private Timer m_animateTimer;
	
	private SpecialDelegate m_onAnimationSpecialFinish;
	
	public static SpecialDelegate OnAnimationSpecialFinish
	{
		get { return m_instance.m_onAnimationSpecialFinish; }
		set { m_instance.m_onAnimationSpecialFinish = value; }
	}
	
	void Awake()
	{
		m_instance = this;
		
		m_sprite = GetComponent<SpriteControllerTK2D>();
		
		m_animateTimer = new Timer(0, Animate);
		TimeManager.RegisterPausedComponent(this);
	}
	
	void Start()
	{
		WeaponType weapon = SaveDataManager.GeneralData.CurrentEquippedWeapon;
		
		string spriteCollectionStr = weapon.ToString();
		// The collection name is the weapon enum's name plus "SpriteCollection", except that
		// ArcLaser uses "LaserArc".
		if(weapon == WeaponType.ArcLaser)
		{	
			spriteCollectionStr = "LaserArc";
		}
		
		m_specialSpriteCollection = tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>(spriteCollectionStr + "SpriteCollection");
	}

	void Update()
	{
		m_animateTimer.Update(Time.deltaTime);
	}
	
	private void Animate()
	{
		if(!m_isBackward)
		{
			if(!m_isLooping)
			{
				AnimateForward();
			}
			else if(m_loopFrames != null)
			{
				LoopAnimation();
			}
		}
		else
		{
			AnimateBackward();
		}
	}
	
	private void AnimateForward()
	{
		if(m_frameIndex >= m_frames.Length)
		{
			// The callback is cleared after it runs, so it fires once; a later special must set
			// OnAnimationSpecialFinish again.
			if(m_onAnimationSpecialFinish != null)
			{
				m_onAnimationSpecialFinish();
				m_onAnimationSpecialFinish = null;
			}
			
			if(m_loopFrames != null)
			{
				// Showing loopFrames[1] here matches m_loopFrameIndex starting at 1. The next tick
				// shows index 2 and then the list wraps, so loopFrames needs at least two entries.
				m_sprite.Sprite.spriteId = m_loopFrames[1];
			}
			
			m_isLooping = true;
			return;
		}
		
		m_sprite.Sprite.spriteId = m_frames[m_frameIndex];
		m_frameIndex++;
	}
	
	private void AnimateBackward()
	{
		// The index drops below 0 only after frames[0] has been shown, so the backward run ends on
		// the first frame.
		if(m_frameIndex < 0)
		{
			m_animateTimer.Stop();
			
			m_isLooping = false;
			m_isBackward = false;
			
			Player.SetToNormalAnimation(true);
			return;
		}
		
		m_sprite.Sprite.spriteId = m_frames[m_frameIndex];
		m_frameIndex--;
	}
	
	private void LoopAnimation()
	{
		m_loopFrameIndex++;
		m_sprite.Sprite.spriteId = m_loopFrames[m_loopFrameIndex % m_loopFrames.Length];
	}
	
	public static void AnimateSpecial(int[] frames, int[] loopFrames, float fps)
	{
		m_instance.m_sprite.Sprite.SetSprite(m_instance.m_specialSpriteCollection, 0);
		
		m_instance.m_frames = frames;
		m_instance.m_loopFrames = loopFrames;
		
		m_instance.m_frameIndex = 0;
		m_instance.m_loopFrameIndex = 1;
		
		m_instance.m_isBackward = false;
		m_instance.m_isLooping = false;
		
		// The fps argument is stored as the timer interval.
		m_instance.m_animateTimer.TimeInterval = fps;
		m_instance.m_animateTimer.Start();
		
		Player.SetToNormalAnimation(false);
	}
	
	public static void StopAnimationSpecial(int[] frames)
	{
		m_instance.m_frames = frames;
		// Backward playback starts from the last frame of the given array, which may differ from
		// the one played forward.
		m_instance.m_frameIndex = m_instance.m_frames.Length - 1;
		m_instance.m_isBackward = true;
	}
	
	public static void StopAnimationSpecial(int[] frames, float animationSpeed)
	{
		m_instance.m_animateTimer.TimeInterval = animationSpeed;
		StopAnimationSpecial(frames);
	}
	
	public static void AnimateCustom(int[] frames, int[] loopFrames)
	{	
		m_instance.m_frames = frames;
		m_instance.m_loopFrames = loopFrames;
		
		m_instance.m_frameIndex = 0;
		m_instance.m_loopFrameIndex = 1;
		
		m_instance.m_isBackward = false;
		m_instance.m_isLooping = false;
		
		m_instance.m_animateTimer.Start();
	}
	
	public static void AnimateCustom(int[] frames, int[] loopFrames, float animationSpeed)
	{
		m_instance.m_animateTimer.TimeInterval = animationSpeed;
		
		AnimateCustom(frames, loopFrames);
	}
}
