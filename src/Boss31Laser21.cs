/*
 * A boss laser that leaves bullets behind as it shuts down. When the beam finishes thinning out,
 * bullets fire sideways from points along its length, on alternating sides. When the orb then
 * fades, a ring of bullets fires from the laser's origin. Difficulty, set in Awake, shrinks the
 * ring, spaces out the beam bullets on Normal, and drops them on Easy. Removal through
 * Unspawn(true) suppresses both bursts, so a wave change leaves no bullets behind.
 */
using System;
using UnityEngine;

public class Boss31Laser21 : BossBasicLaser
{
	float BULLET_SPEED = 150;
	/// <summary>
	/// Number of bullets in the closing ring; Easy and Normal both cut it to 6.
	/// </summary>
	float BULLET_COUNT = 14;
	
	float SPAWN_DISTANCE_STEP = 75;

	private float _spawnDistance;
	private int _bulletFrame;

	private bool _waveChanged;

	/// <summary>
	/// On Easy the bullets along the beam are skipped, but the ring from the orb still fires.
	/// </summary>
	private bool _easy;
	
	protected override void Awake()
	{
        base.Awake();

		_easy = false;
		
        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
        {
            _easy = true;
            BULLET_COUNT = 6;
        }
        else if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            SPAWN_DISTANCE_STEP = 150;
            BULLET_COUNT = 6;
        }
	}

	/// <summary>
	/// Overload of the base Unspawn that also records whether the removal came from a wave change;
	/// both deactivation states read that flag to skip their bullets.
	/// </summary>
	public void Unspawn(bool onWaveChange)
	{
		base.Unspawn();

		_waveChanged = onWaveChange;
	}

	protected override void OnCreateObject()
	{
		_waveChanged = false;
		
		_activateDuration = 0.5f;
        _deactivateDuration = 0.25f;

        // Any other colour keeps whatever bullet frame was last set.
        if (_color == LaserColors.Blue)
            _bulletFrame = 15;
        else if (_color == LaserColors.Red)
            _bulletFrame = 18;

		// The integer Range gives 0 to 29, so the first beam bullet sits 100 to 129 units from the
		// origin.
		_spawnDistance = 100 + UnityEngine.Random.Range(0, 30);
	}

	protected override void DeactivateLaser(float deltaTime)
	{
        if (_easePercentage < 1)
        {
            _easePercentage += deltaTime / _deactivateDuration;
            float easePercentage = Easing.EaseOut(_easePercentage, EasingType.Sine);
            float newWidth = MathHelper.Lerp(this._currentLaserWidth, 1, easePercentage);
            this.LaserSize = new Vector2(LaserSize.x, newWidth);

			easePercentage = Easing.EaseOut(_easePercentage, EasingType.Linear);
			float alpha = MathHelper.Lerp(1, 0, easePercentage);
			LaserBullet.Alpha = alpha;
        }
        else
        {
			// laserDirection runs along the beam; direction is that vector turned 90 degrees, so
			// bullets leave the beam sideways.
			Vector2 laserDirection = new Vector2(Mathf.Cos(Rotation * Mathf.Deg2Rad), Mathf.Sin(Rotation * Mathf.Deg2Rad));
			Vector2 direction = new Vector2(Mathf.Cos((Rotation +90) * Mathf.Deg2Rad), Mathf.Sin((Rotation + 90) * Mathf.Deg2Rad));

            if (!_waveChanged && !_easy)
            {
				float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
				
				// Example: beam length 500, start 110, step 75 gives bullets at 110, 185, 260,
				// 335, 410 and 485, six in all; Normal's step of 150 gives 110, 260 and 410.
				while(_spawnDistance < LaserSize.x)
				{   
                    EnemyBullet.Spawn("BossBulletBasic", _bulletFrame, direction, angle, Position + laserDirection * _spawnDistance, BULLET_SPEED);
                    // Flipping the vector sends each next bullet out of the opposite side of the
                    // beam.
                    direction *= -1;

					_spawnDistance += SPAWN_DISTANCE_STEP;
				}
            }

            // The ease counter restarts at zero, because DeactivateOrb reuses it for its own fade.
            _easePercentage = 0;
            _laserState = DeactivateOrb;
        }
	}

	protected override void DeactivateOrb(float deltaTime)
    {
        if (_easePercentage < 1)
        {
            _easePercentage += deltaTime / _deactivateDuration;
            float easePercentage = Easing.EaseOut(_easePercentage, EasingType.Sine);
            float newRadii = MathHelper.Lerp(this._currentOrbWidth, 0.02f, easePercentage);
            LaserOrb.Scale = new Vector2(newRadii, newRadii);

            easePercentage = Easing.EaseOut(_easePercentage, EasingType.Linear);
            float alpha = MathHelper.Lerp(1, 0, easePercentage);
            LaserOrb.Alpha = alpha;
        }
        else
        {
			if (!_waveChanged)
            {
				for (int i = 0; i < BULLET_COUNT; ++i )
				{
					// The float division spreads the ring evenly; with 6 bullets the angles are 0,
					// 60, 120, 180, 240 and 300.
					float angle = i * 360 / BULLET_COUNT;
                    EnemyBullet.Spawn("BossBulletBasic", _bulletFrame, new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad)), angle, Position, BULLET_SPEED);
				}	
			}

            // The state is cleared before OnDestroyObject and before the object is deactivated, so
            // no further deactivation step runs.
            _laserState = null;

            OnDestroyObject();

            m_cachedGameobject.SetActive(false);
        }
    }
}
