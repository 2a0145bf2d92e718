/*
 * Reads a background description from a JSON text asset into one static instance, then builds the
 * scene objects from it. Load fills m_instance, CreateBackground builds from it, and Purge clears
 * it, so CreateBackground needs a Load first. The build runs in a fixed order. Sprite collections
 * are loaded first, then a root object with numbered layer objects, then child objects from the
 * hierarchy entries. Sprites are set on those objects, layer scripts are attached by name, and the
 * root gets WorldLayer and WorldControl. Each later step finds its object by name in dictionaries
 * filled by earlier steps, so names in the JSON must match across sections.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;


/// <summary>
/// Public fields are filled from the JSON by JsonConvert; each nested class describes one entry of
/// the list that follows it.
/// </summary>
public class BackgroundData
{

    /// <summary>
    /// Holds the result of the latest Load; CreateBackground and Purge act on it.
    /// </summary>
    static private BackgroundData m_instance;

    public String Name;

    public int Stage;
    /// <summary>
    /// Number of layer objects created, named Layer1 to LayerN; the layer scripts parse that number
    /// back to choose a speed index.
    /// </summary>
    public int TotalLayer;
    public float DefaultSpeed;
    /// <summary>
    /// Passed to WorldControl unchanged, as are DefaultSpeed and Events.
    /// </summary>
    public float[] SpeedRatio;

    public WorldControlEvent[] Events;

    /// <summary>
    /// These four values and ObjectToFocusOn are copied onto the root's WorldLayer.
    /// </summary>
    public int WorldHeight = 0;
    public float HeightOffset = 0;
    public float IsometricFactor = 0;
    public float HeightPercentage = 0;
    public string ObjectToFocusOn;


    // Layers
    public class ParallaxLayerData
    {
        /// <summary>
        /// Name selects the hierarchy object that receives a ParalaxSetLayer; the other layer entry
        /// classes use Name the same way for their own scripts.
        /// </summary>
        public String Name;
        public LayerControlEvent[] ActiveWorldEvents;
        public float Speed;
    }
    public List<ParallaxLayerData> ParallaxData;

    public class TimedLayerData
    {
        public String Name;
        public LayerControlEvent[] ActiveWorldEvents;
        /// <summary>
        /// Zero lets TimeBasedLayer measure the width from its sprites instead.
        /// </summary>
        public float TotalWidth;
        public float TravelTime;
    }
    public List<TimedLayerData> TimedData;

    public class SpreadLayerData
    {
        public String Name;
        public LayerControlEvent[] ActiveWorldEvents;
        /// <summary>
        /// Copied to SpreadLayer.SpreadHeight; spawned objects get a y within half this value above
        /// or below zero.
        /// </summary>
        public float SpreadHeights;
        public int InitialObjectCount;
        public float MinSpawnTime;
        public float MaxSpawnTime;
        public float MinObjSpeed;
        public float MaxObjSpeed;
    }
    public List<SpreadLayerData> SpreadData;

    public class RandomLayerData
    {
        public String Name;
        public LayerControlEvent[] ActiveWorldEvents;
        public float MinSpawnTime;
        public float MaxSpawnTime;
    }
    public List<RandomLayerData> RandomData;

    // Sprites
    public class SpriteData
    {
        // base
        public String Name;
        public int Depth;
        /// <summary>
        /// Target size; the created sprite is scaled so its bounds match it.
        /// </summary>
        public Vector2 Size;
        public Vector2 Position;

        // animation
        public Vector2 PivotPoint;
        public int FrameIndex;
        /// <summary>
        /// Used only when the container name contains Sheet; other containers always show sprite
        /// index 0.
        /// </summary>
        public String FrameName;
        /// <summary>
        /// Sprite entries with an empty Container are skipped and get no sprite component.
        /// </summary>
        public String Container;
        
        public bool flipHorizontal;

        public float Alpha;
        public Color Tint;
    }
    public List<SpriteData> Sprites;


    // Hierarchy
    public class HierarchyData
    {
        /// <summary>
        /// Each entry is a path Layer, GrandParent, Parent, Child; the deepest non-empty name is
        /// the object created, and the names above it locate its parent.
        /// </summary>
        public String Layer;
        public String Child;
        public String Parent;
        public String GrandParent;
        /// <summary>
        /// Applied as localPosition, relative to the parent found from the path.
        /// </summary>
        public Vector3 Position;
    }
    public List<HierarchyData> Hierarchies;

    /// <summary>
    /// Names of sprite collections to load; each must be unique, since Dictionary.Add throws on a
    /// repeated key.
    /// </summary>
    public List<String> ContainerData;

    static public void Load(string name)
    {
        // load file from resources 
        TextAsset textAsset = Resources.Load<TextAsset>("Data/Backgrounds/" + name);

        // Resources.Load returns null when nothing exists at Data/Backgrounds/ plus the name, so
        // the name must match an asset there. Each Load replaces the earlier instance.
        m_instance = JsonConvert.DeserializeObject<BackgroundData>(textAsset.text);
    }

    static public void Purge() 
    {
        // After Purge, CreateBackground has no instance to work on until Load runs again.
        m_instance = null;
    }

    static public void CreateBackground() {
        m_instance._createBackground();
    }

    private void _createBackground() {

        // Containers are keyed by their listed name so sprite entries can refer to them through
        // Container.
        Dictionary<String, tk2dSpriteCollectionData> dicContainer = new Dictionary<string, tk2dSpriteCollectionData>();
        foreach (String containername in ContainerData) {
            // Names containing Sheet load through tk2dSystem by name; the rest load as assets
            // under Prefabs/GamePlay/Backgrounds.
            if (containername.Contains("Sheet")) {
                dicContainer.Add(containername, tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>(containername));
            }
            else {
                dicContainer.Add(containername, Resources.Load<tk2dSpriteCollectionData>("Prefabs/GamePlay/Backgrounds/" + containername));
            }
        }

        //Create the world
        GameObject world = new GameObject();
        world.name = Name;  
        world.transform.position = Vector3.zero;

        
        //Create the layers
        Dictionary<String, Transform> dicLayer = new Dictionary<string, Transform>();
        // Names made here, such as Layer3 for i = 2, are the keys HierarchyData.Layer must use and
        // the names the layer scripts parse.
        for (int i = 0; i < TotalLayer; i++){
            GameObject layer = new GameObject();
            layer.name = "Layer" + (i + 1);  
            layer.transform.parent = world.transform;
            layer.transform.position = Vector3.zero;

            dicLayer.Add(layer.name, layer.transform);
        }
        
        //Create the Hierarchies
        Dictionary<String, GameObject> dicHierarchy = new Dictionary<string, GameObject>();
        // Entries are handled in list order, and each one finds its parent with Transform.Find on
        // the level above. A parent entry must therefore come before its children, and each level
        // must be a direct child of the one above.
        foreach(HierarchyData hierarchy in Hierarchies){

            GameObject hGameObject = new GameObject();

            Transform layer = dicLayer[hierarchy.Layer];
            Transform grandparent = layer.Find(hierarchy.GrandParent);

            //Instantiate the hierarchy
            if (!String.IsNullOrEmpty(hierarchy.Child)){
                Transform parent = grandparent.Find(hierarchy.Parent);

                hGameObject.name = hierarchy.Child;
                hGameObject.transform.parent = parent;
            }
            else if (!String.IsNullOrEmpty(hierarchy.Parent)){
                hGameObject.name = hierarchy.Parent;
                hGameObject.transform.parent = grandparent;
            }
            else{
                hGameObject.name = hierarchy.GrandParent;
                hGameObject.transform.parent = layer;
            }
            
            hGameObject.transform.localPosition = hierarchy.Position;
            
            // Only the first object with a given name is registered; later objects with the same
            // name are built but can't be reached by sprites or layer scripts.
            if (!dicHierarchy.ContainsKey(hGameObject.name)){
                dicHierarchy.Add(hGameObject.name, hGameObject);
            }
        }
        
        foreach(SpriteData sprite in Sprites){
            if (String.IsNullOrEmpty(sprite.Container)) { continue; }

            // A sprite entry decorates the hierarchy object that has its Name; a name with no such
            // object throws KeyNotFoundException.
            GameObject hierarchy = dicHierarchy[sprite.Name];

            // Create the sprite
            hierarchy.AddComponent<tk2dSprite>();
            SpriteControllerTK2D spriteController = hierarchy.AddComponent<SpriteControllerTK2D>();

            if (sprite.Container.Contains("Sheet")) {
                spriteController.Sprite.SetSprite(dicContainer[sprite.Container], sprite.FrameName);
            }
            else {
                spriteController.Sprite.SetSprite(dicContainer[sprite.Container], 0);
            }
            
            // Scale is the wanted size over the bounds of the sprite just set; for Size.x 300 and
            // a bounds width of 150, Scale.x is 2.
            spriteController.Scale = new Vector2(sprite.Size.x / spriteController.Sprite.GetBounds().size.x, 
                                                 sprite.Size.y / spriteController.Sprite.GetBounds().size.y);
            spriteController.Position = sprite.Position;
            spriteController.Depth = sprite.Depth;
            spriteController.Alpha = sprite.Alpha;
            spriteController.Colors = sprite.Tint;
            
            spriteController.FlipX = sprite.flipHorizontal;
            // A flipped sprite gets its own material using the tk2d/BlendVertexColor shader,
            // keeping the texture of the shared material.
            if (spriteController.FlipX)
            {
                var currentTexture = spriteController.renderer.sharedMaterial.mainTexture;
                spriteController.renderer.material = new Material(Shader.Find("tk2d/BlendVertexColor"));
                spriteController.renderer.material.mainTexture = currentTexture;
            }
        }

        // Attach layer scripts
        foreach(RandomLayerData random in RandomData){
            // Layer scripts are added after the sprites are set, so each script's Start can gather
            // those sprites from its children.
            GameObject rlayerGameObject = dicHierarchy[random.Name];

            RandomLayer randomLayer = rlayerGameObject.AddComponent<RandomLayer>();
            randomLayer.ActiveWorldEvents = random.ActiveWorldEvents;
            randomLayer.MinSpawnTime = random.MinSpawnTime;
            randomLayer.MaxSpawnTime = random.MaxSpawnTime;
        }

        foreach(SpreadLayerData spread in SpreadData){
            GameObject slayerGameObject = dicHierarchy[spread.Name];
            
            SpreadLayer spreadLayer = slayerGameObject.AddComponent<SpreadLayer>();
            spreadLayer.ActiveWorldEvents = spread.ActiveWorldEvents;
            spreadLayer.SpreadHeight = spread.SpreadHeights;
            spreadLayer.InitialObjectCount = spread.InitialObjectCount;
            spreadLayer.MinSpawnTime = spread.MinSpawnTime;
            spreadLayer.MaxSpawnTime = spread.MaxSpawnTime;
            spreadLayer.MinObjSpeed = spread.MinObjSpeed;
            spreadLayer.MaxObjSpeed = spread.MaxObjSpeed;
        }

        foreach(TimedLayerData timed in TimedData){
            GameObject tlayerGameObject = dicHierarchy[timed.Name];

            TimeBasedLayer timedLayer = tlayerGameObject.AddComponent<TimeBasedLayer>();
            timedLayer.ActiveWorldEvents = timed.ActiveWorldEvents;
            timedLayer.TotalWidth = timed.TotalWidth;
            timedLayer.TravelTime = timed.TravelTime;
        }

        foreach(ParallaxLayerData parallax in ParallaxData) {
            GameObject slayerGameObject = dicHierarchy[parallax.Name];

            ParalaxSetLayer parabackLayer = slayerGameObject.AddComponent<ParalaxSetLayer>();
            parabackLayer.ActiveWorldEvents = parallax.ActiveWorldEvents;
            parabackLayer.Speed = parallax.Speed;

        }

        // Attach the world to the layer
        WorldLayer worldLayer = world.AddComponent<WorldLayer>();               

        worldLayer.WorldHeight = WorldHeight;
        worldLayer.HeightOffset = HeightOffset;
        worldLayer.IsometricFactor = IsometricFactor;
        worldLayer.HeightPercentage = HeightPercentage;
        worldLayer.ObjectToFocusOn = ObjectToFocusOn;

        // WorldControl receives the speed settings and events; the layer scripts query it for
        // world speed and per-layer speed.
        WorldControl worldControl = world.AddComponent<WorldControl>();
        worldControl.DefaultSpeed = DefaultSpeed;
        worldControl.SpeedRatio = SpeedRatio;
        worldControl.Events = Events;
    }


}
