/*
 * Schedules warp-in enemies: when level time passes a WarpPoint's SpawnTime, a pooled WarpEffect
 * animation plays at its SpawnPoint and the point is queued. When that animation finishes, its
 * callback spawns the queued enemies. WaveManager calls CheckSpawn every frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class WarpPoint
{
    public SpriteControllerTK2D Prototype;
    string _protoName;
    public string ProtoName
    {
        get { return _protoName; }
        set { _protoName = value; }
    }

    public Vector2 SpawnPoint;
    public bool CaptureSpawn;

    public float StayTime;
    public float Speed;

    public Vector2 EndPoint;
    public bool CaptureEnd;

    public float SpawnTime;

    public bool Floating;
    public float Range;
    public float FloatSpeed;

    public bool Delete;
}

[ExecuteInEditMode]
public class WarpWaveManager : MonoBehaviour
{
    public List<WarpPoint> WarpPoints = new List<WarpPoint>();
    List<WarpPoint> _warpPointsToSpawn;
    int _currentWaveIndex;

    void Start()
    {
        // The list is created here, so CheckSpawn needs Start to have run first.
        _warpPointsToSpawn = new List<WarpPoint>();

        WaveManager waveManager = GetComponent<WaveManager>();
        // Skips warp points already due at the resumed LevelProgressTime; this relies on ascending
        // SpawnTime.
        for (int i = WarpPoints.Count - 1; i >= 0; --i)
        {
            if (waveManager.LevelProgressTime >= WarpPoints[i].SpawnTime)
            {
                _currentWaveIndex = i + 1;
                break;
            }
        }
    }

    public void CheckSpawn(float levelProgresTime)
    {
        if (_currentWaveIndex < WarpPoints.Count)
        {
            WarpPoint warp = WarpPoints[_currentWaveIndex];

            if (levelProgresTime > warp.SpawnTime)
            {
                VFXAnim warpPortal = RGPoolManager.Spawn("WarpEffect") as VFXAnim;
                warpPortal.Sprite.Position = warp.SpawnPoint;
                // The enemy appears only when the effect's animation completes, not at SpawnTime
                // itself.
                warpPortal.OnAnimationFinish = spawn;
                _warpPointsToSpawn.Add(warp);
                ++_currentWaveIndex;
            }
        }
    }

    void spawn()
    {
        // Every queued point is spawned and removed, so one finished effect releases all warps
        // queued so far; reverse order keeps Remove from skipping entries.
        for (int i = _warpPointsToSpawn.Count - 1; i >= 0; --i)
        {
            WarpPoint warp = _warpPointsToSpawn[i];
            SpriteControllerTK2D newUnit = ((Enemy)RGPoolManager.Spawn(warp.ProtoName)).Sprite;

            newUnit.Position = warp.SpawnPoint;
            EnemyWarpController enemies = newUnit.GetComponent<EnemyWarpController>();
            enemies.Speed = warp.Speed;
            // The hover point is the warp position, so the enemy stays where it appeared.
            enemies.StayPoint = warp.SpawnPoint;
            enemies.StayTime = warp.StayTime;
            enemies.EndPoint = warp.EndPoint;
            enemies.Floating = warp.Floating;
            enemies.Range = warp.Range;
            enemies.FloatSpeed = warp.FloatSpeed;
            enemies.Start();

            _warpPointsToSpawn.Remove(warp);
        }
    }

}
