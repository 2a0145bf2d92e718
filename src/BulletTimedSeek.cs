/*
 * A bullet that flies straight for StartSeekingTime, then for SeekingDuration steers towards the
 * player by adding a pull to its direction each frame, and after that keeps its last heading.
 */
using System;
using UnityEngine;

public class BulletTimedSeek : EnemyBullet 
{
    public float StartSeekingTime;
    public float SeekingDuration = 2f;
    public float TurnSpeed = 10;
    
    bool _isSeeking = false;
    bool _isStarted = false;
    float _startSeekingTimeRemaining;
    float _seekingTimeRemaining;
    
    protected override void OnCreateObject()
    {
        base.OnCreateObject();
        _isStarted = false;
        _isSeeking = false;
        _startSeekingTimeRemaining = StartSeekingTime;
        _seekingTimeRemaining = SeekingDuration;
    }
    
    protected override void Update()
    {
        // Both countdowns use unscaled time; only the turn amount is scaled by the global speed.
        float deltaTime = Time.deltaTime;
        
        if (!_isStarted)
        {
            _startSeekingTimeRemaining -= deltaTime;
            
            if (_startSeekingTimeRemaining <= 0f)
            {
                _isStarted = true;
                _isSeeking = true;
            }
        }
        else if (_isSeeking)
        {
            if (Player.Instance == null) return;
            
            Vector2 normalLineVector = (Player.Position - m_sprite.Position);
            normalLineVector.Normalize();
            
            // For example, TurnSpeed 10 at a 0.02 second frame adds 0.2 of a unit vector towards
            // the player before renormalising, so the turn is gradual.
            m_direction += normalLineVector * TurnSpeed * deltaTime * TimeManager.GlobalSpeedMultiplier;
            m_direction.Normalize();
            
            m_sprite.Rotation = Mathf.Atan2 (m_direction.y, m_direction.x) * Mathf.Rad2Deg + 180;
            
            _seekingTimeRemaining -= deltaTime;
            if (_seekingTimeRemaining <= 0f)
                _isSeeking = false;
        }
        
        base.Update();
    }
}
