/*
 * Describes one level-and-difficulty set of enemies as JSON-shaped data and turns it into pooled
 * enemy prefabs. Load replaces the static Instance with an object deserialized from a Resources
 * text asset. Initialize instead builds an empty Instance when none exists, and Clear empties the
 * lists of whatever Instance holds. CreateEnemies then walks MainDatas, reading SpriteDatas and
 * ColliderDatas at the same position plus a launcher entry picked by LauncherName and
 * LauncherDataIndex, configures a fresh prefab and registers it with the pool manager. The private
 * Read helpers copy data structs onto launcher components, while the public overloads build the
 * same structs back from a live launcher.
 */
using UnityEngine;
using Newtonsoft.Json;

using System;
using System.Collections.Generic;

/// <summary>
/// The same type is both the deserialization target for the JSON asset and the static holder of the
/// current data, so its public field names are what the JSON keys are matched against.
/// </summary>
public class EnemyGameData
{
	#region Data Classes

	/// <summary>
	/// One entry per enemy type; its position in MainDatas also selects the SpriteDatas and
	/// ColliderDatas entries that CreateEnemies reads with it.
	/// </summary>
	public class MainData // Main Info
	{
		/// <summary>
		/// Used both as the prefab's GameObject name and as the key passed to
		/// RGPoolManager.CreatePool and Preload.
		/// </summary>
		public string	EnemyName;				// Prefab & Pool Name
		/// <summary>
		/// Number of instances requested from RGPoolManager.Preload after the pool for this enemy
		/// is created.
		/// </summary>
		public int		Quantity;				// Pool count
		/// <summary>
		/// Copied to WaveMinion.Health on the prefab.
		/// </summary>
		public int		Health;					// Enemy Health
		/// <summary>
		/// Copied to WaveMinion.InvisibleTime; renaming this field changes the JSON key Newtonsoft
		/// matches it against.
		/// </summary>
		public float	InvicibleTime;			// Invulnerability Time
		/// <summary>
		/// When null or empty no wave controller is added; otherwise it is passed to AddComponent
		/// as a class name.
		/// </summary>
		public string	WaveControllerName;		// Wave Controller Name
		/// <summary>
		/// Must equal a launcher class name exactly, because CreateEnemies compares it with
		/// typeof(...).Name to pick both the component and the data list; a name matching no branch
		/// still gets its component added but receives no launcher data.
		/// </summary>
		public string	LauncherName;			// LauncherName
		/// <summary>
		/// Index into the list that LauncherName selects, e.g. LauncherName "CircleLauncher" with
		/// index 2 reads CircleLauncherDatas[2]; an index past that list's end throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public int		LauncherDataIndex;		// loads launcher data
	}

	/// <summary>
	/// Read by position i alongside MainDatas[i], so SpriteDatas needs at least as many entries as
	/// MainDatas.
	/// </summary>
	public class SpriteData // Sprite Info
	{
		public Vector2	Size;									// Size of the sprite
		public Vector2	Position;								// Position
		public int		Depth;									// Depth
		/// <summary>
		/// CreateEnemies removes "Sheet" from this name and lowercases the rest to build resource
		/// names, e.g. "GoblinSheet" becomes "goblin".
		/// </summary>
		public string	ContainerName;							// SpriteCollection would be added
		public string	AnimationName;							// Name of the animation from the animation controller
		public int		FrameIndex;								// Index of sprite
	}

	/// <summary>
	/// Read by position like SpriteData; CreateEnemies copies ColliderCenter onto the prefab's
	/// BoxCollider.
	/// </summary>
	public class ColliderData // boxcollider Info
	{
		public Vector3		Position;							// Position
		public Quaternion	Rotation;							// Rotation
		public Vector3		Scale;								// Size
		public Vector3		ColliderCenter;						// Where center will be during initialization
		public Vector3		ColliderSize;						// Collider size
	}
	#region Launcher Related Data

	/// <summary>
	/// Each launcher data class bundles the helper structs one launcher type needs, and
	/// CreateEnemies reads it from the list whose launcher class name matches
	/// MainData.LauncherName.
	/// </summary>
	public class BasicLauncherData
	{
		public LauncherData			D_Launcher;
		public TargetingLauncherData D_TargetingLauncher;
		public BulletData			D_Bullet;
	}

	public class BasicBurstLauncherData
	{
		public LauncherData				D_Launcher;
		public TargetingLauncherData	D_TargetingLauncher;
		public BulletData				D_Bullet;
		public BurstData				D_Burst;
	}

	public class BasicBurstDecayLauncherData
	{
		public LauncherData				D_Launcher;
		public TargetingLauncherData	D_TargetingLauncher;
		public BulletData				D_Bullet;
		public DecayData				D_Decay;
	}

