/*
 * Moves a bullet leftward at its speed along a sine wave centred on YPos. The wave height grows
 * over time, and the bullet unspawns once it leaves _liveBound. While vortexed, it hands movement
 * over to the base Update instead.
 */
using UnityEngine;

public class Boss11Bullet13 : EnemyBullet {
    private const float AMPLITUDE_RATE = 100f;

    public float YPos;
    public float Amplitude;
    /// <summary>
    /// Setting the phase to π mirrors the wave, so sin starts by falling instead of rising.
    /// </summary>
    public bool IsUp { set { _angle = value ? Mathf.PI : 0f; } }

    private float _angle;
    private float _waveSpeed = 1f;

    protected override void Update() {
        float delta = Time.deltaTime * TimeManager.GlobalSpeedMultiplier;

        if(!_vortexed) {
            // With _waveSpeed 1 the phase advances π per second, so one full wave lasts 2 s.
            // Amplitude grows by 100 units per second, with no upper limit.
            _angle += Mathf.PI * _waveSpeed * delta;
            Amplitude += AMPLITUDE_RATE * delta;
            m_sprite.Position = new Vector2(m_sprite.Position.x - m_speed * delta, YPos + (Mathf.Sin(_angle) * Amplitude));

            if(!_liveBound.Contains(m_sprite.Position)) {
                Unspawn();
            }
        } else {
            base.Update();
        }
    }
}
