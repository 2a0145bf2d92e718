/*
 * Holds one level's wave layout read from JSON and builds the runtime wave objects from it. Load
 * deserializes a text resource into the static Instance, and CreateWave reads that Instance, so
 * Load must run first. CreateWave instantiates a WaveManager prefab under the GameManager object
 * and sets its clock and boss time. It then copies each of the four data lists, field by field,
 * into new entries on the matching manager components of that prefab.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class WaveGameData
{
	/// <summary>
	/// Set by Load and read by CreateWave; each call to Load replaces it.
	/// </summary>
	public static WaveGameData Instance;
	
	/// <summary>
	/// Filled from the JSON; CreateWave uses Level to choose the path prefab folder. This is
	/// separate from the arguments Load uses to build its resource path.
	/// </summary>
	public string Level;
	public string Difficulty;
	public float BossSpawnTime;
	
	/// <summary>
	/// Json.NET fills these from arrays whose keys match the field names, and CreateWave enumerates
	/// each list.
	/// </summary>
	public List<PathWaveData> PathWaveDatas;
	public List<TriPointWaveData> TriPointWaveDatas;
	public List<WarpWaveData> WarpWaveDatas;
	public List<SprayWaveData> SprayWaveDatas;

	/// <summary>
	/// One enemy group that follows a named spline; TravelPathName is a prefab name looked up under
	/// the level's folder.
	/// </summary>
	[Serializable]
	public class PathWaveData
	{
		public string EnemyName;
		public string TravelPathName;
		public int Unit;
		public float TimeBetweenUnit;
		public float UnitSpeed;
		public float SpawnTime;
		public float StartShootAt;
		public float StopShootAt;
	}
	
	/// <summary>
	/// JSON target that CreateWave copies unchanged into a TriPoint, including the floating
	/// settings.
	/// </summary>
	[Serializable]
	public class TriPointWaveData
	{
		public string EnemyName;
		public float SpeedStart;
		public float SpeedEnd;
		public float StayTime;
		public Vector2 StartPoint;
		public Vector2 StayPoint;
		public Vector2 EndPoint;
		public float SpawnTime;
		
		public bool Floating;
		public float Range;
		public float FloatSpeed;
	}
	
	[Serializable]
	public class WarpWaveData
	{
		public string EnemyName;
		public Vector2 SpawnPoint;
		public float StayTime;
		public float Speed;
		public Vector2 EndPoint;
		public float SpawnTime;

		public bool Floating;
		public float Range;
		public float FloatSpeed;
	}
	
	[Serializable]
	public class SprayWaveData
	{
		public string EnemyName;
		public Vector2 SpawnPoint;
		public float SpawnInterval;
		public float SpawnDuration;
		public float SpawnAngle;
		public float SprayAngle;
		public float MinSpeed;
		public float MaxSpeed;
		public float ShootPercentage;
		public float SpawnTime;
	}

	/// <summary>
	/// Level and difficulty are joined with no separator. For example, level "1" and difficulty
	/// "Hard" load Data/Waves/1Hard.
	/// </summary>
	public static void Load(string level, string difficulty)
	{
		TextAsset waveStr = Resources.Load<TextAsset>("Data/Waves/" + level + difficulty);
		Instance = JsonConvert.DeserializeObject<WaveGameData>(waveStr.text);
	}
	
	public static void CreateWave(float startTime)
	{
		// The four manager components fetched below all come from this prefab instance.
		WaveManager waveManager = (WaveManager)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/Wave/WaveManager", typeof(WaveManager)));
		// Parented under the scene object named GameManager, so that object must exist when this
		// runs.
		waveManager.transform.parent = GameObject.Find("GameManager").transform;
		// startTime seeds the wave manager's progress clock.
		waveManager.LevelProgressTime = startTime;
		waveManager.BossSpawnTime = Instance.BossSpawnTime;

		// PathWave
		PathWaveManager pathWaveManager = waveManager.GetComponent<PathWaveManager>();
		// Caches one spline per path name, so waves that share a TravelPathName share one
		// instance. For example, three waves on the same path instantiate its prefab once.
		Dictionary<string, XSpline> TravelPaths = new Dictionary<string, XSpline>();
		// New scene object that groups every instantiated path.
		Transform pathsTransform = new GameObject("Paths").transform;
		foreach (PathWaveData pathWaveData in Instance.PathWaveDatas)
		{
			PathWave pathWave = new PathWave();
			pathWave.ProtoName = pathWaveData.EnemyName;

			XSpline travelPath = null;
			if (TravelPaths.ContainsKey(pathWaveData.TravelPathName))
			{
				travelPath = TravelPaths[pathWaveData.TravelPathName];
			}
			else
			{
				// The prefab path uses the JSON Level field. For example, Level "2" and path
				// "Curve" load Prefabs/GamePlay/Wave/Level2/Curve.
				travelPath = ((GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/Wave/Level" + Instance.Level + "/" + pathWaveData.TravelPathName))).GetComponent<XSpline>();
				TravelPaths.Add(pathWaveData.TravelPathName, travelPath);
				travelPath.transform.parent = pathsTransform;
			}
			pathWave.TravelPath = travelPath;
			
			pathWave.Unit = pathWaveData.Unit;
			pathWave.TimeBetweenUnit = pathWaveData.TimeBetweenUnit;
			pathWave.UnitSpeed = pathWaveData.UnitSpeed;
			pathWave.SpawnTime = pathWaveData.SpawnTime;
			pathWave.StartShootAt = pathWaveData.StartShootAt;
			pathWave.StopShootAt = pathWaveData.StopShootAt;
			
			// Waves are appended in JSON order; the same holds for the other three lists below.
			pathWaveManager.Waves.Add(pathWave);
		}
		
		// TriPointWave
		TriPointWaveManager triPointWaveManager = waveManager.GetComponent<TriPointWaveManager>();
		foreach (TriPointWaveData triPointWaveData in Instance.TriPointWaveDatas)
		{
			TriPoint triPoint = new TriPoint();
			triPoint.ProtoName = triPointWaveData.EnemyName;
			
			triPoint.SpeedStart = triPointWaveData.SpeedStart;
			triPoint.SpeedEnd = triPointWaveData.SpeedEnd;
			triPoint.StayTime = triPointWaveData.StayTime;
			triPoint.StartPoint = triPointWaveData.StartPoint;
			triPoint.StayPoint = triPointWaveData.StayPoint;
			triPoint.EndPoint = triPointWaveData.EndPoint;
			triPoint.SpawnTime = triPointWaveData.SpawnTime;
			
			triPoint.Floating = triPointWaveData.Floating;
			triPoint.Range = triPointWaveData.Range;
			triPoint.FloatSpeed = triPointWaveData.FloatSpeed;

			triPointWaveManager.TriPoints.Add(triPoint);
		}
		
		// WarpWave
		WarpWaveManager warpWaveManager = waveManager.GetComponent<WarpWaveManager>();
		foreach (WarpWaveData warpWaveData in Instance.WarpWaveDatas)
		{
			WarpPoint warpPoint = new WarpPoint();
			warpPoint.ProtoName = warpWaveData.EnemyName;

			warpPoint.SpawnPoint = warpWaveData.SpawnPoint;
			warpPoint.StayTime = warpWaveData.StayTime;
			warpPoint.Speed = warpWaveData.Speed;
			warpPoint.EndPoint = warpWaveData.EndPoint;
			warpPoint.SpawnTime = warpWaveData.SpawnTime;

			warpPoint.Floating = warpWaveData.Floating;
			warpPoint.Range = warpWaveData.Range;
			warpPoint.FloatSpeed = warpWaveData.FloatSpeed;

			warpWaveManager.WarpPoints.Add(warpPoint);
		}
		
		// SprayWave
		SprayWaveManager sprayWaveManager = waveManager.GetComponent<SprayWaveManager>();
		// Spray entries are copied like the others, with no conversion of angles, speeds or
		// percentages.
		foreach (SprayWaveData sprayWaveData in Instance.SprayWaveDatas)
		{
			SprayPoint sprayPoint = new SprayPoint();
			sprayPoint.ProtoName = sprayWaveData.EnemyName;
			
			sprayPoint.SpawnPoint = sprayWaveData.SpawnPoint;
			sprayPoint.SpawnInterval = sprayWaveData.SpawnInterval;
			sprayPoint.SpawnDuration = sprayWaveData.SpawnDuration;
			sprayPoint.SpawnAngle = sprayWaveData.SpawnAngle;
			sprayPoint.SprayAngle = sprayWaveData.SprayAngle;
			sprayPoint.MinSpeed = sprayWaveData.MinSpeed;
			sprayPoint.MaxSpeed = sprayWaveData.MaxSpeed;
			sprayPoint.ShootPercentage = sprayWaveData.ShootPercentage;
			sprayPoint.SpawnTime = sprayWaveData.SpawnTime;
			
			sprayWaveManager.SprayPoints.Add(sprayPoint);
		}
	}
}