	public class AngleLauncherData
	{
		public LauncherData			D_Launcher;
		public TargetingLauncherData D_TargetingLauncher;
		public BulletData			D_Bullet;
		public AngleData			D_Angle;
	}

	public class AngleBurstLauncherData
	{
		public LauncherData				D_Launcher;
		public TargetingLauncherData	D_TargetingLauncher;
		public BulletData				D_Bullet;
		public BurstData				D_Burst;
		public AngleData				D_Angle;
	}

	public class AngleBurstDecayLauncherData
	{
		public LauncherData				D_Launcher;
		public TargetingLauncherData	D_TargetingLauncher;
		public BulletData				D_Bullet;
		public DecayData				D_Decay;
		public AngleData				D_Angle;
	}

	/// <summary>
	/// Circle variants keep their bullet count as a plain field instead of inside an AngleData.
	/// </summary>
	public class CircleLauncherData
	{
		public LauncherData				D_Launcher;
		public TargetingLauncherData	D_TargetingLauncher;
		public BulletData				D_Bullet;
		public int						BulletCount;
	}

	public class CircleBurstLauncherData
	{
		public LauncherData				D_Launcher;
		public TargetingLauncherData	D_TargetingLauncher;
		public BulletData				D_Bullet;
		public BurstData				D_Burst;
		public int						BulletCount;
	}

	public class CircleBurstDecayLauncherData
	{
		public LauncherData				D_Launcher;
		public TargetingLauncherData	D_TargetingLauncher;
		public BulletData				D_Bullet;
		public DecayData				D_Decay;
		public int						BulletCount;
	}

	public class LineLauncherData
	{
		public LauncherData				D_Launcher;
		public TargetingLauncherData	D_TargetingLauncher;
		public BulletData				D_Bullet;
		public LineData					D_Line;
	}

	public class LineBurstLauncherData
	{
		public LauncherData				D_Launcher;
		public TargetingLauncherData	D_TargetingLauncher;
		public BulletData				D_Bullet;
		public BurstData				D_Burst;
		public LineData					D_Line;
	}

	public class LineBurstDecayLauncherData
	{
		public LauncherData				D_Launcher;
		public TargetingLauncherData	D_TargetingLauncher;
		public BulletData				D_Bullet;
		public DecayData				D_Decay;
		public LineData					D_Line;
	}
	
	/// <summary>
	/// Laser data has no targeting or bullet part; after the common LauncherData its fields are
	/// copied one by one onto LaserLauncher.
	/// </summary>
	public class LaserLauncherData
	{
		public LauncherData				D_Launcher;
		public LaserColors				LaserColor;
		public float					LaserActivationTime;
		public float					LaserLength;
		public float					LaserLife;
		public float					StartAngle;
		public float					TravelAngle;
		public float					AngleSpeed;
		public bool						ClockWise;
		public int						LaserCount;
	}

	/// <summary>
	/// Spiral data carries bullet settings but no targeting data, so CreateEnemies skips
	/// ReadTargetingLauncherData for it.
	/// </summary>
	public class SpiralLauncherData
	{
		public LauncherData				D_Launcher;
		public BulletData				D_Bullet;
		public bool						ClockWise;
		public int						AngleCount;
		public float					AngleSpeed;
	}
	
	/// <summary>
	/// Spray data holds bullet type and color directly, with a MinSpeed to MaxSpeed range in place
	/// of BulletData's single speed.
	/// </summary>
	public class SprayLauncherData
	{
		public LauncherData				D_Launcher;
		public TargetingLauncherData	D_TargetingLauncher;
		public string					BulletType;
		public int						BulletTypeColor;
		public int						SprayCount;
		public float					SprayAngle;
		public float					MaxSpeed;
		public float					MinSpeed;
	}
	#endregion
	#endregion
	#region Launcher Helpers

	/// <summary>
	/// The helper types are structs, so assigning or passing them copies their values rather than
	/// sharing one instance.
	/// </summary>
	public struct BulletData
	{
		public string	BulletType;
		public int		BulletTypeColor;
		public float	BulletSpeed;
	}

	public struct LauncherData
	{
		public Vector2	LaunchPosition;
		public bool		ShootOnce;
		public float	ShootInterval;
		public float	LaunchDuration;
		public float	Offset;
	}
	
	/// <summary>
	/// Applied by ReadTargetingLauncherData to every launcher type in CreateEnemies except laser
	/// and spiral.
	/// </summary>
	public struct TargetingLauncherData
	{
		public bool		Targeting;
		public float	ShootAngle;
		public bool		Clamping;
		public int		ClampingResolution;
	}

	public struct AngleData
	{
		public int		BulletCount;
		public float	AttackAngle;
	}

