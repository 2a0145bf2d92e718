/*
 * The first boss pattern: meteors fall from above on a timer while the boss pauses and glides
 * between random spots on the right side. The move timer advances only while the boss is not
 * gliding. After five glides, its next tick hands over to the next pattern. On arrival the magic
 * circle appears and a one-shot wave-change handler is registered to clear the meteors still
 * alive.
 */
using UnityEngine;

// Phase 6, wave 1, pattern 1
// Boss sama Magic Circle geser atas-bawah diam, nembak meteor (batu) ke bwh
public class Boss61Pattern11 : BossWavePattern
{
    private const float MOVE_SPEED = 10f;       //Move speed, kecepatan berpindah horizontal
    private const float MOVE_DURATION = 1.0f;   //Move Duration, tempo bergeser (horizontal-vertikal)
    private const float MOVE_INTERVAL = 2.0f;   //Move Interval, tempo diam
    private const float MOVE_COUNT = 5;       //Move Count, jumlah pergeseran sebelum lanjut ke pattern 2

    // Penembakan
    private Timer _shootTimer;                  // Timer kapan meteorz diluncurin
    private float METEOR_INTERVAL = 0.5f;       // Interval meteorz jatoh

    // Animasi penggeseran
    private float _easePercentage;              // % ease
    private Vector2 _targetPosition;            // Target position
    private Vector2 _currentPosition;           // Di mana dia
    private bool _move;                         // Lagi gerak apa ga
    private int _moveCounter;                       // berapa kali udh geser
    private Timer _moveTimer;                          // durasi bergerak

    protected override void Awake()
    {
        base.Awake();
        // Meteor interval is 2 s on Easy and 1.25 s on Normal. Any other difficulty keeps 0.5 s.
        if (SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Easy)
        {
            METEOR_INTERVAL = 2f;
        }
        else if(SaveDataManager.GeneralData.CurrentDifficulty == Difficulty.Normal)
        {
            METEOR_INTERVAL = 1.25f;
        }
    }

    private void Start()
    {
        // The start spot depends on the boss width, so it is set here rather than as a constant.
        _startPosition = new Vector2(1050 - _bossSprite.Size.x, 320);
        _moveToStartPosSpeed = MOVE_SPEED;
        StartPatternDelayTime = 0.5f;
        _currentPosition = _startPosition;
        _targetPosition = _startPosition;
        _shootTimer = new Timer(METEOR_INTERVAL, delegate()
        {
            // Meteors come from the "Boss61Meteor11" pool that Boss61 creates in Initialize.
            Boss61Meteor11 bullet = RGPoolManager.Spawn("Boss61Meteor11") as Boss61Meteor11;
            // Spawn x is an integer from 200 to 1299, at y 740.
            bullet.Sprite.Position = new Vector2(Random.Range(200, 1300), 740f);
            bullet.Speed = Random.Range(100, 150);

            // Integer angle from 225 to 249 degrees, so meteors fall down and to the left.
            float angle = Random.Range(225, 250);
            bullet.Direction = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
        });
        _shootTimer.Start();

        _moveTimer = new Timer(MOVE_INTERVAL, delegate ()
       {

            // Counting: moves 1 to 5 each start a glide. The tick after the fifth glide, one more
            // 2 s pause later, advances the pattern.
            if (_moveCounter == MOVE_COUNT)
           {
               _ownerWave.NextPattern();
           }
           else
           {
               _move = true;
               _easePercentage = 0;
               _currentPosition = _targetPosition;
               // Random target with x from 700 to 899 and y from 80 to 559. _currentPosition is
               // set to the previous target so the ease starts where the last glide ended.
               _targetPosition = new Vector2(Random.Range(700, 900), Random.Range(80, 560));
                _moveCounter++;
           }
       });
        _moveTimer.Start();
    }

    // Munculkan magic circle di bawah boss
    protected override void OnStartArrivalOnce()
    {
        (_ownerBoss as Boss61).Circle.Spawn(_bossSprite.Position + new Vector2(MOVE_SPEED, 0), new Vector2(400, 400));
        // Registered once per arrival. ClearMeteor unsubscribes itself after one run.
        Boss.OnWaveChange += ClearMeteor;
    }
    
    private void ClearMeteor()
    {
        if(Enemy.ActiveEnemies != null && Enemy.ActiveEnemies.Count > 0)
        {
            // Walks backward, so if Unspawn removes the meteor from ActiveEnemies, the entries not
            // yet visited keep their indices.
            for (int enemyIndex = Enemy.ActiveEnemies.Count - 1; enemyIndex >= 0; --enemyIndex)
            {
                if (Enemy.ActiveEnemies[enemyIndex] is Boss61Meteor11)
                {
                    (Enemy.ActiveEnemies[enemyIndex] as Boss61Meteor11).Unspawn();
                }
            }
        }

            Boss.OnWaveChange -= ClearMeteor;
    }

    public override void Initialize()
    {
        base.Initialize();
        _move = false;
        // Resets the glide count and positions so a re-run of the pattern starts from
        // _startPosition with five fresh glides.
        _moveCounter = 0;
        _currentPosition = _startPosition;
        _targetPosition = _startPosition;
    }

    protected override void UpdatePattern(float deltaTime)
    {
        _shootTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);

        // _move stays true after a glide. Once _easePercentage reaches 1, control falls through to
        // the move timer, which then times the pause.
        if (_move && _easePercentage < 1)
        {
            // Progress advances deltaTime/MOVE_DURATION, so a glide lasts about 1 s at normal
            // global speed, with a sine ease-out on both axes.
            _easePercentage += deltaTime / MOVE_DURATION * TimeManager.GlobalSpeedMultiplier;
            float easePercentage = Easing.EaseOut(_easePercentage, EasingType.Sine);
            float boundX = MathHelper.Lerp(_currentPosition.x, _targetPosition.x, easePercentage);
            float boundY = MathHelper.Lerp(_currentPosition.y, _targetPosition.y, easePercentage);
            _bossSprite.Position = new Vector2(boundX, boundY);
        }
        else
        {
            _moveTimer.Update(deltaTime * TimeManager.GlobalSpeedMultiplier);
        }
    }
}
