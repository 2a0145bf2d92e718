/*
 * Takes two boss entities around the edges of the play area in four eased legs, firing lasers from
 * ten fixed emitters as they pass. Start lays out the emitters and sets the first leg. _state
 * holds the current leg method, and UpdatePattern runs it together with the shared timer. Each leg
 * eases both entities toward their targets through Moves. When a leg ends, it clears _state and
 * arms the timer for 5 s, and the timer's Fire sets up the next leg. After the fourth leg, control
 * passes to the owner wave.
 */
using UnityEngine;

public class Boss31Pattern21 : BossWavePattern31
{
    /// <summary>
    /// Laser i is always spawned at _laserPositions[i]. The groups are: 0–1 on the right side, 2–4
    /// along the top, 5–6 on the left and 7–9 along the bottom.
    /// </summary>
    private Boss31Laser21[] _lasers;
    private Vector2[] _laserPositions;
    private float START_MOVE_SPEED = 15f;
    private float LASER_DISTANCE = 300f;
    private int LASER_COUNT = 10;
    private StateMachine _state;
    /// <summary>
    /// One timer serves every pause. A null Fire means it is idle, and each leg assigns both its
    /// interval and its Fire before relying on it, so the 99 s set in Start is replaced.
    /// </summary>
    private Timer _waitTimers;
    private Vector2[] _targetPositions;
    private Vector2[] _currentPositions;
    private float _moveDuration;
    private float _easePercentage;

    private void Start()
    {
        _startPositions[0] = new Vector2(900, 540);
        _startPositions[1] = new Vector2(900, 100);
        StartPatternDelayTime = 1f;

        _laserPositions = new Vector2[LASER_COUNT];
        _lasers = new Boss31Laser21[LASER_COUNT];
        for (int i = 0; i < LASER_COUNT; ++i)
        {
            _lasers[i] = BossBasicLaser.LoadInstance("Boss31Laser21") as Boss31Laser21;
            _boss.BossItems.Add(_lasers[i].gameObject);
        }

		_moveToStartPosSpeed = START_MOVE_SPEED;
        // The right column starts at (890,170) and steps up by LASER_DISTANCE, giving (890,470)
        // for index 1.
        Vector2 laserPosition = new Vector2(890, 170);
        for (int i = 0; i < 2; ++i)
        {
            _laserPositions[i] = laserPosition;
            laserPosition += new Vector2(0, LASER_DISTANCE);
        }

        // The top row runs leftward: (780,590), (480,590), (180,590).
        laserPosition = new Vector2(780, 590);
        for (int i = 2; i < 5; ++i)
        {
            _laserPositions[i] = laserPosition;
            laserPosition -= new Vector2(LASER_DISTANCE, 0);
        }

		laserPosition = new Vector2(50, 470);
        for (int i = 5; i < 7; ++i)
        {
            _laserPositions[i] = laserPosition;
            laserPosition -= new Vector2(0, LASER_DISTANCE);
        }

		laserPosition = new Vector2(180, 50);
        for (int i = 7; i < 10; ++i)
        {
            _laserPositions[i] = laserPosition;
            laserPosition += new Vector2(LASER_DISTANCE, 0);
        }

        _targetPositions = new Vector2[2];
        _currentPositions = new Vector2[2];
        // The first leg takes entity 0 from (900,540) to (100,540) and entity 1 from (900,100) up
        // to (900,540).
        _onStartPattern = () =>
        {
            _currentPositions[0] = _startPositions[0];
            _currentPositions[1] = _startPositions[1];
            _targetPositions[0] = new Vector2(100, 540);
            _targetPositions[1] = _startPositions[0];
            _state = new StateMachine(RightUp);
          };
        _waitTimers = new Timer(99f, null);
        _waitTimers.Start();
    }

    protected override void OnStartArrivalOnce()
    {   
        // CleanLasers removes itself after it runs, so the lasers are cleared once for each
        // subscription.
        Boss.OnWaveChange += CleanLasers;
    }

    private void CleanLasers()
    {
        for (int i = 0; i < LASER_COUNT; ++i)
        {
            _lasers[i].Unspawn(true);
        }
        Boss.OnWaveChange -= CleanLasers;
    }

    public override void Initialize()
    {
        base.Initialize();
        _easePercentage = 0;
        // With _state null, nothing moves until _onStartPattern sets the first leg.
        _state = null;
        _moveDuration = 2f;
    }

    protected override void UpdatePattern(float deltaTime)
    {     
        if (_state != null)
        {

            _state(deltaTime * TimeManager.GlobalSpeedMultiplier);
        }
        // The timer advances only while a Fire is armed.
        if (_waitTimers.Fire != null)
        {
            _waitTimers.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        }
    }