	/// <summary>
	/// Applied through ReadBurstData, which takes a BasicBurstLauncher, so each burst launcher
	/// class handled by CreateEnemies must be usable as one.
	/// </summary>
	public struct BurstData
	{
		public int		BurstCount;
		public float	BurstDelay;
	}	

	/// <summary>
	/// Shares the BurstCount name with BurstData but is applied through ReadBurstDecayData to
	/// launchers accepted as BasicBurstDecayLauncher.
	/// </summary>
	public struct DecayData
	{
		public int		BurstCount;
		public float	BurstDecay;
	}

	public struct LineData
	{
		public int		BulletCount;
		public int		DistanceBetweenBullet;
		public int		BackwardDistance;
	}
	#endregion

	#region Properties

	/// <summary>
	/// Shared static holder; Load replaces it outright and Initialize creates it only when it is
	/// null, so a Load after Initialize discards the empty lists Initialize made.
	/// </summary>
	public static EnemyGameData Instance;

	/// <summary>
	/// Load does not set these from its arguments; they hold whatever the JSON provides, and Clear
	/// resets them to empty strings.
	/// </summary>
	public string Level;
	public string Difficulty;

	/// <summary>
	/// Drives the CreateEnemies loop; SpriteDatas and ColliderDatas are aligned with it by index.
	/// </summary>
	public List<MainData>					MainDatas;

	public List<SpriteData>					SpriteDatas;

	public List<ColliderData>				ColliderDatas;

	/// <summary>
	/// One list per launcher data class; CreateEnemies reaches entries through
	/// MainData.LauncherDataIndex.
	/// </summary>
	public List<BasicLauncherData>			BasicLauncherDatas;
	public List<BasicBurstLauncherData>		BasicBurstLauncherDatas;
	public List<BasicBurstDecayLauncherData> BasicBurstDecayLauncherDatas;
	public List<AngleLauncherData>			AngleLauncherDatas;
	public List<AngleBurstLauncherData>		AngleBurstLauncherDatas;
	public List<AngleBurstDecayLauncherData> AngleBurstDecayLauncherDatas;
	public List<CircleLauncherData>			CircleLauncherDatas;
	public List<CircleBurstLauncherData>	CircleBurstLauncherDatas;
	public List<CircleBurstDecayLauncherData> CircleBurstDecayLauncherDatas;
	public List<LineLauncherData>			LineLauncherDatas;
	public List<LineBurstLauncherData>		LineBurstLauncherDatas;
	public List<LineBurstDecayLauncherData>	LineBurstDecayLauncherDatas;
	public List<LaserLauncherData>			LaserLauncherDatas;
	public List<SpiralLauncherData>			SpiralLauncherDatas;
	public List<SprayLauncherData>			SprayLauncherDatas;

	#endregion

	#region Methods

	#region Initialize and Load Methods
	
	/// <summary>
	/// Initializes the enemy game data.
	/// </summary>
	public static void Initialize()
	{
		// Guards against re-creating Instance, so existing data survives a second call.
		if(Instance == null)
		{
			// Every list is created empty so Clear and CreateEnemies can run on it; CreateEnemies
			// on this fresh Instance creates nothing because MainDatas is empty.
			Instance = new EnemyGameData();
			Instance.MainDatas					= new List<MainData>();
			Instance.SpriteDatas				= new List<SpriteData>();
			Instance.ColliderDatas				= new List<ColliderData>();
			Instance.BasicLauncherDatas			= new List<BasicLauncherData>();
			Instance.BasicBurstLauncherDatas	= new List<BasicBurstLauncherData>();
			Instance.BasicBurstDecayLauncherDatas = new List<BasicBurstDecayLauncherData>();
			Instance.AngleLauncherDatas			= new List<AngleLauncherData>();
			Instance.AngleBurstLauncherDatas	= new List<AngleBurstLauncherData>();
			Instance.AngleBurstDecayLauncherDatas = new List<AngleBurstDecayLauncherData>();
			Instance.CircleLauncherDatas		= new List<CircleLauncherData>();
			Instance.CircleBurstLauncherDatas	= new List<CircleBurstLauncherData>();
			Instance.CircleBurstDecayLauncherDatas = new List<CircleBurstDecayLauncherData>();
			Instance.LineLauncherDatas			= new List<LineLauncherData>();
			Instance.LineBurstLauncherDatas		= new List<LineBurstLauncherData>();
			Instance.LineBurstDecayLauncherDatas = new List<LineBurstDecayLauncherData>();
			Instance.LaserLauncherDatas			= new List<LaserLauncherData>();
			Instance.SpiralLauncherDatas		= new List<SpiralLauncherData>();
			Instance.SprayLauncherDatas			= new List<SprayLauncherData>();

		}
	}

