/*
 * Fires the player's shots on a 0.1-second timer, choosing the pattern from the spell equipped in
 * save data. Awake registers the component with TimeManager as pausable. Start creates and starts
 * the timer with Shoot as its callback, and Update advances it. Ticks during a special or outside
 * gameplay spawn nothing and play no sound.
 */
using System;
using UnityEngine;

public class PlayerLauncher : MonoBehaviour
{
    #region Constants
    private const float SHOOT_INTERVAL = 0.1f;
    private const float ANGLE = 20.0f;
    #endregion

    #region Variables
    private Vector2 m_upDirection;
    private Vector2 m_downDirection;

    private Timer m_shootTimer;
    #endregion

    #region Unity lifecycle
    private void Awake()
    {
        TimeManager.RegisterPausedComponent(this);
    }

    void Start()
    {
        m_shootTimer = new Timer(SHOOT_INTERVAL, Shoot);
        m_shootTimer.Start();

        // These are unit vectors 20 degrees above and below the +x axis, used by the Spread
        // pattern's outer bullets.
        m_upDirection = new Vector2(Mathf.Cos(20.0f * Mathf.Deg2Rad), Mathf.Sin(20.0f * Mathf.Deg2Rad));
        m_downDirection = new Vector2(Mathf.Cos(20.0f * Mathf.Deg2Rad), -Mathf.Sin(20.0f * Mathf.Deg2Rad));
    }

    void Update()
    {
        // Plain frame time is used here, not multiplied by TimeManager.GlobalSpeedMultiplier as
        // the enemy burst timers are.
        m_shootTimer.Update(Time.deltaTime);
    }
    #endregion

    #region Methods
    private void Shoot()
    {
        if (GameManager.IsSpecialActive || !GameManager.IsGameplayRunning) return;

        // Focus: three forward bullets are stacked about 10 apart and jittered; the int
        // Random.Range excludes its maximum, so x varies 65..79.
        if (SaveDataManager.GeneralData.CurrentEquippedSpell == SpellType.Focus)
        {
            (RGPoolManager.Spawn("PlayerBullet") as PlayerBullet).Initialize(Player.Position + new Vector2(75 + UnityEngine.Random.Range(-10, 5), 10 + UnityEngine.Random.Range(-10, 10)), Vector2.right, 0.0f);
            (RGPoolManager.Spawn("PlayerBullet") as PlayerBullet).Initialize(Player.Position + new Vector2(75 + UnityEngine.Random.Range(-10, 5), 20 + UnityEngine.Random.Range(-10, 10)), Vector2.right, 0.0f);
            (RGPoolManager.Spawn("PlayerBullet") as PlayerBullet).Initialize(Player.Position + new Vector2(75 + UnityEngine.Random.Range(-10, 5), 30 + UnityEngine.Random.Range(-10, 10)), Vector2.right, 0.0f);
        }
        else if (SaveDataManager.GeneralData.CurrentEquippedSpell == SpellType.Spread)
        {
            (RGPoolManager.Spawn("PlayerBullet") as PlayerBullet).Initialize(Player.Position + new Vector2(60, ANGLE), m_upDirection, ANGLE);
            (RGPoolManager.Spawn("PlayerBullet") as PlayerBullet).Initialize(Player.Position + new Vector2(70, ANGLE), Vector2.right, 0.0f);
            (RGPoolManager.Spawn("PlayerBullet") as PlayerBullet).Initialize(Player.Position + new Vector2(60, ANGLE), m_downDirection, -ANGLE);
        }

        // The sound plays on every tick that passes the check above, even when the equipped spell
        // matches neither branch and no bullet spawns.
        RGSoundManager.PlaySFX("Shot");
    }

    #endregion
}