    private void RightUp(float deltaTime)
    {
        Moves(deltaTime);

        // Checking for a null Fire arms the pause once per leg. Clearing _state stops the leg from
        // running during the pause.
        if (_easePercentage >= 1f && _waitTimers.Fire == null)
        {
            _state = null;
            _boss.Entities[0].FlipX = true;
            _waitTimers.TimeInterval = 5f;
            // Entity 1 takes entity 0's old target, so it trails one corner behind. After this
            // leg, entity 0 heads from (100,540) to (100,100) and entity 1 from (900,540) to
            // (100,540).
            _waitTimers.Fire = () =>
            {
                _easePercentage = 0f; 
                _currentPositions[0] = _targetPositions[0];
                _currentPositions[1] = _targetPositions[1];
                _targetPositions[1] = _targetPositions[0];
                _targetPositions[0] = new Vector2(100, 100);
                _state = new StateMachine(UpLeft);
                _waitTimers.Fire = null;
            };
        }

        //Vertical
        for (int i = 2; i < 5; ++i)
        {
            // An emitter fires once entity 0 has moved left past its x, and Spawn is called on
            // every frame while that stays true.
            if (_boss.Entities[0].Position.x < _laserPositions[i].x)
            {
                _lasers[i].Spawn(_laserPositions[i], 270, 1100f, 1f, LaserColors.Blue, 3f);
            }
        }

        //Horizantal
        for (int i = 0; i < 2; ++i)
        {
            // Entity 1 is climbing the right side here, so each side emitter fires once entity 1
            // rises above it.
            if (_boss.Entities[1].Position.y > _laserPositions[i].y)
            {
                _lasers[i].Spawn(_laserPositions[i], 180, 1100, 1, LaserColors.Red, 3f);
            }
        }
    }
    private void UpLeft(float deltaTime)
    {
        Moves(deltaTime);

        if (_easePercentage >= 1f && _waitTimers.Fire == null)
        {
            _state = null;
            _boss.Entities[1].FlipX = true;
            _waitTimers.TimeInterval = 5f;
            _waitTimers.Fire = () =>
            { 
                _easePercentage = 0f;
                _currentPositions[0] = _targetPositions[0];
                _currentPositions[1] = _targetPositions[1];
                _targetPositions[1] = _targetPositions[0];
                _targetPositions[0] = new Vector2(900, 100);
                _state = new StateMachine(BottomLeft);
                _waitTimers.Fire = null;
             };
        }
        //Vertical
        for (int i = 2; i < 5; ++i)
		{
            if (_boss.Entities[1].Position.x < _laserPositions[i].x)
			{
				_lasers[i].Spawn(_laserPositions[i], 270, 1100f, 1f, LaserColors.Red, 3f);
            }
        }
        //Horizantal
        for (int i = 5; i < 7; ++i)
		{
            if (_boss.Entities[0].Position.y < _laserPositions[i].y)
			{
				_lasers[i].Spawn(_laserPositions[i], 0, 1100, 1, LaserColors.Blue, 3f);
			}
        }
    }
    private void BottomLeft(float deltaTime)
    {
        Moves(deltaTime);

        if (_easePercentage >= 1f && _waitTimers.Fire == null)
        {
            _state = null;
            _boss.Entities[0].FlipX = false;
            _waitTimers.TimeInterval = 5f;
            _waitTimers.Fire = () =>
            {
                _easePercentage = 0f; 
                _currentPositions[0] = _targetPositions[0];
                _currentPositions[1] = _targetPositions[1];
                _targetPositions[1] = _targetPositions[0];
                _targetPositions[0] = new Vector2(900, 540);
                _state = new StateMachine(BottomRight);
                _waitTimers.Fire = null;
            };
        }

        //Vertical
        for (int i = 7; i < 10; ++i)
        {
            if (_boss.Entities[0].Position.x > _laserPositions[i].x)
            {
                _lasers[i].Spawn(_laserPositions[i], 90, 1100f, 1f, LaserColors.Blue, 3f);
            }
        }
        //Horizantal
        for (int i = 5; i < 7; ++i)
        {
            if (_boss.Entities[1].Position.y < _laserPositions[i].y)
            {
                _lasers[i].Spawn(_laserPositions[i], 0, 1100f, 1f, LaserColors.Red, 3f);
            }
        }
    }
    private void BottomRight(float deltaTime)
    {
        Moves(deltaTime);

        if (_easePercentage >= 1f && _waitTimers.Fire == null)
        {
            _state = null;
            _boss.Entities[1].FlipX = false;
            _waitTimers.TimeInterval = 5f;
            _waitTimers.Fire = () =>
            {
                // The last pause ends the pattern rather than starting another leg.
                _ownerWave.NextPattern();
                _waitTimers.Fire = null;
            };
        }

        //Vertical
        for (int i = 7; i < 10; ++i)
        {
            if (_boss.Entities[1].Position.x > _laserPositions[i].x)
            {
                _lasers[i].Spawn(_laserPositions[i], 90, 1100, 1, LaserColors.Red, 3f);
            }
        }
        //Horizantal
        for (int i = 0; i < 2; ++i)
        {
            if (_boss.Entities[0].Position.y > _laserPositions[i].y)
            {
                _lasers[i].Spawn(_laserPositions[i], 180, 1100, 1, LaserColors.Blue, 3f);
            }
        }
    }

    /// <summary>
    /// Eases both entities over _moveDuration seconds. With 2 s and a 0.5 s frame, the raw
    /// percentage goes 0 → 0.25 before sine ease-out is applied. Positions stop updating once the
    /// percentage reaches 1.
    /// </summary>
    private void Moves(float deltaTime)
    {
        if (_easePercentage < 1)
        {
            _easePercentage += deltaTime / _moveDuration;
            float _currentEasePercentage = Easing.EaseOut(_easePercentage, EasingType.Sine);
            for (int i = 0; i < 2; ++i)
            {
                float x = MathHelper.Lerp(_currentPositions[i].x,
                                    _targetPositions[i].x,
                                    _currentEasePercentage);
                float y = MathHelper.Lerp(_currentPositions[i].y,
                                    _targetPositions[i].y,
                                    _currentEasePercentage);
                _boss.Entities[i].Position = new Vector2(x, y);
            }
        }
    }
}