	/// <summary>
	/// Destroys all data.
	/// </summary>
	public static void Clear()
	{
		// Assumes Instance and each list are non-null, as after Initialize or a Load whose JSON
		// supplied every list; otherwise this throws NullReferenceException.
		Instance.MainDatas.Clear();
		Instance.SpriteDatas.Clear();
		Instance.ColliderDatas.Clear();
		Instance.BasicLauncherDatas.Clear();
		Instance.BasicBurstLauncherDatas.Clear();
		Instance.BasicBurstDecayLauncherDatas.Clear();
		Instance.AngleLauncherDatas.Clear();
		Instance.AngleBurstLauncherDatas.Clear();
		Instance.AngleBurstDecayLauncherDatas.Clear();
		Instance.CircleLauncherDatas.Clear();
		Instance.CircleBurstLauncherDatas.Clear();
		Instance.CircleBurstDecayLauncherDatas.Clear();
		Instance.LineLauncherDatas.Clear();
		Instance.LineBurstLauncherDatas.Clear();
		Instance.LineBurstDecayLauncherDatas.Clear();
		Instance.LaserLauncherDatas.Clear();
		Instance.SpiralLauncherDatas.Clear();
		Instance.SprayLauncherDatas.Clear();					
		// Instance itself is kept, so a later Initialize call leaves this emptied object in place.
		Instance.Difficulty = string.Empty;
		Instance.Level = string.Empty;		
	}

	/// <summary>
	/// Loads data from the level path. With given level names and difficulty and stores it in Instance
	/// </summary>
	/// <param name="level">Level.</param>
	/// <param name="difficulty">Difficulty.</param>
	public static void Load(string level ,string  difficulty)
	{
		// The asset name is level and difficulty joined with no separator, e.g. "Level1" and
		// "Hard" load "Data/Enemies/Level1Hard"; Resources.Load returns null when no such asset
		// exists, and json.text then throws.
		TextAsset json = Resources.Load<TextAsset>("Data/Enemies/" + level + difficulty);
		// Deserializes into a new object and replaces Instance, so earlier data is dropped and any
		// list or string absent from the JSON stays null.
		Instance = JsonConvert.DeserializeObject<EnemyGameData>(json.text);
	}
	#endregion

	#region Primary Methods

