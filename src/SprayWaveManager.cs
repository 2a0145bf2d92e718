/*
 * Schedules spray points: when level time passes a point's SpawnTime, a pooled SprayPortal opens
 * at its SpawnPoint. While the portal is open, an enemy is emitted every SpawnInterval with a
 * random heading inside a cone, a random speed and a chance to shoot. Each point stays in the
 * spawning list until its SpawnDuration runs out, and WaveManager calls CheckSpawn every frame
 * with scaled time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SprayPoint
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

    public float SpawnInterval;
    public float SpawnDuration;

    public float SpawnAngle;
    public float SprayAngle;

    public float MinSpeed;
    public float MaxSpeed;

    public float ShootPercentage;

    public float SpawnTime;
    public bool Delete;

    [HideInInspector]
    public float SpawnRemainingTime;

    [HideInInspector]
    public SprayPortal Portal;
}

[ExecuteInEditMode]
public class SprayWaveManager : MonoBehaviour
{
    public List<SprayPoint> SprayPoints = new List<SprayPoint>();
    List<SprayPoint> _sprayPointsToSpawn;
    int _currentWaveIndex;

    void Awake()
    {
        _sprayPointsToSpawn = new List<SprayPoint>();
    }

    void Start()
    {
        WaveManager waveManager = GetComponent<WaveManager>();
        // Skips points already due at the current LevelProgressTime; this relies on SprayPoints
        // being ordered by SpawnTime.
        for (int i = SprayPoints.Count - 1; i >= 0; --i)
        {
            if (waveManager.LevelProgressTime >= SprayPoints[i].SpawnTime)
            {
                _currentWaveIndex = i + 1;
                break;
            }
        }

        RGPoolManager.CreatePool("SprayPortal", "Prefabs/GamePlay/Effect/SprayPortal");
        RGPoolManager.Preload("SprayPortal", SprayPoints.Count);
    }

    public void CheckSpawn(float levelProgresTime, float deltaTime)
    {
        if (_currentWaveIndex < SprayPoints.Count)
        {
            SprayPoint sprayig = SprayPoints[_currentWaveIndex];

            if (levelProgresTime > sprayig.SpawnTime)
            {
                SprayPortal sprayPortal = RGPoolManager.Spawn("SprayPortal") as SprayPortal;
                sprayPortal.Position = sprayig.SpawnPoint;
                sprayPortal.ActiveDuration = sprayig.SpawnDuration;
                sprayig.Portal = sprayPortal;
                // The first enemy comes one full interval after the portal opens.
                sprayig.SpawnRemainingTime = sprayig.SpawnInterval;
                _sprayPointsToSpawn.Add(sprayig);
                ++_currentWaveIndex;
            }
        }

        Spawning(deltaTime);
    }

    void Spawning(float deltaTime)
    {
        for (int i = _sprayPointsToSpawn.Count - 1; i >= 0; --i)
        {
            SprayPoint sprayig = _sprayPointsToSpawn[i];

            // Points wait here while their portal is still opening, and neither the interval nor
            // SpawnDuration counts down.
            if (sprayig.Portal.IsActive == false)
            {
                continue;
            }

            sprayig.SpawnRemainingTime -= deltaTime;

            if (sprayig.SpawnRemainingTime <= 0.0f)
            {
                sprayig.SpawnRemainingTime = sprayig.SpawnInterval;

                SpriteControllerTK2D newUnit = ((Enemy)RGPoolManager.Spawn(sprayig.ProtoName)).Sprite;

                newUnit.Position = sprayig.SpawnPoint;
                // Starts transparent; EnemySprayController fades it in and fires only once it is
                // opaque.
                newUnit.Alpha = 0.0f;

                EnemySprayController sprayEnemy = newUnit.GetComponent<EnemySprayController>();

                // Example: SpawnAngle 270 and SprayAngle 60 give a heading between 240 and 300
                // degrees.
                float angle = sprayig.SpawnAngle + UnityEngine.Random.Range(-(sprayig.SprayAngle / 2.0f), (sprayig.SprayAngle / 2.0f));

                // The sprite is turned 180 degrees from its heading; heading 270 gives rotation 90
                // and direction (0, -1).
                newUnit.Rotation = angle - 180;
                sprayEnemy.Direction = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
                sprayEnemy.Speed = UnityEngine.Random.Range(sprayig.MinSpeed, sprayig.MaxSpeed);

                // The integer Range excludes 100, so chance runs from 0 to 99; ShootPercentage 25
                // matches 0 to 24, a 25 percent chance.
                int chance = UnityEngine.Random.Range(0, 100);
                if (chance < sprayig.ShootPercentage)
                {
                    sprayEnemy.IsShoot = true;
                }
                else
                {
                    sprayEnemy.IsShoot = false;

                }



            }

            // SpawnDuration is counted down on the SprayPoint itself, in scaled time, and only
            // while the portal is active.
            sprayig.SpawnDuration -= deltaTime;

            if (sprayig.SpawnDuration <= 0)
            {
                _sprayPointsToSpawn.Remove(sprayig);
            }
        }
    }

}
