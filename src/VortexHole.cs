/*
 * Vortex whose phases are driven by outside calls. Initialize hides and shrinks it, Show enables
 * the sprite and trigger, and Activating grows it to its start size. TriggerVortex and GrowVortex
 * enlarge it step by step with one clover effect per step, and Deactivating shrinks it, then fires
 * the flash and explosion. While the trigger is enabled, AFCollider stay and exit reports bend
 * vortexable enemy bullets into orbit and absorb those that reach the centre. The absorbed count
 * sets the explosion's damage and size.
 */
using UnityEngine;

public class VortexHole : MonoBehaviour
{
	private UnitySpriteController m_sprite;
	private AFCollider m_collider;
	
	private Vector2 VORTEX_INITIAL_SIZE = new Vector2(10, 10);
	private Vector2 VORTEX_START_SIZE = new Vector2(100, 100);
	private Vector2 VORTEX_GROW_STEP = new Vector2(85, 85);
	
	private const float GROW_SPEED = 10.0f;
	private const float SHRINK_SPEED = 2.0f;
	
	private const int DAMAGE_PER_BULLET = 10;
	private const float BOMB_SIZE_PER_BULLET = 5;

	private const float ELECTRICFX_INTENSITY = 0.075f;
	
	private Vector2 _vortexTargetSize;
	
	private int _damage;
	private int _absorbedBullet;
	private Vector2 _bombSize;
	
	private bool _isGrowing;
	private int _growCount;
	
	private float _oddAngle;
	private float _evenAngle;
	
	private float _electricFXTimeRemaining;
	
	private System.Collections.Generic.List<SpecialVortexCloverFX> _clovers;
	
	public float OddAngle { get { return _oddAngle; } }
	public float EvenAngle { get { return _evenAngle; } }
	
	public void Awake()
	{
		m_sprite = GetComponent<UnitySpriteController>();
		m_collider = GetComponent<AFCollider>();
		_clovers = new System.Collections.Generic.List<SpecialVortexCloverFX>();
		
		m_collider.Owner = this;
		m_collider.onStay = onstay;
		m_collider.onExit = onexit;
	}
		
	public void Initialize(Vector2 startPosition)
	{
		Hide();
		
		m_sprite.Position = startPosition;
		m_sprite.Scale = VORTEX_INITIAL_SIZE;
		
		_vortexTargetSize = VORTEX_START_SIZE;
		_isGrowing = false;
		_growCount = 0;
		_clovers.Clear();
		
		_damage = DAMAGE_PER_BULLET;
		_bombSize = Vector2.zero;
		_absorbedBullet = 0;
	}
	
	public void Show()
	{
		m_collider.Coll.enabled = true;
		m_sprite.Visible = true;
	}
	
	public void Hide()
	{
		m_collider.Coll.enabled = false;
		m_sprite.Visible = false;
	}
	
	public bool Activating(float deltaTime)
	{
		// Grows 1000 scale units per second, so 10 to 100 takes about 0.09 s; returns true once
		// the start size is reached.
		m_sprite.Scale += VORTEX_START_SIZE * deltaTime * GROW_SPEED;

		if (m_sprite.Scale.y >= VORTEX_START_SIZE.y)
		{
			return true;
		}
		
		return false;
	}
	public void RotateClover(float deltaTime)
	{
		// Turns 72 degrees per second, one full turn every 5 s; the even angle mirrors the odd
		// one.
		_oddAngle += deltaTime * 360 / 5;
		if (_oddAngle > 360)
		{
			_oddAngle -= 360;
		}
		_evenAngle = 360 - _oddAngle;
	}
	public void DeactivateClover()
	{
		for (int i = _clovers.Count - 1; i >= 0; --i)
		{
			_clovers[i].StartShrink();
		}
	}
	public bool Deactivating(float deltaTime)
	{
		RotateClover(deltaTime);
		// Shrinks at twice the target size per second, so it takes about 0.5 s however large the
		// vortex grew.
		m_sprite.Scale -= _vortexTargetSize * deltaTime * 2;
		if (m_sprite.Scale.y <= 5)
		{
			ScreenFlash.Flash();
			// With no bullet absorbed, the explosion gets 10 damage and a zero bomb size, as set
			// in Initialize.
			VortexExplosion.Activate(m_sprite.Position, _bombSize, _damage);
			return true;
		}
		
		return false;
	}
	
