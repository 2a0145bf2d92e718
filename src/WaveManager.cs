/*
 * Drives the level clock: each frame it adds scaled frame time to LevelProgressTime and lets each
 * wave manager on the same object check for spawns. Once BossSpawnTime is reached while
 * GameManager.OnBarrier is false, it ends wave gameplay and destroys its own GameObject.
 */
using UnityEngine;

public class WaveManager : MonoBehaviour
{
    float _levelProgressTime = 0;
    /// <summary>
    /// Sibling wave managers read this in their Start to skip waves already due, so setting it
    /// before then resumes a level partway.
    /// </summary>
    public float LevelProgressTime
    {
        get { return _levelProgressTime; }
        set { _levelProgressTime = value; }
    }

    float _bossSpawnTime = 70;
    public float BossSpawnTime
    {
        get { return _bossSpawnTime; }
        set { _bossSpawnTime = value; }
    }

    PathWaveManager _path;
    TriPointWaveManager _tripoint;
    WarpWaveManager _warp;
    SprayWaveManager _spray;

    void Start()
    {
        _path = GetComponent<PathWaveManager>();
        _tripoint = GetComponent<TriPointWaveManager>();
        _warp = GetComponent<WarpWaveManager>();
        _spray = GetComponent<SprayWaveManager>();
        TimeManager.RegisterPausedComponent(this);
    }

    void Update () 
    {
        float timeToUpdate = Time.deltaTime * TimeManager.GlobalSpeedMultiplier;
        LevelProgressTime += timeToUpdate;

        _path.CheckSpawn(LevelProgressTime, timeToUpdate);
        _tripoint.CheckSpawn(LevelProgressTime);
        _warp.CheckSpawn(LevelProgressTime);
        _spray.CheckSpawn(LevelProgressTime, timeToUpdate);

        if (LevelProgressTime >= BossSpawnTime && GameManager.OnBarrier == false)
        {
            GameManager.IsGameplayRunning = false;
            Player.MoveToDefaultPositionForVisualNovel();
            HUDManager.FadeBackgroundOnVisualNovel(true);
            RGSoundManager.FadeBackgroundMusicTo(1.0f, 0.25f);
            // Destroying the object also removes the wave managers attached to it, so no more
            // waves spawn.
            GameObject.Destroy(this.gameObject);
        }
	}
}
