/*
 * Runs an enemy that drops pickups when destroyed. InitializeLauncherAndPickup gets the Launcher
 * and records current health as the maximum. It also picks a pickup count from 1 to 15 by health
 * band, so it must run before a spawn restores health. Each pool spawn restores that health and
 * starts an immunity window of InvisibleTime, shown by a shield effect. Damage is ignored while
 * inactive, off-screen, immune or dead. Otherwise a coroutine subtracts it and flashes the sprite
 * red for 0.05 s; at zero health it awards score, drops pickups, plays a sound and effect, and
 * unspawns.
 */
using UnityEngine;

public class WaveMinion : Minion
{
	protected int		_pickupCount;
	protected bool		_isImmune;
	protected int		_maxHealth;

	public Launcher 	_launcher;

	public Launcher Launcherz
	{
		get { return _launcher; }
		set { _launcher = value; }
	}

	/*_init____________________________________________________________________________*/
	public void InitializeLauncherAndPickup()
	{
		_launcher = _go.GetComponent<Launcher>();
		_launcher.Initialize();
		_maxHealth = _health;

		// Bands are upper-inclusive. Example: 80 gives 1, 150 gives 3, 2501 gives 15. Zero or
		// negative health also gives 1.
		if (_health <= 80)
		{
			_pickupCount = 1;
		}

		else if (_health > 80 && _health <= 100)
		{
			_pickupCount = 2;
		}

		else if (_health > 100 && _health <= 200)
		{
			_pickupCount = 3;
		}

		else if (_health > 200 && _health <= 300)
		{
			_pickupCount = 4;
		}

		else if (_health > 300 && _health <= 400)
		{
			_pickupCount = 5;
		}

		else if (_health > 400 && _health <= 500)
		{
			_pickupCount = 6;
		}

		else if (_health > 500 && _health <= 700)
		{
			_pickupCount = 7;
		}

		else if (_health > 700 && _health <= 900)
		{
			_pickupCount = 8;
		}

		else if (_health > 900 && _health <= 1100)
		{
			_pickupCount = 9;
		}

		else if (_health > 1100 && _health <= 1350)
		{
			_pickupCount = 10;
		}

		else if (_health > 1350 && _health <= 1600)
		{
			_pickupCount = 11;
		}

		else if (_health > 1600 && _health <= 1850)
		{
			_pickupCount = 12;
		}

		else if (_health > 1850 && _health <= 2100)
		{
			_pickupCount = 13;
		}

		else if (_health > 2100 && _health <= 2500)
		{
			_pickupCount = 14;
		}

		else if (_health > 2500)
		{
			_pickupCount = 15;
		}
	}

	/*_Life_Death_cycle_________________________________________________________________*/
	protected override void OnCreateObject()
	{
		base.OnCreateObject();
		// Pooled copies are reused: each spawn starts with full health.
		_health = _maxHealth;

		// Immune even when InvisibleTime is 0. Update then clears it on the first frame, because
		// the remaining time is already at or below zero.
		_isImmune = true;

		_invisibleTimeRemaining = InvisibleTime;
		if (_invisibleTimeRemaining > 0)
		{
			EnemyShieldFX _fx = RGPoolManager.Spawn("EnemyShieldFX") as EnemyShieldFX;
			_fx.Initialize(this, _invisibleTimeRemaining);
		}
	}

	protected override void Update()
	{
		if (_isImmune)
		{
			// Scaled by the global speed multiplier, so the window pauses with the game.
			_invisibleTimeRemaining -= Time.deltaTime * TimeManager.GlobalSpeedMultiplier;
			if (_invisibleTimeRemaining <= 0f)
			{
				_isImmune = false;
			}
		}
	}

	/*_Damaged__________________________________________________________________________*/
	public override void Damaged(int amount)
	{
		if (!_go.activeInHierarchy || _sprite.IsOutOfView || _isImmune || _isDead)
		{
			return;
		}

		this.StartCoroutine(damaged(amount));
	}

	protected override System.Collections.IEnumerator damaged(int amount)
	{
		int _healthBuffer = _health;

		_health -= amount;
		// Health never goes below 0.
		_health = Mathf.Max(_health,0);

		if (_health <= 0 && !_isDead)
		{
			// Score counts only the health actually removed. Example: 30 health hit for 50 scores
			// 30 × 10 = 300.
			ScoreManager.AddScore(Mathf.Min(_healthBuffer, amount) * 10);

			// Marked dead before the pickups spawn, so later Damaged calls return early.
			_isDead = true;

			//Drop pickup
			for (int _i = 0; _i < _pickupCount; _i++)
			{
				Pickup _pickup = RGPoolManager.Spawn("Pickup") as Pickup;
				_pickup.Position = _sprite.Position;

			}

			RGSoundManager.PlaySFX("MonsterDie3");

			//Spawn DyingPieces
			EnemyDeathFX _deathFX = RGPoolManager.Spawn("EnemyDeathFX") as EnemyDeathFX;
			_deathFX.Initialize(_sprite.Position, _sprite.Size);

			this.Unspawn();
			yield return null;
		}

		_sprite.Colors = Color.red;

		yield return new WaitForSeconds(0.05f);

		_sprite.Colors = Color.white;
	}
}