	public void TriggerVortex()
	{
		_vortexTargetSize += VORTEX_GROW_STEP;
		
		_isGrowing = true;
		
		++_growCount;
		
		// Odd steps get true and even steps false; for example, the first trigger makes the target
		// 185 with depth +2 and reverse true.
		bool isReverseOdd = true;
		if (_growCount % 2 == 0)
		{
			isReverseOdd = false;
		}
		
		SpecialVortexCloverFX clover = RGPoolManager.Spawn("VortexCloverFX") as SpecialVortexCloverFX;
		clover.Initialize(this, _vortexTargetSize, m_sprite.Position, (int)(m_sprite.Depth) + (2 * _growCount), isReverseOdd);
		_clovers.Add(clover);
	}
	
	public void GrowVortex(float deltaTime)
	{
		if (_isGrowing)
		{
			_electricFXTimeRemaining -= deltaTime;
			
			if (_electricFXTimeRemaining <= 0)
			{
				for (int i = 0; i < 2; ++i)
				{
					// Sparks land within ±30% of the current scale around the centre, two every
					// 0.075 s.
					Vector2 scale = m_sprite.Scale * 0.6f / 2;
					SpecialVortexElectricFX electric = RGPoolManager.Spawn("VortexElectricFX") as SpecialVortexElectricFX;
					electric.Sprite.Position = m_sprite.Position + new Vector2(UnityEngine.Random.Range(-scale.x, scale.x), UnityEngine.Random.Range(-scale.y, scale.y));
					electric.Sprite.Rotation = UnityEngine.Random.Range(0, 361);
				}
				_electricFXTimeRemaining = ELECTRICFX_INTENSITY;
			}
			
			// Eases toward the target: each frame closes gap × 5 × deltaTime, and growing ends
			// once within 3 units.
			Vector2 biggerScale = (_vortexTargetSize - m_sprite.Scale) / 2;
			
			m_sprite.Scale += biggerScale * deltaTime * GROW_SPEED;
			if (_vortexTargetSize.y - m_sprite.Scale.y <= 3)
			{
				_isGrowing = false;
			}
		}
	}
	
	private void onstay(MonoBehaviour owner, MonoBehaviour collisionObject)
	{
		if (TimeManager.IsGlobalPause)
		{
			return;
		}
		
		if (collisionObject.tag == "EnemyBullet")
		{
			EnemyBullet bullet = collisionObject as EnemyBullet;
			if (bullet.Vortexable)
			{
				bullet.Speed = 500;
				bullet.Vortexed = true;
				
				bullet.TimeBulleted = false;
				
				Vector2 distance = bullet.Position - m_sprite.Position;
				
				if (distance.magnitude <= 20)
				{
					++_absorbedBullet;
					_damage = _absorbedBullet * DAMAGE_PER_BULLET;
					// Example: four absorbed bullets give 40 damage and a 120 by 120 bomb.
					_bombSize = _absorbedBullet * Vector2.one * BOMB_SIZE_PER_BULLET + Vector2.one * 100;
					
					bullet.TimeBulleted = true;
					bullet.Vortexed = false;
					bullet.Unspawn();
				}
				
				distance.Normalize();
				// Perpendicular to the outward vector, which turns the bullet into a circular
				// orbit.
				Vector2 newDir = new Vector2(distance.y, -distance.x);
				
				// The pull toward the centre scales with frame time; at 1/60 s it is 0.4 against a
				// tangent of 1.
				newDir -= distance * 24 * Time.deltaTime;
				newDir.Normalize();
				
				bullet.Direction = newDir;
				bullet.Sprite.Rotation =  Mathf.Atan2(newDir.y, newDir.x) * Mathf.Rad2Deg + 180;
			}
		}
	}
	
	private void onexit(MonoBehaviour owner, MonoBehaviour collisionObject)
	{
		if (collisionObject.tag == "EnemyBullet")
		{
			EnemyBullet bullet = collisionObject as EnemyBullet;
			// Leaving the trigger restores time-bullet status and, for vortexable bullets, sets
			// speed back to 200.
			bullet.TimeBulleted = true;
			
			if (bullet.Vortexable)
			{
				bullet.Speed = 200;
			}
		}
	}
}
