/*
 * Handles the touch gesture for the melee special. When GameManager allows specials, a touch that
 * begins on the player's rectangle is tracked by its finger id. It drags the lock guide sprite,
 * and a normal release activates SpecialMelee. While the touch is held, player movement is locked
 * and the guide's collider is on. Each frame the guide is also faded in or out, the glow circle is
 * kept in step with it, and locked enemies are cleared when locking ends.
 */
using UnityEngine;

public class SpecialMeleeInput : MonoBehaviour 
{
	public UnitySpriteController MeleeLockGuide;
	public UnitySpriteController GlowCircle;
		
	private MeleeLockGuide _meleeLockGuide;		
	private GlowFX _glowFX;

	private bool _nalaClicked;
	private bool _onLocking;
	private bool _lastOnLocking;
	/// <summary>
	/// -1 means no finger is tracked; only one touch can drive the gesture at a time.
	/// </summary>
	private int _fingerId = -1;
	
	void Start()
	{
		MeleeLockGuide.Visible = false;
		MeleeLockGuide.Alpha = 0.0f;
		_meleeLockGuide = MeleeLockGuide.GetComponent<MeleeLockGuide>();
		_meleeLockGuide.Colliderz = false;

		GlowCircle.Alpha = 0.0f;
		_glowFX = GlowCircle.GetComponent<GlowFX>();

		_onLocking = false;
	}
	
	void Update()
	{
		float deltaTime = Time.deltaTime;

		foreach(Touch t in Input.touches)
		{
			// If special is animating or is active or is bar zero, do not use
			if(!GameManager.IsAllowedToUseSpecial)
			{
				// While specials are blocked, new touches are ignored, but releasing the tracked
				// finger still clears the tracking.
				if(t.fingerId == _fingerId && (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled))
				{
					_fingerId = -1;
					_nalaClicked = false;
				}
				continue;
			}

			if(t.phase == TouchPhase.Began && _fingerId == -1)
			{
				if(Player.Rectangle.Contains(Camera.main.ScreenToWorldPoint(t.position)))
				{
					RGSoundManager.PlaySFX("MagicCircle1");
					MeleeLockGuide.Position = Camera.main.ScreenToWorldPoint(t.position);
					_nalaClicked = true;
					_onLocking = true;

					_fingerId = t.fingerId;
				}
			}
			
			if(t.phase == TouchPhase.Moved)
			{
				if( t.fingerId == _fingerId)
				{
					if(_nalaClicked)
						MeleeLockGuide.Position = Camera.main.ScreenToWorldPoint(t.position);
				}	
			}	

			if(t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
			{	
				if( t.fingerId == _fingerId)
				{
					// A canceled touch clears the tracking without activating the special.
					if(_nalaClicked && t.phase == TouchPhase.Ended)
					{
						RGSoundManager.PlaySFXOneShot("SpecialsAttack/SpecialTouchEnd2");
						_fingerId = -1;
						_nalaClicked = false;
						SpecialMelee.Activate();
					}
					_fingerId = -1;
					_nalaClicked = false;
				}
			}
		}

		// Stop moving player when special lock is visible
		Player.LockMovement = _nalaClicked;
		_meleeLockGuide.Colliderz = _nalaClicked;		
		
		// Fade
		if(GameManager.OnBarrier || MeleeLockGuide.Visible)
		{
			// Fading also runs while the guide is still visible, so it can finish fading out after
			// OnBarrier goes false.
			FadeSprite(MeleeLockGuide, _nalaClicked, deltaTime);
		}

		if(MeleeLockGuide.Visible)
		{
			if(MeleeLockGuide.Alpha >= 1.0f)
			{
				// The glow effect runs only once the guide is fully opaque; until then the glow
				// circle's alpha just copies the guide's.
				_glowFX.enabled = true;
			}
			else
			{
				_glowFX.enabled = false;
			}
		}

		if(!_glowFX.enabled) 
		{
			GlowCircle.Alpha = MeleeLockGuide.Alpha;
		}
		
		if(GlowCircle.Visible != MeleeLockGuide.Visible) 
		{
			GlowCircle.Visible = MeleeLockGuide.Visible;
		}
			
		if(!GameManager.OnBarrier || GameManager.IsSpecialActive)
		{
			_nalaClicked = false;
		}
		

		if(!GameManager.OnBarrier)
		{
			_fingerId = -1;
			_onLocking = false;
		}

		// This clears locked enemies once, when _onLocking goes from true to false. _onLocking is
		// reset only when OnBarrier is false, so a release alone does not clear them.
		if(_lastOnLocking && !_onLocking)
		{
			SpecialMelee.ClearLockedEnemies();
		}

		_lastOnLocking = _onLocking;
	}

	private void FadeSprite(UnitySpriteController sprite, bool fadeIn, float deltaTime)
	{
		if(fadeIn)
		{
			if(!sprite.Visible)
			{
				sprite.Visible = true;
			}

			if(sprite.Alpha < 1.0f)
			{
				// The alpha changes by 2 per second, so a full fade in or out takes about half a
				// second.
				sprite.Alpha += deltaTime * 2.0f;
			}
		}
		else
		{
			if(!sprite.Visible)
			{
				return;
			}

			if(sprite.Alpha > 0.0f)
			{
				sprite.Alpha -= deltaTime * 2.0f;
			}
			else
			{
				sprite.Visible = false;
			}
		}
	}
}
