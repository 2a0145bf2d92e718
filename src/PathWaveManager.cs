/*
 * Schedules path waves: once level time passes a PathWave's SpawnTime, it spawns Unit enemies from
 * the pool, one every TimeBetweenUnit seconds. Each enemy gets a path controller on TravelPath
 * along with its speed and shoot window. WaveManager calls CheckSpawn every frame with the scaled
 * level time and frame time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PathWave
{
    public SpriteControllerTK2D Prototype;
    string _protoName;
    public string ProtoName
    {
        get { return _protoName; }
        set { _protoName = value; }
    }

    public XSpline TravelPath;

    public int Unit;
    public float TimeBetweenUnit;

    public float UnitSpeed;
    public float SpawnTime;

    public float StartShootAt;
    public float StopShootAt;

    public bool Delete;

    [HideInInspector]
    public float WaveProgressTime;
}

[ExecuteInEditMode]
public class PathWaveManager : MonoBehaviour
{
    public List<PathWave> Waves = new List<PathWave>();
    int _currentWaveIndex;
    List<PathWave> _wavesToSpawn = new List<PathWave>();

    void Start()
    {
        WaveManager waveManager = GetComponent<WaveManager>();
        // Scans from the end for the last wave already due, so a level resumed at a later
        // LevelProgressTime skips those waves; this relies on Waves being ordered by SpawnTime.
        for (int i = Waves.Count - 1; i >= 0; --i)
        {
            if (waveManager.LevelProgressTime >= Waves[i].SpawnTime)
            {
                _currentWaveIndex = i + 1;
                break;
            }
        }
    }

    public void CheckSpawn(float levelProgressTime, float deltaTime)
    {
        if (_currentWaveIndex < Waves.Count)
        {
            PathWave waveData = Waves[_currentWaveIndex];

            // Only the wave at the current index is checked, so at most one wave starts per frame.
            if (levelProgressTime > waveData.SpawnTime)
            {
                _wavesToSpawn.Add(waveData);
                waveData.WaveProgressTime = 0;
                ++_currentWaveIndex;
            }
        }

        UpdateWaveSpawn(deltaTime);
    }

    void UpdateWaveSpawn(float deltaTime)
    {
        // Reverse order lets Remove drop the current entry without skipping the next one.
        for (int i = _wavesToSpawn.Count - 1; i >= 0; --i)
        {
            PathWave waveData = _wavesToSpawn[i];

            if (TimeManager.IsGlobalPause)
            {
                continue;
            }

            waveData.WaveProgressTime += deltaTime;

            // The first unit appears once TimeBetweenUnit has passed after activation; with 0.5
            // and Unit 3, units come at about 0.5, 1.0 and 1.5 seconds. Unit counts down on the
            // PathWave itself.
            if (waveData.WaveProgressTime > waveData.TimeBetweenUnit && waveData.Unit > 0)
            {
                SpriteControllerTK2D newUnit = ((Enemy)RGPoolManager.Spawn(waveData.ProtoName)).Sprite;

                XPathController pathController = waveData.TravelPath.IsPathFor(newUnit.CachedGameObject, 1, false);
                ((XPathController)pathController).customControl = true;

                EnemyPathController enemies = newUnit.GetComponent<EnemyPathController>();
                enemies.PC = pathController;
                enemies.Speed = waveData.UnitSpeed;
                // StartShootAt is set before StopShootAt because the latter's setter clamps
                // against it.
                enemies.StartShootAt = waveData.StartShootAt;
                enemies.StopShootAt = waveData.StopShootAt;
                enemies.Start();

                waveData.WaveProgressTime = 0.0f;
                --waveData.Unit;
            }

            if (waveData.Unit <= 0)
            {
                _wavesToSpawn.Remove(waveData);
            }
        }
    }
}