	/// <summary>
	/// Creates the prefabs from the loaded data, assigns the data to them and pools them;
	/// </summary>
	public static void CreateEnemies()
	{	
		// Requires a loaded Instance; each MainData entry yields one prefab, one pool and Quantity
		// preloaded instances.
		for(int i = 0; i < Instance.MainDatas.Count; i++)
		{
			MainData mainData = Instance.MainDatas[i];
						
			// A fresh copy of the shared EnemyPrefab resource is made for each entry and then
			// customised to serve as that enemy's pool template.
			GameObject enemyPrefab = (GameObject) GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/EnemyPrefab"));
			SpriteControllerTK2D sc = enemyPrefab.GetComponent<SpriteControllerTK2D>();
			SpriteData spriteData = Instance.SpriteDatas[i];

			///////////////// Create a enemy prefab
			enemyPrefab.name = mainData.EnemyName;
			sc.Position = spriteData.Position;
			sc.Depth = spriteData.Depth;
			///////////////// Set sprites and animations to a sprite controller
			string target = spriteData.ContainerName.Replace("Sheet", string.Empty).ToLower();
			// If stripping leaves nothing, e.g. ContainerName "Sheet", the prefab keeps its
			// default sprite and animation library.
			if(!string.IsNullOrEmpty(target))
			{
				// For target "goblin" this loads "goblinSpriteCollection" through tk2dSystem and
				// shows its sprite 0, then takes the animation library from
				// "Prefabs/GamePlay/Animations/goblinSpriteAnimation".
				sc.Sprite.SetSprite(tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>(target + "SpriteCollection"), 0);
				sc.SpriteAnimator.Library = Resources.Load<tk2dSpriteAnimation>("Prefabs/GamePlay/Animations/" + target + "SpriteAnimation");
			}

			///////////////// Sets the collider center of the enemy prefab
			BoxCollider boxCollider = enemyPrefab.collider as BoxCollider;
			// ColliderDatas must be aligned with MainDatas just like SpriteDatas.
			ColliderData colliderData = Instance.ColliderDatas[i];
			boxCollider.center		= colliderData.ColliderCenter;

			///////////////// Adds Launcher Script and assigns its data
			enemyPrefab.AddComponent(mainData.LauncherName);
			
			// Each branch fetches the component just added by class name, applies the shared parts
			// through the Read helpers and then copies the type-specific fields.
			if(mainData.LauncherName == typeof(AngleLauncher).Name)
			{
				AngleLauncher l = enemyPrefab.GetComponent<AngleLauncher>();
				AngleLauncherData aldata  = Instance.AngleLauncherDatas[mainData.LauncherDataIndex];
				ReadLauncherData(l, aldata.D_Launcher);
				ReadTargetingLauncherData(l, aldata.D_TargetingLauncher);

				l.BulletName			= aldata.D_Bullet.BulletType;
				l.BulletTypeColor		= aldata.D_Bullet.BulletTypeColor;
				l.BulletSpeed			= aldata.D_Bullet.BulletSpeed;

				l.BulletCount			= aldata.D_Angle.BulletCount;
				l.AttackAngle			= aldata.D_Angle.AttackAngle;
				
			}
			else if(mainData.LauncherName == typeof(AngleBurstLauncher).Name)
			{
				AngleBurstLauncher l = enemyPrefab.GetComponent<AngleBurstLauncher>();
				// Burst launchers also receive BurstData through ReadBurstData; the remaining
				// fields match the angle branch.
				AngleBurstLauncherData abldata  = Instance.AngleBurstLauncherDatas[mainData.LauncherDataIndex];
				ReadLauncherData(l, abldata.D_Launcher);
				ReadTargetingLauncherData(l, abldata.D_TargetingLauncher);
				ReadBurstData(l, abldata.D_Burst);

				l.BulletName			= abldata.D_Bullet.BulletType;
				l.BulletTypeColor		= abldata.D_Bullet.BulletTypeColor;
				l.BulletSpeed			= abldata.D_Bullet.BulletSpeed;

				l.BulletCount			= abldata.D_Angle.BulletCount;
				l.AttackAngle			= abldata.D_Angle.AttackAngle;

			}
			else if(mainData.LauncherName == typeof(AngleBurstDecayLauncher).Name)
			{
				AngleBurstDecayLauncher l = enemyPrefab.GetComponent<AngleBurstDecayLauncher>();
				// Decay variants take DecayData through ReadBurstDecayData in place of BurstData.
				AngleBurstDecayLauncherData abdldata  = Instance.AngleBurstDecayLauncherDatas[mainData.LauncherDataIndex];

				ReadLauncherData(l, abdldata.D_Launcher);
				ReadTargetingLauncherData(l, abdldata.D_TargetingLauncher);
				ReadBurstDecayData(l, abdldata.D_Decay);

				l.BulletName		= abdldata.D_Bullet.BulletType;
				l.BulletTypeColor	= abdldata.D_Bullet.BulletTypeColor;
				l.BulletSpeed		= abdldata.D_Bullet.BulletSpeed;

				l.BulletCount		= abdldata.D_Angle.BulletCount;
				l.AttackAngle		= abdldata.D_Angle.AttackAngle;
			}
			else if(mainData.LauncherName == typeof(CircleLauncher).Name)
			{
				CircleLauncher l = enemyPrefab.GetComponent<CircleLauncher>();
				CircleLauncherData cldata  = Instance.CircleLauncherDatas[mainData.LauncherDataIndex];

				ReadLauncherData(l, cldata.D_Launcher);
				ReadTargetingLauncherData(l, cldata.D_TargetingLauncher);

				l.BulletName			= cldata.D_Bullet.BulletType;
				l.BulletTypeColor		= cldata.D_Bullet.BulletTypeColor;
				l.BulletSpeed			= cldata.D_Bullet.BulletSpeed;

				// Bullet count comes straight from CircleLauncherData rather than from an
				// AngleData.
				l.BulletCount			= cldata.BulletCount;

			}
			else if(mainData.LauncherName == typeof(CircleBurstLauncher).Name)
			{
				CircleBurstLauncher l = enemyPrefab.GetComponent<CircleBurstLauncher>();
				CircleBurstLauncherData cbldata  = Instance.CircleBurstLauncherDatas[mainData.LauncherDataIndex];
				ReadLauncherData(l, cbldata.D_Launcher);
				ReadTargetingLauncherData(l, cbldata.D_TargetingLauncher);
				ReadBurstData(l, cbldata.D_Burst);

				l.BulletName			= cbldata.D_Bullet.BulletType;
				l.BulletTypeColor		= cbldata.D_Bullet.BulletTypeColor;
				l.BulletSpeed			= cbldata.D_Bullet.BulletSpeed;

				l.BulletCount			= cbldata.BulletCount;

			}
			else if(mainData.LauncherName == typeof(CircleBurstDecayLauncher).Name)
			{
				CircleBurstDecayLauncher l = enemyPrefab.GetComponent<CircleBurstDecayLauncher>();
				CircleBurstDecayLauncherData cbdldata  = Instance.CircleBurstDecayLauncherDatas[mainData.LauncherDataIndex];
				
				ReadLauncherData(l, cbdldata.D_Launcher);
				ReadTargetingLauncherData(l, cbdldata.D_TargetingLauncher);
				ReadBurstDecayData(l, cbdldata.D_Decay);

				l.BulletName			= cbdldata.D_Bullet.BulletType;
				l.BulletTypeColor		= cbdldata.D_Bullet.BulletTypeColor;
				l.BulletSpeed			= cbdldata.D_Bullet.BulletSpeed;

				l.BulletCount			= cbdldata.BulletCount;
			}
			else if(mainData.LauncherName == typeof(LineLauncher).Name)
			{
				LineLauncher l = enemyPrefab.GetComponent<LineLauncher>();
				LineLauncherData lldata  = Instance.LineLauncherDatas[mainData.LauncherDataIndex];
				ReadLauncherData(l, lldata.D_Launcher);
				ReadTargetingLauncherData(l, lldata.D_TargetingLauncher);

				l.BulletName			= lldata.D_Bullet.BulletType;
				l.BulletTypeColor		= lldata.D_Bullet.BulletTypeColor;
				l.BulletSpeed			= lldata.D_Bullet.BulletSpeed;

				// Line launchers take count, spacing and backward distance from LineData, all
				// integers.
				l.BulletCount			= lldata.D_Line.BulletCount;
				l.DistanceBetweenBullet = lldata.D_Line.DistanceBetweenBullet;
				l.BackwardDistance		= lldata.D_Line.BackwardDistance;

			}
			else if(mainData.LauncherName == typeof(LineBurstLauncher).Name)
			{
				LineBurstLauncher l = enemyPrefab.GetComponent<LineBurstLauncher>();
				LineBurstLauncherData lbldata  = Instance.LineBurstLauncherDatas[mainData.LauncherDataIndex];
				ReadLauncherData(l, lbldata.D_Launcher);
				ReadTargetingLauncherData(l, lbldata.D_TargetingLauncher);
				ReadBurstData(l, lbldata.D_Burst);

				l.BulletName			= lbldata.D_Bullet.BulletType;
				l.BulletTypeColor		= lbldata.D_Bullet.BulletTypeColor;
				l.BulletSpeed			= lbldata.D_Bullet.BulletSpeed;

				l.BulletCount			= lbldata.D_Line.BulletCount;
				l.DistanceBetweenBullet = lbldata.D_Line.DistanceBetweenBullet;
				l.BackwardDistance		= lbldata.D_Line.BackwardDistance;
				
			}
			else if(mainData.LauncherName == typeof(LineBurstDecayLauncher).Name)
			{
				LineBurstDecayLauncher l = enemyPrefab.GetComponent<LineBurstDecayLauncher>();
				LineBurstDecayLauncherData lbdldata  = Instance.LineBurstDecayLauncherDatas[mainData.LauncherDataIndex];
				ReadLauncherData(l, lbdldata.D_Launcher);
				ReadTargetingLauncherData(l, lbdldata.D_TargetingLauncher);
				ReadBurstDecayData(l, lbdldata.D_Decay);

				l.BulletName			= lbdldata.D_Bullet.BulletType;
				l.BulletTypeColor		= lbdldata.D_Bullet.BulletTypeColor;
				l.BulletSpeed			= lbdldata.D_Bullet.BulletSpeed;

				l.BulletCount			= lbdldata.D_Line.BulletCount;
				l.DistanceBetweenBullet = lbdldata.D_Line.DistanceBetweenBullet;
				l.BackwardDistance		= lbdldata.D_Line.BackwardDistance;
			}
			else if(mainData.LauncherName == typeof(BasicLauncher).Name)
			{
				BasicLauncher l = enemyPrefab.GetComponent<BasicLauncher>();
				// The basic launcher gets the launcher, targeting and bullet settings and nothing
				// more.
				BasicLauncherData bldata = Instance.BasicLauncherDatas[mainData.LauncherDataIndex];
				ReadLauncherData(l, bldata.D_Launcher);
				ReadTargetingLauncherData(l, bldata.D_TargetingLauncher);
				l.BulletName			= bldata.D_Bullet.BulletType;
				l.BulletTypeColor		= bldata.D_Bullet.BulletTypeColor;
				l.BulletSpeed			= bldata.D_Bullet.BulletSpeed;

			}
			else if(mainData.LauncherName == typeof(BasicBurstLauncher).Name)
			{
				BasicBurstLauncher l = enemyPrefab.GetComponent<BasicBurstLauncher>();
				BasicBurstLauncherData bbldata = Instance.BasicBurstLauncherDatas[mainData.LauncherDataIndex];

				ReadLauncherData(l, bbldata.D_Launcher);
				ReadTargetingLauncherData(l, bbldata.D_TargetingLauncher);
				ReadBurstData(l, bbldata.D_Burst);

				l.BulletName			= bbldata.D_Bullet.BulletType;
				l.BulletTypeColor		= bbldata.D_Bullet.BulletTypeColor;
				l.BulletSpeed			= bbldata.D_Bullet.BulletSpeed;
			}
			else if(mainData.LauncherName == typeof(BasicBurstDecayLauncher).Name)
			{
				BasicBurstDecayLauncher l = enemyPrefab.GetComponent<BasicBurstDecayLauncher>();
				BasicBurstDecayLauncherData bbdldata = Instance.BasicBurstDecayLauncherDatas[mainData.LauncherDataIndex];
				ReadLauncherData(l, bbdldata.D_Launcher);
				ReadTargetingLauncherData(l, bbdldata.D_TargetingLauncher);
				ReadBurstDecayData(l, bbdldata.D_Decay);

				l.BulletName			= bbdldata.D_Bullet.BulletType;
				l.BulletTypeColor		= bbdldata.D_Bullet.BulletTypeColor;
				l.BulletSpeed			= bbdldata.D_Bullet.BulletSpeed;
			}
			else if(mainData.LauncherName == typeof(LaserLauncher).Name)
			{
				LaserLauncher l = enemyPrefab.GetComponent<LaserLauncher>();
				LaserLauncherData lldata = Instance.LaserLauncherDatas[mainData.LauncherDataIndex];
				// Laser has no targeting step, so LaserLauncher is passed here just as a Launcher.
				ReadLauncherData(l, lldata.D_Launcher);
				
				l.LaserColor			= lldata.LaserColor;
				l.LaserActivationTime	= lldata.LaserActivationTime;
				l.LaserLength			= lldata.LaserLength;
				l.LaserLife				= lldata.LaserLife;
				l.StartAngle			= lldata.StartAngle;
				l.TravelAngle			= lldata.TravelAngle;
				l.AngleSpeed			= lldata.AngleSpeed;
				l.ClockWise				= lldata.ClockWise;
				l.LaserCount			= lldata.LaserCount;
			}
			else if(mainData.LauncherName == typeof(SpiralLauncher).Name)
			{
				SpiralLauncher l = enemyPrefab.GetComponent<SpiralLauncher>();
				SpiralLauncherData sldata = Instance.SpiralLauncherDatas[mainData.LauncherDataIndex];
				
				// Spiral, like laser, gets no targeting settings.
				ReadLauncherData(l, sldata.D_Launcher);
				l.BulletName			= sldata.D_Bullet.BulletType;
				l.BulletTypeColor		= sldata.D_Bullet.BulletTypeColor;
				l.BulletSpeed			= sldata.D_Bullet.BulletSpeed;

				l.ClockWise				= sldata.ClockWise;
				l.AngleCount			= sldata.AngleCount;
				l.AngleSpeed			= sldata.AngleSpeed;
			}
			else if(mainData.LauncherName == typeof(SprayLauncher).Name)
			{
				SprayLauncher l = enemyPrefab.GetComponent<SprayLauncher>();
				SprayLauncherData slldata = Instance.SprayLauncherDatas[mainData.LauncherDataIndex];
				ReadLauncherData(l, slldata.D_Launcher);
				ReadTargetingLauncherData(l, slldata.D_TargetingLauncher);
				// Spray has no BulletSpeed assignment; its speed range comes from MinSpeed and
				// MaxSpeed.
				l.BulletName			= slldata.BulletType;
				l.BulletTypeColor		= slldata.BulletTypeColor;
				l.SprayCount			= slldata.SprayCount;
				l.SprayAngle			= slldata.SprayAngle;
				l.MaxSpeed				= slldata.MaxSpeed;
				l.MinSpeed				= slldata.MinSpeed;
			}
			// Runs for every entry whatever launcher branch was taken, copying health and
			// invisible time from MainData.
			WaveMinion wm = enemyPrefab.GetComponent<WaveMinion>();
			wm.Health				= 	mainData.Health;
			wm.InvisibleTime		= 	mainData.InvicibleTime;
			
			///////////////// Adds Wave Controller Script if there is any name for it
			if(!string.IsNullOrEmpty(mainData.WaveControllerName))
			{
				// Added after the launcher and WaveMinion are set up, by class name like the
				// launcher.
				enemyPrefab.AddComponent(mainData.WaveControllerName);
			}					
			// The configured prefab becomes the pool's template under EnemyName, with
			// OnCreateEnemyWave passed as the callback for pooled objects.
			RGPoolManager.CreatePool(mainData.EnemyName, enemyPrefab,-1, false,new PooledObjectDelegate(OnCreateEnemyWave));			
			// Preload then asks the pool for Quantity instances of that template.
			RGPoolManager.Preload(mainData.EnemyName, mainData.Quantity);			
		}
		
	}

