/*
 * A laser that, while it fades out, fires a chain of child lasers stepping to the left of its
 * position. Awake builds a 0.05 s timer whose callback spawns the next entry of Lasers one step
 * farther left and mirrors the angle for the next child. The timer only advances inside
 * DeactivateOrb, so children appear during the orb fade. The object deactivates itself only once
 * every entry has been fired or a wave change has cut the chain short. Lasers has to be assigned
 * before that phase is reached.
 */
using UnityEngine;

public class Boss41Laser31 : BossBasicLaser
{
    /// <summary>
    /// Normal uses 150 instead of 80, which spreads the same chain of children farther apart.
    /// </summary>
    float SPAWN_DISTANCE_STEP = 80;

    float _spawnDistance;
    bool _waveChanged;
    int _laserIndex;
    Timer _laserTimer;
    float _laserAngle;

    BossBasicLaser[] _lasers;
    public BossBasicLaser[] Lasers
    {
        get
        {
            return _lasers;
        }

        set
        {
            _lasers = value;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
            SPAWN_DISTANCE_STEP = 150;

        _laserTimer = new Timer(0.05f, delegate ()
        {
            if (_laserIndex < _lasers.Length && _waveChanged == false)
            {
                _lasers[_laserIndex].Spawn(Position + -Vector2.right * _spawnDistance, _laserAngle, 1100, 0.5f, LaserColors.Purple, 1f);
                // Mirrors the angle for each child: 40 becomes -40 and wraps to 320, then 320
                // becomes -320 and wraps back to 40.
                _laserAngle *= -1;
                if (_laserAngle < 0)
                    _laserAngle += 360;

                _spawnDistance += SPAWN_DISTANCE_STEP;
                ++_laserIndex;
            }
        });
        _laserTimer.Start();
    }

    public void Unspawn(bool onWaveChange)
    {
        base.Unspawn();
        // The flag makes the timer callback skip the remaining children and lets DeactivateOrb
        // finish without waiting for them.
        _waveChanged = onWaveChange;
    }

    protected override void OnCreateObject()
    {
        _activateDuration = 0.5f;
        _deactivateDuration = 0.25f;

        _laserTimer.TimeInterval = 0.05f;

        // Integer Random.Range excludes its upper bound, so the first angle is 30..44 degrees and
        // the first child sits 100..129 units to the left.
        _laserAngle = 45 + Random.Range(-15, 0);
        _waveChanged = false;
        _laserIndex = 0;
        _spawnDistance = 100 + Random.Range(0, 30);
    }

    protected override void DeactivateLaser(float deltaTime)
    {
        if (_easePercentage < 1.0f)
        {
            _easePercentage += deltaTime / _deactivateDuration;

            float percentageY = Easing.EaseOut(_easePercentage, EasingType.Sine);
            float y = MathHelper.Lerp(_currentLaserWidth, 1.0f, percentageY);
            LaserSize = new Vector2(LaserSize.x, y);

            float percentageAlpha = Easing.EaseOut(_easePercentage, EasingType.Linear);
            float alpha = MathHelper.Lerp(1.0f, 0.0f, percentageAlpha);
            LaserBullet.Alpha = alpha;
        }
        else
        {
            _easePercentage = 0.0f;
            _laserState = DeactivateOrb;
        }
    }

    protected override void DeactivateOrb(float deltaTime)
    {
        _laserTimer.Update(deltaTime);
        if (_easePercentage < 1.0f)
        {
            _easePercentage += deltaTime / _deactivateDuration;

            float percentageX = Easing.EaseOut(_easePercentage, EasingType.Sine);
            float x = MathHelper.Lerp(_currentOrbWidth, 0.02f, percentageX);
            LaserOrb.Scale = new Vector2(x, x);

            float percentageAlpha = Easing.EaseOut(_easePercentage, EasingType.Linear);
            float alpha = MathHelper.Lerp(1.0f, 0.0f, percentageAlpha);
            LaserOrb.Alpha = alpha;
        }
        else
        {
            // After the orb has faded, the object stays in this state with its timer still firing
            // until the chain ends. It then clears its state and deactivates.
            if (_laserIndex >= _lasers.Length || _waveChanged == true)
            {
                _laserState = null;
                OnDestroyObject();

                m_cachedGameobject.SetActive(false);
            }
        }
    }
}
