/*
 * Explosion body of the bomb special: SpecialBomb sizes and places it, reveals it, grows it, then
 * calls its damage, shake and spark routines each frame before fading and hiding it. Contact with
 * an Enemy- or Boss-tagged object deals DAMAGE through the collider callback, and the collider is
 * switched on only by Show and by the toggling in Damager.
 */
using UnityEngine;

public class SpecialBombExplosion : MonoBehaviour
{
	private const float GROW_SPEED			 = 5000;
	private const float SHAKE_RATE			 = 0.025f;
	private const float SHAKE_MAGNITUDE		 = 5.0f;
	private const float DAMAGER_RATE		 = 0.025f;

	private const float MAX_DAMAGE = 300;
	private const float MIN_DAMAGE = 80;

	private const float ELECTRICFX_INTENSITY = 0.1f;

	private Vector2 BOMB_INITIAL_SIZE = new Vector2(30, 30);
	private int DAMAGE = 150;

	private UnitySpriteController m_sprite;
	private AFCollider m_collider;

	private float _damagerTimeRemaining;
	private float _shakerTimeRemaining;
	private float _electricFXTimeRemaining;

	private Vector2 _explodePosition;
	private Vector2 _targetSize;

	public void Awake()
	{
		m_sprite  = GetComponent<UnitySpriteController>();
		m_collider = GetComponent<AFCollider>();
		m_collider.Owner = this;
		m_collider.onEnter = collide;

		// Creates the spark pool once, with 50 preloaded for Electrica to draw from.
		RGPoolManager.CreatePool("BombElectricFX", "Prefabs/GamePlay/Specials/Effects/BombElectricFX");
		RGPoolManager.Preload("BombElectricFX", 50);
	}

	public void InitializeBomb(Vector2 position, Vector2 targetSize)
	{
		// Smaller explosions hit harder: DAMAGE is 80 + 192 / size × 300, capped at 300. Size
		// 487.5 gives 80 + 118 = 198; any size up to about 261 hits the cap.
		DAMAGE = (int)(MIN_DAMAGE + (192 / targetSize.x * MAX_DAMAGE));
		DAMAGE = (int)Mathf.Min(DAMAGE, MAX_DAMAGE);

		m_sprite.Visible = false;

		m_sprite.Position = position;
		_explodePosition = position;
		m_sprite.Scale = BOMB_INITIAL_SIZE;

		m_sprite.Alpha	= 1.0f;

		m_collider.Coll.enabled = false;

		_targetSize = targetSize;

		_damagerTimeRemaining = DAMAGER_RATE;
		_shakerTimeRemaining = DAMAGER_RATE;
	}

	public void Show()
	{
		m_sprite.Visible = true;
		m_collider.Coll.enabled = true;
	}

	public void Hide()
	{
		m_sprite.Visible = false;
		m_collider.Coll.enabled = false;
	}

	/// <summary>
	/// Widens the sprite by 5000 per second and returns true once the height reaches the target,
	/// snapping both axes to the target width; from 30 to 487.5 takes about 0.09 s.
	/// </summary>
	public bool Grow(float deltaTime)
	{
		m_sprite.Scale += Vector2.one * deltaTime * GROW_SPEED;

		if (m_sprite.Scale.y >= _targetSize.y)
		{
			m_sprite.Scale = Vector2.one * _targetSize.x;
			return true;
		}
		
		return false;
	}

	public bool Fade(float deltaTime)
	{
		if(m_sprite.Alpha > 0) m_sprite.Alpha -= deltaTime * 4;
		
		if(m_sprite.Alpha <= 0)
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Starting from the enabled state Show leaves, the collider is on for one 0.025 s window and
	/// off for the next.
	/// </summary>
	public void Damager(float deltaTime)
	{
		_damagerTimeRemaining -= deltaTime;

		if (_damagerTimeRemaining <= 0.0f)
		{
			m_collider.Coll.enabled = !m_collider.Coll.enabled;

			_damagerTimeRemaining = DAMAGER_RATE;
		}
	}

	public void Shaker(float deltaTime)
	{
		_shakerTimeRemaining -= deltaTime;

		if (_shakerTimeRemaining <= 0.0f)
		{
			m_sprite.Position = _explodePosition + new Vector2(Random.Range(-SHAKE_MAGNITUDE, SHAKE_MAGNITUDE),
															   Random.Range(-SHAKE_MAGNITUDE, SHAKE_MAGNITUDE));

			_shakerTimeRemaining = SHAKE_RATE;
		}
	}

	/// <summary>
	/// Every 0.1 s spawns two pooled sparks inside a box of 65% of the target size around the
	/// centre, with a random 0 to 360 degree rotation; size 487.5 gives a box of ±158 and spark
	/// scale 2 × 487.5 / 786, about 1.24.
	/// </summary>
	public void Electrica(float deltaTime)
	{
		_electricFXTimeRemaining -= deltaTime;

		if (_electricFXTimeRemaining <= 0.0f)
		{
			for(int i = 0; i < 2; i++)
			{
				Vector2 boundRange = (_targetSize * 0.65f) / 2.0f;
				SpecialBombElectricFX fx = RGPoolManager.Spawn("BombElectricFX") as SpecialBombElectricFX;
				fx.Sprite.Position = _explodePosition + new Vector2(Random.Range(-boundRange.x, boundRange.x),
																	Random.Range(-boundRange.y, boundRange.y));
				fx.Sprite.Rotation = Random.Range(0, 360 + 1);
				fx.Sprite.Scale = Vector2.one * 2.0f * _targetSize.x / 786;
			}

			_electricFXTimeRemaining = ELECTRICFX_INTENSITY;
		}
	}

	private void collide(MonoBehaviour owner, MonoBehaviour collisionObject)
	{
		if (collisionObject.tag == "Enemy" ||
			collisionObject.tag == "Boss")
		{
			Enemy e = collisionObject as Enemy;
			e.Damaged(DAMAGE);
		}
	}
}
