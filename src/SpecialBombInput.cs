/*
 * Turns a two-finger touch into the bomb's target circle: the two tracked fingers mark the ends of
 * a diameter, drawn as the guide circle and two point markers. Releasing both fingers within 0.5 s
 * while the circle is in range calls SpecialBomb.Activate with the circle's centre and a size
 * derived from its sprite scale. Each frame it also fades the guide pieces in or out, parks the
 * hidden guide off to the left, and drives the glow. While SpecialBomb sets OverrideCircleGuide,
 * the guide circle and glow are not faded here.
 */
using UnityEngine;

public class SpecialBombInput : MonoBehaviour
{
	private const float SPECIAL_BOMB_WAIT_THRESHOLD = 0.5f;

	private const float CIRCLE_SIZE_OFFSET = 1.5f;

	#region Input Member

	public UnitySpriteController BombCircleGuide;
	public UnitySpriteController BombCircleGuideGlow;
	public UnitySpriteController BombPoint1;
	public UnitySpriteController BombPoint2;

	private GlowFX _guideGlowFX;

	#endregion

	#region Values

	/// <summary>
	/// Indexed by fingerId; fingers with id 5 or above are skipped in Update.
	/// </summary>
	private Vector2[] _startPositions = new Vector2[5];
	private Vector2[] _currentPositions = new Vector2[5];
	
	/// <summary>
	/// Counts Ended touches of the tracked fingers; cleared 0.5 s after it first becomes nonzero,
	/// so both releases must fall within that window.
	/// </summary>
	private int _releasedFinger;
	private float _releasedFingerWaitTimeRemaining = SPECIAL_BOMB_WAIT_THRESHOLD;
	private int _fingerCountOffset;

	private bool _showFingerGuide;
	private bool _showCircleGuide;
	private bool _onRange;

	public bool OverrideCircleGuide;

	#endregion

	private Vector2 _guideCenter;

	void Start()
	{
		SpecialBomb.AssignInput(this);
		_guideGlowFX = BombCircleGuideGlow.GetComponent<GlowFX>();
		_guideGlowFX.enabled = false;

		// Init Guide Circle
		BombCircleGuide.Visible = false;
		BombCircleGuideGlow.Visible = false;
		BombPoint1.Visible = false;
		BombPoint2.Visible = false;

		BombCircleGuide.Alpha = 0;
		BombCircleGuideGlow.Alpha = 0;
		BombPoint1.Alpha = 0;
		BombPoint2.Alpha = 0;
		BombCircleGuide.Position = new Vector2(-1000, 0);
	}

