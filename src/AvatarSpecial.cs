/*
 * Slides a sprite in from the left to a show position, holds it there for one second, slides it
 * back out, then calls an optional finish callback and deactivates its own GameObject. Awake
 * stores the component in the static Instance, and Activate uses it to reset the hold timer and
 * install AvatarIN as the current state. Update runs whichever state delegate is stored, and each
 * state replaces it with the next one (in, stay, out). Movement eases in: each frame covers a
 * fraction of the remaining gap, so the sprite slows as it nears its target.
 */
using UnityEngine;

public class AvatarSpecial : MonoBehaviour 
{
	private const float AVATAR_SHOWING_TIME = 1.0f;

	private Vector2 AVATAR_SHOW_POSITION = new Vector2(353.0f, 320.0f);
	private Vector2 AVATAR_WAIT_POSITION = new Vector2(-380.0f, 320.0f);
	private float AVATAR_MOVE_SPEED = 75.0f;

	private GameObject _go;
	private UnitySpriteController _sprite;

	private StateMachine _avatarState;

	/// <summary>
	/// Counts down only in AvatarStay, and Activate resets it so every run holds for the full
	/// AVATAR_SHOWING_TIME.
	/// </summary>
	private float _avatarShowingTimeRemaining = AVATAR_SHOWING_TIME;

	public static AvatarSpecial Instance = null;

	private SpecialDelegate _onShowAvatarFinish;
	
	public static SpecialDelegate OnShowAvatarFinish
	{
		get { return Instance._onShowAvatarFinish; }
		set { Instance._onShowAvatarFinish = value; }
	}
	
	void Awake()
	{
		Instance = this;
		
		_go = gameObject;
		_go.SetActive(false);
		
		_sprite = GetComponent<UnitySpriteController>();
		
		TimeManager.RegisterPausedComponent(this);
	}
	
	public static void Activate()
	{
		// The slide starts from wherever the sprite currently is; nothing here resets its position
		// first.
		Instance._avatarState = new StateMachine(Instance.AvatarIN);
		
		Instance._avatarShowingTimeRemaining = AVATAR_SHOWING_TIME;
		
		Instance._go.SetActive(true);
	}
	
	void Update()
	{
		if(_avatarState != null)
		{
			_avatarState(Time.deltaTime);
		}
	}
	
	void AvatarIN (float deltaTime)
	{
		// Each frame moves (gap / 6) * 75 * deltaTime, which is 12.5 times the gap per second;
		// e.g. with a 700 px gap at 60 fps the first step is about 146 px, and each later step
		// shrinks with the gap.
		Vector2 target = (AVATAR_SHOW_POSITION - _sprite.Position) / 6.0f;
		
		_sprite.Position += target * AVATAR_MOVE_SPEED * deltaTime;
		
		// Arrival is within 10 px, or at or past the target x, so a large frame step cannot
		// overshoot and then keep moving; the position is then snapped exactly.
		if(Vector2.Distance(AVATAR_SHOW_POSITION, _sprite.Position) <= 10.0f || _sprite.Position.x - AVATAR_SHOW_POSITION.x >= 0.0f)
		{
			_sprite.Position = AVATAR_SHOW_POSITION;
			_avatarState = new StateMachine(AvatarStay);
		}
	}
	
	void AvatarStay (float deltaTime)
	{
		_avatarShowingTimeRemaining -= Time.deltaTime;
		
		if(_avatarShowingTimeRemaining <= 0.0f)
		{
			_avatarState = new StateMachine(AvatarOUT);
		}
	}
	
	void AvatarOUT (float deltaTime)
	{
		Vector2 target = (AVATAR_WAIT_POSITION - _sprite.Position) / 6.0f;
		
		_sprite.Position += target * AVATAR_MOVE_SPEED * deltaTime;
		
		// Mirror of the slide-in test: here the sprite has arrived once its x reaches or passes
		// the wait x going left.
		if(Vector2.Distance(AVATAR_WAIT_POSITION, _sprite.Position) <= 10.0f || _sprite.Position.x - AVATAR_WAIT_POSITION.x <= 0.0f)
		{
			_sprite.Position = AVATAR_WAIT_POSITION;
			
			// The callback runs before the GameObject is deactivated, so a handler still sees the
			// sprite at the wait position.
			if(_onShowAvatarFinish != null)
			{
				_onShowAvatarFinish();
			}
			
			// Finish Special
			_go.SetActive(false);
		}
	}
}
