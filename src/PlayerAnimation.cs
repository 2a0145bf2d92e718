/*
 * Picks the player sprite's frame on a timer, based on whether the player is moving right, moving
 * left or idle. Frames 0 to 10 form a strip with MID_FRAME (5) in the middle. MoveToRight,
 * MoveToLeft and MoveToIdle switch to a transition state that steps one frame every 0.05 s toward
 * 0, END_FRAME or MID_FRAME. On arrival StartLoop switches to the matching loop state, which
 * cycles a four-frame list every 0.1 s. Update advances the timer, and the timer calls Animate on
 * each tick.
 */
using UnityEngine;

public class PlayerAnimation : MonoBehaviour
{
	public const int MID_FRAME = 5;
	public const int END_FRAME = 10;
	
	private enum AnimationStates
	{
		MoveRight,
		MoveRightLoop,
		MoveLeft, 
		MoveLeftLoop,
		Idle,
		IdleLoop
	}
	
	private AnimationStates m_playerAnimationStates = AnimationStates.Idle;
	
	// Right, Idle, Left - frame list
	private int[] RIGHT_LOOP_FRAMES = {0, 11, 12, 13};
	private int[] IDLE_LOOP_FRAMES = {5, 14, 15, 16};
	private int[] LEFT_LOOP_FRAMES = {10, 17, 18, 19};
	private int m_loopAnimationIndex;
	
	private Timer m_animateTimer;
	
	// Player sprite
	private SpriteControllerTK2D m_sprite;
	private tk2dSpriteCollectionData m_normalSpriteCollection;
	
	void Awake()
	{
		m_sprite = GetComponent<SpriteControllerTK2D>();
		
		// The timer starts with interval 0. The state starts at Idle and StartAnimation shows
		// MID_FRAME, so the first Animate call goes straight into IdleLoop and sets the 0.1 s
		// interval.
		m_animateTimer = new Timer(0, Animate);
		TimeManager.RegisterPausedComponent(this);
	}
	
	void Start()
	{
		// Cached in Start so that StartAnimation can always switch the sprite back to this
		// collection, even after another collection has been shown.
		m_normalSpriteCollection = m_sprite.Sprite.Collection;
		
		StartAnimation();
	}

	void Update()
	{
		m_animateTimer.Update(Time.deltaTime);
	}
	
	private void Animate()
	{
		if(m_playerAnimationStates == AnimationStates.MoveLeft)
		{
			m_sprite.Sprite.spriteId++;
			// Clamping with >= keeps the id at END_FRAME even if it started above the strip.
			if(m_sprite.Sprite.spriteId >= END_FRAME)
			{
				m_sprite.Sprite.spriteId = END_FRAME;
				StartLoop(AnimationStates.MoveLeftLoop);
			}
		}
		else if(m_playerAnimationStates == AnimationStates.MoveRight)
		{
			m_sprite.Sprite.spriteId--;
			if(m_sprite.Sprite.spriteId <= 0)
			{
				m_sprite.Sprite.spriteId = 0;
				StartLoop(AnimationStates.MoveRightLoop);
			}
		}
		else if(m_playerAnimationStates == AnimationStates.Idle)
		{
			// Idle steps one frame toward MID_FRAME from either side; e.g. from 8 it shows 7 and
			// then 6, and on reaching 5 it starts the idle loop.
			if(m_sprite.Sprite.spriteId < MID_FRAME)
			{
				m_sprite.Sprite.spriteId++;
			}
			else if(m_sprite.Sprite.spriteId > MID_FRAME)
			{
				m_sprite.Sprite.spriteId--;
			}
				
			if(m_sprite.Sprite.spriteId == MID_FRAME)
			{
				StartLoop(AnimationStates.IdleLoop);
			}
		}
		else if(m_playerAnimationStates == AnimationStates.MoveRightLoop)
		{
			AnimateLoop(RIGHT_LOOP_FRAMES);
		}
		else if(m_playerAnimationStates == AnimationStates.MoveLeftLoop)
		{
			AnimateLoop(LEFT_LOOP_FRAMES);		
		}
		else if(m_playerAnimationStates == AnimationStates.IdleLoop)
		{
			AnimateLoop(IDLE_LOOP_FRAMES);
		}
	}
	
	private void AnimateLoop(int[] frames)
	{
		m_loopAnimationIndex++;
		// The modulo keeps the index within the list however many ticks have passed.
		m_sprite.Sprite.spriteId = frames[m_loopAnimationIndex % frames.Length];
	}
	
	private void StartLoop(AnimationStates loopState)
	{
		m_loopAnimationIndex = 0;
		
		m_animateTimer.TimeInterval = 0.1f;
		m_playerAnimationStates = loopState;
	}
	
	// Starting Animation When Player Starts the Game
	public void StartAnimation()
	{	
		m_sprite.Sprite.SetSprite(m_normalSpriteCollection, MID_FRAME);
		m_animateTimer.Start();
	}
	
	// Stop Animtion When The Player Dies
	public void StopAnimation()
	{
		m_animateTimer.Stop();
	}
	
	// Setting the Last Frame of the Animation When The Special Attack Finished
	public void SetFrame(int frameIdx)
	{
		m_sprite.Sprite.spriteId = frameIdx;
	}
	
	// Move to Right
	public void MoveToRight()
	{
		if(m_playerAnimationStates != AnimationStates.MoveRight && m_playerAnimationStates != AnimationStates.MoveRightLoop)
		{
			// Loop states show frames 11 to 19, which are outside the strip, so the id is first
			// reset to the strip frame that loop started from. A transition state keeps its
			// current frame, so a turn made mid-transition steps back from wherever it is.
			if(m_playerAnimationStates == AnimationStates.MoveLeftLoop)
			{
				m_sprite.Sprite.spriteId = END_FRAME;					
			}
			else if(m_playerAnimationStates == AnimationStates.IdleLoop)
			{
				m_sprite.Sprite.spriteId = MID_FRAME;					
			}
			
			m_playerAnimationStates = AnimationStates.MoveRight;
			m_animateTimer.TimeInterval = 0.05f;
		}
	}
	
	// Move to Left
	public void MoveToLeft()
	{
		if(m_playerAnimationStates != AnimationStates.MoveLeft && m_playerAnimationStates != AnimationStates.MoveLeftLoop)
		{
			if(m_playerAnimationStates == AnimationStates.MoveRightLoop)
			{
				m_sprite.Sprite.spriteId = 0;					
			}
			else if(m_playerAnimationStates == AnimationStates.IdleLoop)
			{
				m_sprite.Sprite.spriteId = MID_FRAME;					
			}
			
			m_playerAnimationStates = AnimationStates.MoveLeft;
			m_animateTimer.TimeInterval = 0.05f;
		}
	}
	
	// Idle State
	public void MoveToIdle()
	{
		if(m_playerAnimationStates != AnimationStates.Idle && m_playerAnimationStates != AnimationStates.IdleLoop)
		{
			if(m_playerAnimationStates == AnimationStates.MoveLeftLoop)
			{
				m_sprite.Sprite.spriteId = END_FRAME;					
			}
			else if(m_playerAnimationStates == AnimationStates.MoveRightLoop)
			{
				m_sprite.Sprite.spriteId = 0;					
			}
			
			m_playerAnimationStates = AnimationStates.Idle;
			m_animateTimer.TimeInterval = 0.05f;
		}
	}
}