	/// <summary>
	/// Called when enemy prefabs created. Adjust collider and initialize launcher and pickup;
	/// </summary>
	/// <param name="rgpo">Rgpo.</param>
	private static void OnCreateEnemyWave(RGPooledObject rgpo)
	{
		// rgpo.Target is cast with as, which gives null when the target is not a WaveMinion.
		WaveMinion wm = rgpo.Target as WaveMinion;
		// The collider is adjusted before the launcher and pickup are initialized.
		wm.AdjustCollider();
		wm.InitializeLauncherAndPickup();
	}
	#endregion

	#region Reading Launcher Data Methods

	/// <summary>
	/// Reads the launcher data.
	/// </summary>
	/// <returns>The launcher data.</returns>
	/// <param name="l">Launcher</param>
	public static LauncherData ReadLauncherData(Launcher l)
	{
		// Builds a LauncherData from a live launcher's fields; together with the private overload
		// below it round-trips the same five values.
		return new LauncherData{
			LaunchPosition = l.LaunchPosition,
			ShootOnce = l.ShootOnce,
			ShootInterval = l.ShootInterval,
			LaunchDuration = l.LaunchDuration,			
			Offset = l.Offset
		};
	}

	/// <summary>
	/// Reads the data of the launcher.
	/// </summary>
	/// <param name="l">Launcher.</param>
	/// <param name="d">D.</param>
	private static void ReadLauncherData(Launcher l , LauncherData d)
	{
		// Writes each LauncherData field onto the launcher; the struct arrives as a copy, so the
		// caller's data is untouched.
		l.LaunchPosition = d.LaunchPosition;
		l.ShootOnce = d.ShootOnce;
		l.ShootInterval = d.ShootInterval;
		l.LaunchDuration = d.LaunchDuration;		
		l.Offset = d.Offset;
		
	}

