/*
 * Runs a bomb special centred on the player. Activate shows a tiny circle, makes the player immune
 * and blinking, and clears enemy bullets. GrowSlashing then grows the circle while it follows the
 * player, and every 0.125 s DamageEnemies hits every active enemy for 25, clears bullets and
 * spawns one scratch effect in a screen quadrant. After eight scratches the state becomes null.
 * Update then waits until no ScratchFX is active, fires three final scratches, deals 2000 to every
 * enemy, flashes the screen and switches to Fade. Fade expands and fades the circle, then hides it
 * and gives the player back their normal state.
 */
using UnityEngine;

public class Bomb : MonoBehaviour
{
	private const int DAMAGE_PER_SCRATCH = 25;
	private const int FINAL_DAMAGE = 2000;
	private const int SCRATCH_COUNT = 8;

	private const float ACTIVE_TIME = 1.0f;
	private const float OFFSET = 150.0f;
	
	public static Bomb Instance = null;
	
	private GameObject _go;
	private SpriteControllerTK2D m_sprite;
	
	private float _damagerTimeRemaining;
	private int _scratchCount;
	
	private StateMachine CircleState;
	
	/// <summary>
	/// Tracks which of the four quadrants has received a scratch this activation, so the last four
	/// scratches can be forced into the empty ones.
	/// </summary>
	private bool[] _isQuadrantFilled = new bool[4];
	private int _lastQuadrant = 1;
	
	void Awake()
	{	
		Instance = this;
		
		_go = gameObject;
		
		m_sprite = GetComponent<SpriteControllerTK2D>();
		
		TimeManager.RegisterPausedComponent(this);
	}
	
	void Start()
	{
		Initialize();
		_go.SetActive(false);
		TimeManager.RegisterPausedComponent(this);
	}
	
	private void Initialize()
	{		
		// Sprite (Circle)
		m_sprite.Position = Player.Position;
		m_sprite.Scale = Vector2.one * 0.01f;
		m_sprite.Alpha = 1.0f;

		_scratchCount = SCRATCH_COUNT;
		
		// The first scratch comes 0.125 s after activation, so the eight scratches take about one
		// second.
		_damagerTimeRemaining = 0.125f;
		for(int i = 0; i < _isQuadrantFilled.Length; ++i)
		{
			_isQuadrantFilled[i] = false;
		}
		
		// State Machine
		CircleState = GrowSlashing;
	}
	
	void Update()
	{
		float deltaTime = Time.deltaTime;
		
		if(CircleState != null)
		{
			CircleState(deltaTime);
		}
		
		// A count of 0 means all eight scratches have spawned; setting it to -1 makes this finale
		// run only once per activation.
		if(_scratchCount == 0 && ScratchFX.ActiveCount == 0)
		{
			_scratchCount = -1;

			(RGPoolManager.Spawn("BombScratch") as ScratchFX).Initialize(new Vector2(330.0f, 370.0f), 60.0f, 2.0f);
			(RGPoolManager.Spawn("BombScratch") as ScratchFX).Initialize(new Vector2(480.0f, 320.0f), 60.0f, 4.0f);
			(RGPoolManager.Spawn("BombScratch") as ScratchFX).Initialize(new Vector2(630.0f, 270.0f), 60.0f, 2.0f);
				 
			RGSoundManager.PlaySFXOneShot("SlashChug");
	
			if(Enemy.ActiveEnemies != null)
			{
				if(Enemy.ActiveEnemies.Count > 0)
				{
					// Iterating from the end means an enemy that leaves the list during Damaged
					// does not shift any index still to be visited.
					for(int i = Enemy.ActiveEnemies.Count - 1; i >= 0; --i)
					{
						Enemy.ActiveEnemies[i].Damaged(FINAL_DAMAGE);
					}
				}
			}
			
			EnemyBullet.ClearBullets(false);		
			ScreenFlash.Flash();
			
			CircleState = Fade;
		}
	}
	
	private void GrowSlashing(float deltaTime)
	{
		if(m_sprite.Scale.x < 0.5f)
		{
			// The scale grows by 2 per second, so going from 0.01 to past 0.5 takes about a
			// quarter second; the check comes before the add, so it can end slightly above 0.5.
			m_sprite.Scale += Vector2.one * deltaTime * (1.0f / ACTIVE_TIME) * 2.0f;
		}
		
		Damager(deltaTime);
		
		// Follow the player
		m_sprite.Position = Player.Position;
	}
	
