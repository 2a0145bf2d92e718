/*
 * Holds a boss's attack patterns, taken from its children in child order, and plays them one after
 * another in a loop; Wave forwards each frame to the current pattern.
 */
using UnityEngine;

public class BossWave : MonoBehaviour
{
    /// <summary>
    /// Boss reads Health and Wave_Rank when this wave starts.
    /// </summary>
    public int Health = 1000;
    public int Wave_Rank = 3;
    private BossWavePattern[] _wavePatterns;
    private int _currentPatternIndex;
    private BossWaveUpdate _patternUpdate;

    void Awake()
    {
        _wavePatterns = GetComponentsInChildren<BossWavePattern>();
        // Set to -1 so the first NextPattern selects index 0.
        _currentPatternIndex = -1;
    }

    public virtual void Wave(float deltaTime)
    {
        if (_patternUpdate != null)
        {
            _patternUpdate(deltaTime);
        }
    }

    public void NextPattern()
    {
        _currentPatternIndex++;
        // Wraps to 0 after the last pattern, so a wave cycles until its health runs out.
        _currentPatternIndex %= _wavePatterns.Length;
        _wavePatterns[_currentPatternIndex].Initialize();
        _patternUpdate = new BossWaveUpdate(_wavePatterns[_currentPatternIndex].Pattern);
    }
}