	/// <summary>
	/// Reads the targeting launcher data.
	/// </summary>
	/// <returns>The targeting launcher data.</returns>
	/// <param name="l">Launcher.</param>
	public static TargetingLauncherData ReadTargetingLauncherData(TargetingLauncher l)
	{

		// Copies the four targeting fields out of a live launcher, the reverse of the private
		// overload below.
		return new TargetingLauncherData
		{
			Targeting = l.Targeting,
			ShootAngle = l.ShootAngle,
			Clamping = l.Clamping,
			ClampingResolution = l.ClampingResolution
		};
	}

	/// <summary>
	/// Reads the targeting launcher data.
	/// </summary>
	/// <param name="l">Launcher.</param>
	/// <param name="d">D.</param>
	private static void ReadTargetingLauncherData(TargetingLauncher l, TargetingLauncherData d)
	{
		// Called for every launcher type except laser and spiral, each passed as a
		// TargetingLauncher.
		l.Targeting = d.Targeting;
		l.ShootAngle = d.ShootAngle;					
		l.Clamping = d.Clamping;
		l.ClampingResolution = d.ClampingResolution;
	}

	/// <summary>
	/// Reads the burst data.
	/// </summary>
	/// <returns>The burst data.</returns>
	/// <param name="l">Launcher.</param>
	public static BurstData ReadBurstData(BasicBurstLauncher l)
	{
		// Extracts the two burst fields, the reverse of the private ReadBurstData.
		return new BurstData 
		{
			BurstCount = l.BurstCount,
			BurstDelay = l.BurstDelay
		};
	}


