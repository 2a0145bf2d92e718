/*
 * Holds one level's bullet configuration as parallel lists and turns it into pooled bullet
 * objects. Load replaces the shared instance with one deserialized from a JSON text asset.
 * CreateBullets then walks MainDatas and instantiates the bullet prefab for each entry. It applies
 * the sprite and collider entries at the same position and the type-specific entry picked by
 * BulletDataIndex, then registers the result as a pool and preloads Quantity copies. Initialize
 * makes an empty instance only when none exists, and Clear empties the current one's lists and
 * level.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

public class BulletGameData
{
    public class MainData
    {
        public string BulletName;
        public int Quantity;
        public string BulletClassName;
        /// <summary>
        /// Index into BulletSlowSeekDatas or BulletTimedSeekDatas, whichever matches
        /// BulletClassName; it is not read for other class names.
        /// </summary>
        public int BulletDataIndex;
    }

    public class SpriteData
    {
        public Vector2 Size;
        public Vector2 Position;
        public int Depth;
        public string SpriteSheetContainer;
        public int FrameIndex;
    }

    public class ColliderData
    {
        public Vector3 Position;
        public Quaternion Rotation;
        public Vector3 Scale;
        public Vector3 ColliderCenter;
        public Vector3 ColliderSize;
    }

    public class BulletSlowSeekData
    {
        public float SlowRate;
    }

    public class BulletTimedSeekData
    {
        public float StartSeekingTime;
        public float SeekingDuration;
        public float TurnSpeed;
    }

    /// <summary>
    /// Every static method reads this without a null check, so Initialize or Load must run before
    /// Clear or CreateBullets.
    /// </summary>
    public static BulletGameData Instance;

   
    public string Level;
    public List<MainData> MainDatas;
    public List<SpriteData> SpriteDatas;
    public List<ColliderData> ColliderDatas;
    public List<BulletSlowSeekData> BulletSlowSeekDatas;
    public List<BulletTimedSeekData> BulletTimedSeekDatas;

    public static void Initialize()
    {
        if (Instance == null)
        {
            Instance = new BulletGameData();
            Instance.MainDatas = new List<MainData>();
            Instance.SpriteDatas = new List<SpriteData>();
            Instance.ColliderDatas = new List<ColliderData>();
            Instance.BulletSlowSeekDatas = new List<BulletSlowSeekData>();
            Instance.BulletTimedSeekDatas = new List<BulletTimedSeekData>();
        }
    }

    public static void Clear()
    {
        Instance.MainDatas.Clear();
        Instance.SpriteDatas.Clear();
        Instance.ColliderDatas.Clear();
        Instance.BulletSlowSeekDatas.Clear();
        Instance.BulletTimedSeekDatas.Clear();
        Instance.Level = string.Empty;
    }

    public static void Load(string level)
    {
        // The path is relative to a Resources folder; for example, level "Stage1" reads
        // Data/Bullets/Stage1.
        TextAsset textAsset = Resources.Load<TextAsset>("Data/Bullets/" + level);
        // Replaces Instance rather than filling its lists, so any list missing from the JSON stays
        // null.
        Instance = JsonConvert.DeserializeObject<BulletGameData>(textAsset.text);
    }

    public static void CreateBullets()
    {
        // SpriteDatas and ColliderDatas are read at the same index i, so each needs at least as
        // many entries as MainDatas.
        for (int i = 0; i < Instance.MainDatas.Count; ++i)
        {
            MainData mainData = Instance.MainDatas[i];
            GameObject bullet = (GameObject)Object.Instantiate(Resources.Load("Prefabs/GamePlay/BulletPrefab"));
            SpriteControllerTK2D spriteController = bullet.GetComponent<SpriteControllerTK2D>();

            SpriteData spriteData = Instance.SpriteDatas[i];
            bullet.name = mainData.BulletName;
            spriteController.Position = spriteData.Position;
            spriteController.Depth = spriteData.Depth;

            BoxCollider boxCollider = bullet.collider as BoxCollider;
            ColliderData colliderData = Instance.ColliderDatas[i];
            boxCollider.center = colliderData.ColliderCenter;

            // Adds the component by type name, and the matching branch fetches it back to copy its
            // settings; for example, a BulletTimedSeek entry with BulletDataIndex 2 reads
            // BulletTimedSeekDatas[2].
            bullet.AddComponent(mainData.BulletClassName);
            if (mainData.BulletClassName == typeof(BulletSlowAndSeek).Name)
            {
                BulletSlowAndSeek bulletSlowAndSeek = bullet.GetComponent<BulletSlowAndSeek>();
                BulletSlowSeekData slowSeekData = Instance.BulletSlowSeekDatas[mainData.BulletDataIndex];
                bulletSlowAndSeek.SlowRate = slowSeekData.SlowRate;
            }
            else if (mainData.BulletClassName == typeof(BulletTimedSeek).Name)
            {
                BulletTimedSeek bulletTimedSeek = bullet.GetComponent<BulletTimedSeek>();
                BulletTimedSeekData timedSeekData = Instance.BulletTimedSeekDatas[mainData.BulletDataIndex];
                bulletTimedSeek.StartSeekingTime = timedSeekData.StartSeekingTime;
                bulletTimedSeek.SeekingDuration = timedSeekData.SeekingDuration;
                bulletTimedSeek.TurnSpeed = timedSeekData.TurnSpeed;
            }

            RGPoolManager.CreatePool(mainData.BulletName, bullet);
            RGPoolManager.Preload(mainData.BulletName, mainData.Quantity);
        }
    }
}