	void Update()
	{
		_showFingerGuide = false;
		float deltaTime = Time.deltaTime;

		// FingerCountAtActivation is cleared as soon as no finger is on screen, returning tracking
		// to fingerIds 0 and 1.
		if (Input.touchCount == 0 && SpecialInputManager.FingerCountAtActivation > 0)
		{
			SpecialInputManager.FingerCountAtActivation = 0;
		}

		foreach (Touch finger in Input.touches)
		{
			if (finger.fingerId >= 5) continue;

			if (GameManager.IsAllowedToUseSpecial)
			{
				// When more than one finger was down as the special began, tracking shifts to
				// fingerIds 1 and 2, and the Began and Moved checks need one more touch on screen.
				if (SpecialInputManager.FingerCountAtActivation > 1)
				{
					_fingerCountOffset = 1;
				}
				else
				{
					_fingerCountOffset = 0;
				}

				if (finger.fingerId == _fingerCountOffset || finger.fingerId == _fingerCountOffset + 1)
				{
					if (finger.phase == TouchPhase.Began)
					{
						if (Input.touchCount > _fingerCountOffset + 1)
						{
							_startPositions[finger.fingerId] = Camera.main.ScreenToWorldPoint(finger.position);

							RGSoundManager.PlaySFX("MagicCircle1");

							if (finger.fingerId == _fingerCountOffset)
							{
								BombPoint1.Position = Camera.main.ScreenToWorldPoint(finger.position);	
							}

							// Diameter is 1.5 times the gap between the two fingers and the centre
							// is their midpoint, so fingers 400 units apart give scale 600.
							if (finger.fingerId == _fingerCountOffset + 1)
							{
								BombPoint2.Position = Camera.main.ScreenToWorldPoint(finger.position);

								//recalculate rotation
								Vector2 projection = _startPositions[_fingerCountOffset + 1] - _startPositions[_fingerCountOffset];

								//set scale
								float diameter = projection.magnitude * CIRCLE_SIZE_OFFSET;
								BombCircleGuide.Scale = Vector2.one * diameter;
	
								//recalculate position of bracket
								Vector2 guidePosition = _startPositions[_fingerCountOffset] + (projection / 2);
								BombCircleGuide.Position = guidePosition;
							}

							_showFingerGuide = true;
							_showCircleGuide = true;
						}
					}

					if (finger.phase == TouchPhase.Moved || finger.phase == TouchPhase.Stationary)
					{
						if (Input.touchCount > _fingerCountOffset + 1)
						{
							_currentPositions[finger.fingerId] = Camera.main.ScreenToWorldPoint(finger.position);

							if (finger.fingerId == _fingerCountOffset)
							{
								BombPoint1.Position = Camera.main.ScreenToWorldPoint(finger.position);
							}

							if (finger.fingerId == _fingerCountOffset + 1)
							{
								BombPoint2.Position = Camera.main.ScreenToWorldPoint(finger.position);

								//recalculate rotation
								Vector2 projection = _currentPositions[_fingerCountOffset + 1] - _currentPositions[_fingerCountOffset];
								
								//set scale
								float diameter = projection.magnitude * CIRCLE_SIZE_OFFSET;
								BombCircleGuide.Scale = Vector2.one * diameter;
								
								//recalculate position of bracket
								Vector2 guidePosition = _currentPositions[_fingerCountOffset] + (projection / 2);
								BombCircleGuide.Position = guidePosition;
							}

							_showFingerGuide = true;
							_showCircleGuide = true;
						}
					}

					if (finger.phase == TouchPhase.Ended)
					{
						if (finger.fingerId == _fingerCountOffset)
						{
							RGSoundManager.PlaySFXOneShot("SpecialsAttack/SpecialTouchEnd2");
						}

						if (finger.fingerId == _fingerCountOffset + 1)
						{
							RGSoundManager.PlaySFXOneShot("SpecialsAttack/SpecialTouchEnd2");
						}

						_releasedFinger++;

						if (_releasedFinger >= 2 && _onRange)
						{
							// Reverses the diameter scaling: scale 600 gives 600 / 512 / 1.5 =
							// 0.78125, then 0.65 of that, about 0.508, which SpecialBomb later
							// multiplies by 960.
							Vector2 scale = (BombCircleGuide.Scale / 512) / CIRCLE_SIZE_OFFSET;
							SpecialBomb.Activate(BombCircleGuide.Position, scale * 0.65f);
						}
					}
				}
			}
		}

		if (_showCircleGuide)
		{
			// In range only when the centre is at least 100 units right of the player; out of
			// range the guide fades and a release does not activate.
			if (BombCircleGuide.Position.x - Player.Position.x < 100)
			{
				_onRange = false;
			}
			else
			{
				_onRange = true;
			}
		}
		else if (!BombCircleGuide.Visible)
		{
			// A hidden guide left within x 0 to 960 is parked at (-1000, 0), the spot Start uses.
			if (BombCircleGuide.Position.x > 0 && BombCircleGuide.Position.x < 960)
			{
				BombCircleGuide.Position = new Vector2(-1000, 0);
			}
		}

		if (_releasedFinger > 0)
		{
			_releasedFingerWaitTimeRemaining -= deltaTime;

			if (_releasedFingerWaitTimeRemaining <= 0.0f)
			{
				_releasedFingerWaitTimeRemaining = SPECIAL_BOMB_WAIT_THRESHOLD;

				_releasedFinger = 0;
			}
		}

		// Fading runs only while a barrier is up or a guide piece is still visible.
		if (GameManager.OnBarrier || BombCircleGuide.Visible || BombPoint1.Visible)
		{
			if (!OverrideCircleGuide)
			{
				FadeSprite(BombCircleGuide, _showCircleGuide && _onRange, deltaTime);
				FadeSprite(BombCircleGuideGlow, _showCircleGuide && _onRange, deltaTime);
			}

 			FadeSprite(BombPoint1, _showFingerGuide, deltaTime);
			FadeSprite(BombPoint2, _showFingerGuide, deltaTime);
		}

		// The glow effect runs only while the guide is fully opaque; otherwise the glow copies the
		// guide's alpha.
		if (BombCircleGuide.Visible)
		{
			if (BombCircleGuide.Alpha >= 1)
			{
				_guideGlowFX.enabled = true;
			}
			else
			{
				_guideGlowFX.enabled = false;
			}
		}

		if (!_guideGlowFX.enabled)
		{
			BombCircleGuideGlow.Alpha = BombCircleGuide.Alpha;
		}

		if (_showCircleGuide)
		{
			// Outside a special, the circle guide is dropped when there is no barrier or fewer
			// than two touches remain.
			if (!GameManager.IsSpecialActive && !GameManager.OnBarrier)
			{
				_showCircleGuide = false;
			}

			if (!GameManager.IsSpecialActive && Input.touchCount < 2)
			{
				_showCircleGuide = false;
			}
		}
	}

	/// <summary>
	/// Fades at 2 per second, so a full fade takes 0.5 s; fading in makes the sprite visible first,
	/// and fading out hides it at alpha 0 and then leaves it alone.
	/// </summary>
	private void FadeSprite(UnitySpriteController sprite, bool fadeIn, float deltaTime)
	{
		if (fadeIn)
		{
			if (!sprite.Visible)
			{ 
				sprite.Visible = true;
			}

			if (sprite.Alpha < 1)
			{
				sprite.Alpha += deltaTime * 2;
			}
		}
		else
		{
			if (!sprite.Visible) return;

			if (sprite.Alpha > 0)
			{
				sprite.Alpha -= deltaTime * 2;
			}

			if (sprite.Alpha <= 0)
			{
				sprite.Visible = false;
			}
		}
	}

}