	/// <summary>
	/// Reads the burst data.
	/// </summary>
	/// <param name="l">Launcher.</param>
	/// <param name="d">D.</param>
	private static void ReadBurstData(BasicBurstLauncher l, BurstData d)
	{
		// Called for the basic, angle, circle and line burst launchers, each accepted as a
		// BasicBurstLauncher.
		l.BurstCount			= d.BurstCount;
		l.BurstDelay			= d.BurstDelay;
	}


	/// <summary>
	/// Reads the burst decay data.
	/// </summary>
	/// <returns>The burst decay data.</returns>
	/// <param name="l">Launcher.</param>
	public static DecayData ReadBurstDecayData(BasicBurstDecayLauncher l)
	{
		// Extracts BurstCount and BurstDecay, the reverse of the private ReadBurstDecayData.
		return new DecayData
		{
			BurstCount = l.BurstCount,
			BurstDecay = l.BurstDecay
		};

	}

	/// <summary>
	/// Reads the burst decay data.
	/// </summary>
	/// <param name="l">Launcher.</param>
	/// <param name="d">D.</param>
	private static void ReadBurstDecayData(BasicBurstDecayLauncher l, DecayData d)
	{
		// Called for the basic, angle, circle and line decay launchers, each accepted as a
		// BasicBurstDecayLauncher.
		l.BurstCount			= d.BurstCount;
		l.BurstDecay			= d.BurstDecay;
	}
	#endregion

	#endregion
}
