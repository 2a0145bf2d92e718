/*
 * Spawns one tri-point enemy per TriPoint entry once level time passes its SpawnTime. It places
 * the enemy at StartPoint and copies the stay, end, speed and floating settings onto its
 * EnemyTriPointController. It keeps no pending list, since each entry yields a single enemy at
 * once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TriPoint
{
    public SpriteControllerTK2D Prototype;
    string _protoName;
    public string ProtoName
    {
        get { return _protoName; }
        set { _protoName = value; }
    }

    public float SpeedStart;
    public float SpeedEnd;
    public float StayTime;

    public Vector2 StartPoint;
    public bool CaptureStart;
    public Vector2 StayPoint;
    public bool CaptureStay;
    public Vector2 EndPoint;
    public bool CaptureEnd;

    public float SpawnTime;

    public bool Floating;
    public float Range;
    public float FloatSpeed;

    public bool Delete;
}

[ExecuteInEditMode]
public class TriPointWaveManager : MonoBehaviour
{
    public List<TriPoint> TriPoints = new List<TriPoint>();
    int _currentWaveIndex;

    void Start()
    {
        WaveManager waveManager = GetComponent<WaveManager>();
        // Skips entries already due at the current LevelProgressTime; entries must be ordered by
        // SpawnTime for this and for the one-index check below.
        for (int i = TriPoints.Count - 1; i >= 0; --i)
        {
            if (waveManager.LevelProgressTime >= TriPoints[i].SpawnTime)
            {
                _currentWaveIndex = i + 1;
                break;
            }
        }
    }

    public void CheckSpawn(float levelProgressTime)
    {
        if (_currentWaveIndex < TriPoints.Count)
        {
            TriPoint triPointing = TriPoints[_currentWaveIndex];

            if (levelProgressTime > triPointing.SpawnTime)
            {
                SpriteControllerTK2D newUnit = ((Enemy)RGPoolManager.Spawn(triPointing.ProtoName)).Sprite;

                newUnit.Position = triPointing.StartPoint;
                EnemyTriPointController enemies = newUnit.GetComponent<EnemyTriPointController>();
                enemies.SpeedStart = triPointing.SpeedStart;
                enemies.SpeedEnd = triPointing.SpeedEnd;
                enemies.StayTime = triPointing.StayTime;
                enemies.StayPoint = triPointing.StayPoint;
                enemies.EndPoint = triPointing.EndPoint;
                enemies.Floating = triPointing.Floating;
                enemies.Range = triPointing.Range;
                enemies.FloatSpeed = triPointing.FloatSpeed;
                // Start runs last because it rebuilds the stage machine for the reused pooled
                // enemy, and the stages read the values set above.
                enemies.Start();

                ++_currentWaveIndex;
            }
        }
    }

}