	private void Fade(float deltaTime)
	{		
		if(m_sprite.Alpha > 0.0f)
		{
			// Alpha falls by 1 per second, so the fade lasts about one second while the scale
			// grows three times as fast as it did before.
			m_sprite.Scale += Vector2.one * deltaTime * (1.0f / ACTIVE_TIME) * 3.0f;
			m_sprite.Alpha -= deltaTime * (1.0f / ACTIVE_TIME);
		}
		else
		{
			_go.SetActive(false);
			Player.Immune = false;;
			Player.Blink(false);
			
			CircleState = null;
		}
	}
	
	// Damager
	private void Damager(float deltaTime)
	{
		_damagerTimeRemaining -= deltaTime;
		
		if(_damagerTimeRemaining <= 0.0f)
		{
			DamageEnemies();
			_damagerTimeRemaining = 0.125f;
		}
	}
	
	// Damage Method
	private void DamageEnemies()
	{
		if(Enemy.ActiveEnemies != null)
		{
			if(Enemy.ActiveEnemies.Count > 0)
			{
				for(int i = Enemy.ActiveEnemies.Count - 1; i >= 0; --i)
				{
					Enemy.ActiveEnemies[i].Damaged(DAMAGE_PER_SCRATCH);
				}
			}
		}
		
		EnemyBullet.ClearBullets(false);
		
		int targetQuadrant = 0;
		Vector2 scratchPosition;
		do
		{
			// The x range is 150 to 811 and the y range is 150 to 491. A point with x > 480 and y
			// > 320 is quadrant 1, the other quadrants go 2, 3, 4 around it, and quadrant q is
			// stored at index q - 1.
			scratchPosition = new Vector2(UnityEngine.Random.Range(OFFSET, 811.0f), UnityEngine.Random.Range(OFFSET, 491.0f));
			
			if(scratchPosition.x > 480.0f && scratchPosition.y > 320.0f)
				targetQuadrant = 1;
			else if(scratchPosition.x < 480.0f && scratchPosition.y < 320.0f)
				targetQuadrant = 3;
			else if(scratchPosition.x > 480.0f && scratchPosition.y < 320.0f)
				targetQuadrant = 4;
			else if(scratchPosition.x < 480.0f && scratchPosition.y > 320.0f)
				targetQuadrant = 2;
			
			_isQuadrantFilled[targetQuadrant - 1] = true;
		} while(_lastQuadrant == targetQuadrant);
		
		_lastQuadrant = targetQuadrant;
		
		// The count starts at 8 and drops after each scratch, so this branch covers the last four
		// scratches. Each one moves into the first quadrant, in index order, that still has no
		// scratch, so by the end all four quadrants are covered.
		if(_scratchCount <= 4)
		{
			for(int i = 0; i < _isQuadrantFilled.Length; ++i)
			{
				if(!_isQuadrantFilled[i])
				{
					if(i == 0)
					{
						scratchPosition = new Vector2(UnityEngine.Random.Range(480.0f, 811.0f), UnityEngine.Random.Range(320.0f, 491.0f));
					}
					else if(i == 1)
					{
						scratchPosition = new Vector2(UnityEngine.Random.Range(OFFSET, 480.0f), UnityEngine.Random.Range(320.0f, 491.0f));
					}
					else if(i == 2)
					{
						scratchPosition = new Vector2(UnityEngine.Random.Range(OFFSET, 480.0f), UnityEngine.Random.Range(OFFSET, 320.0f));
					}
					else if(i == 3)
					{
						scratchPosition = new Vector2(UnityEngine.Random.Range(480.0f, 811.0f), UnityEngine.Random.Range(OFFSET, 320.0f));
					}
					
					_isQuadrantFilled[i] = true;
					break;
				}
			}
		}

		(RGPoolManager.Spawn("BombScratch") as ScratchFX).Initialize(scratchPosition, UnityEngine.Random.Range(0, 361), UnityEngine.Random.Range(1.0f, 1.75f));
		RGSoundManager.PlaySFX("Slash2");
		
		_scratchCount--;
		
		if(_scratchCount == 0)
		{
			// Clearing the state stops both the growth and the following; Update's finale takes
			// over once the scratch effects are gone.
			CircleState = null;
		}
	}
	
	public static void Activate()
	{
		Instance._go.SetActive(true);
		Instance.Initialize();
		
		Player.Immune = true;
		Player.Blink(true);
		
		EnemyBullet.ClearBullets(false);
	}
}
