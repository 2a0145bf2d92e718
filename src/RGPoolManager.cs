using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Static front for named pools. Every pool object is parented under the single manager object.
/// </summary>
public class RGPoolManager : MonoBehaviour 
{
#region Private Variables
	private static RGPoolManager m_instance;
	
	private static RGPoolManager Instance
	{
		get
		{
			// AddComponent runs Awake immediately, so m_instance and m_pools are set before this
			// getter returns.
			if(m_instance == null)
			{
	            GameObject go = new GameObject("Pool Manager");
	                
				m_instance = go.AddComponent<RGPoolManager>();
			}
			
			return m_instance;
		}
	}
	
	private Dictionary<string, RGPool> m_pools;

	private Transform m_cachedTransform;
#endregion

#region Public Variables
	
	public bool CountPool = false;
#endregion

#region Unity Methods
	private void Awake()
	{
		// A second manager removes itself, so only the first keeps the pools.
		if(m_instance != null)
		{
			DestroyImmediate(gameObject);
			
			return;
		}
		
		m_instance = this;

		m_cachedTransform = transform;
		
		m_pools = new Dictionary<string, RGPool>();
	}
	
	private void OnDestroy()
	{
		// Duplicates destroyed in Awake skip this, so they do not tear down the live pools.
		if(m_instance != this)
		{
			return;
		}

		RemoveAllPools();
		
		m_instance = null;
	}
#endregion

#region Public Methods
	/// <summary>
	/// Registers a game object for pooling.
	/// </summary>
	public static RGPooledObject RegisterPoolObject(MonoBehaviour target)
	{
		var obj = target.GetComponent<RGPooledObject>();

		if(obj == null)
		{
			obj = target.gameObject.AddComponent<RGPooledObject>();
		}

        // Target keeps its first value. Registering again with another behaviour leaves the
        // original.
        obj.Target = target;

        return obj;
	}
	
	/// <summary>
	/// Creates a new pool.
	/// </summary>	
	public static void CreatePool(string poolName, string prefabPath)	
	{	
		// An instance limit of -1 means no limit.
		CreatePool(poolName, prefabPath, -1 , false, null);
	}
	
	/// <summary>
	/// Creates a new pool.
	/// </summary>	
	public static void CreatePool(string poolName, string prefabPath, int instanceLimit, bool limitFIFO)	
	{	
		// The loaded prefab is instantiated, so the pool owns and later destroys a scene copy
		// rather than the asset.
		CreatePool(poolName, (GameObject)Instantiate(Resources.Load(prefabPath)), instanceLimit , limitFIFO, null);
	}
	
	/// <summary>
	/// Creates a new pool.
	/// </summary>
	public static void CreatePool(string poolName, string prefabPath, int instanceLimit, bool limitFIFO, PooledObjectDelegate onCreateInstance)
	{
		CreatePool(poolName, (GameObject)Instantiate(Resources.Load(prefabPath)), instanceLimit , limitFIFO, onCreateInstance);
	}
	
	/// <summary>
	/// Creates a new pool.
	/// </summary>	
	public static void CreatePool(string poolName, GameObject objectPrototype)	
	{	
		CreatePool(poolName, objectPrototype, -1 , false);
	}
	
	/// <summary>
	/// Creates a new pool.
	/// </summary>	
	public static void CreatePool(string poolName, GameObject objectPrototype, int instanceLimit, bool limitFIFO)	
	{	
		CreatePool(poolName, objectPrototype, instanceLimit , limitFIFO, null);
	}
	
	/// <summary>
	/// Creates a new pool.
	/// </summary>
	public static void CreatePool(string poolName, GameObject objectPrototype, int instanceLimit, bool limitFIFO, PooledObjectDelegate onCreateInstance)
	{
		// A duplicate name keeps the existing pool, and the passed prototype is destroyed.
		if(Instance.m_pools.ContainsKey(poolName))
		{	
			Destroy(objectPrototype);
			return;
		}

        GameObject poolObject = new GameObject(poolName + " - Pool");

        poolObject.transform.parent = Instance.m_cachedTransform;
        
        objectPrototype.transform.parent = poolObject.transform;
        
		RGPool pool = poolObject.AddComponent<RGPool>();

		pool.Initialize(poolName, objectPrototype, instanceLimit, limitFIFO, onCreateInstance);

		Instance.m_pools.Add(poolName, pool);
		
		objectPrototype.name = poolName + " - Prototype";
		
		// Deactivated so copies start inactive and the prototype itself is hidden.
		objectPrototype.SetActive(false);
	}

	/// <summary>
	/// Preload the instance based on the provided numberOfInstances.
	/// </summary>
	public static void Preload(string poolName, int numberOfInstances)
	{
		if(!Instance.m_pools.ContainsKey(poolName))
		{	
			Debug.LogError("Pool not exist");

			return;
		}
		
		Instance.m_pools[poolName].Preload(numberOfInstances);
	}

	/// <summary>
	/// Preloads the amount over time.
	/// </summary>
	public static void PreloadOverTime(string poolName, int numberOfInstances, int frames, float delay)
	{
		if(!Instance.m_pools.ContainsKey(poolName))
		{	
			Debug.LogError("Pool not exist");

			return;
		}

		Instance.m_pools[poolName].PreloadOverTime(numberOfInstances, frames, delay);
	}
	
	/// <summary>
	/// Preloads the amount over time interval.
	/// </summary>
	public static void PreloadOverTimeInterval(string poolName, int numberOfInstances, int amountPerInterval, float interval, float delay)
	{
		if(!Instance.m_pools.ContainsKey(poolName))
		{	
			Debug.LogError("Pool not exist");

			return;
		}
		
		Instance.m_pools[poolName].PreloadOverTimeInterval(numberOfInstances, amountPerInterval, interval, delay);
	}

	/// <summary>
	/// Spawn an instance from the pool.
	/// </summary>
	public static MonoBehaviour Spawn(string poolName)
	{
		// Spawn, Unspawn and the count getters index the dictionary directly, so an unknown name
		// throws KeyNotFoundException. The Preload methods log and return instead.
		RGPool pool = Instance.m_pools[poolName];
		
		var instance = pool.Spawn();
		
		if(Instance.CountPool == true)
		{
			pool.ShowPoolCount();
		}
		
		if(instance == null)
		{
			return null;
		}
		
		// Hands back the registered Target rather than the RGPooledObject. Returns null when the
		// pool is full without FIFO.
		return instance.Target;
	}
	
	/// <summary>
	/// Spawns a one shot particle effect.
	/// </summary>
	public static RGPooledEffect SpawnOneShotEffect(string poolName, Vector3 position)
	{
		// The cast gives null when the pooled Target is not an RGPooledEffect.
		RGPooledEffect effect = Spawn(poolName) as RGPooledEffect;
		
		if(effect != null)
		{
			effect.CachedTransform.position = position;

			effect.InitializeEffectLive();
		}

		return effect;
	}

	/// <summary>
	/// Spawns a loop particle effect.
	/// </summary>
	public static RGPooledEffect SpawnLoopEffect(string poolName, Vector3 position, float duration)
	{
		RGPooledEffect effect = Spawn(poolName) as RGPooledEffect;
				
		if(effect != null)
		{

			effect.CachedTransform.position = position;
			
			// setup if this effect needs manual unspawning
			if(duration > 0.0f)
			{
				// A positive duration stops the looping effect after that many seconds. Otherwise
				// the caller must call UnspawnEffect or Unspawn.
				effect.IsManualUnspawn = false;
				
				effect.EffectTime = duration;
			}
			else
			{
				effect.IsManualUnspawn = true;
			}

			effect.InitializeEffectLive();
		}

		return effect;
	}

	/// <summary>
	/// Unspawn the instance.
	/// </summary>
	public static void Unspawn(RGPooledObject instance)
	{
		// Finds the owning pool by the PoolName set in CreateInstance.
		RGPool pool = Instance.m_pools[instance.PoolName];
		
		pool.Unspawn(instance);
		
		if(Instance.CountPool == true)
		{
			pool.ShowPoolCount();
		}
	}
	
	/// <summary>
	/// Unspawns all active instance.
	/// </summary>
	public static void UnspawnAll(string poolName)
	{
		// This method and the active and deactive count methods use m_instance without creating
		// the manager, so it must already exist.
		if(!m_instance.m_pools.ContainsKey(poolName)) return;
		
		m_instance.m_pools[poolName].UnspawnPool();
	}
	
	/// <summary>
	/// Removes the pool.
	/// </summary>
	public static void RemovePool(string poolName)
	{
		if(Instance.m_pools.ContainsKey(poolName))
		{
			Instance.m_pools[poolName].CleanPool();
			Instance.m_pools.Remove(poolName);
		}
	}
	
	/// <summary>
	/// Removes all pools.
	/// </summary>
	public static void RemoveAllPools()
	{
		if(Instance.m_pools != null)
		{
			// The dictionary is cleared only after the loop, so it is not modified while
			// enumerated.
			foreach(var pair in Instance.m_pools)
			{
				if(pair.Value != null)
				{
					pair.Value.CleanPool();
				}
			}
		
			Instance.m_pools.Clear();
		}
	}
	
	/// <summary>
	/// Gets the active instance count.
	/// </summary>
	public static int ActiveInstanceCount(string poolName)
	{
		return m_instance.m_pools[poolName].ActiveInstance;
	}
	
	/// <summary>
	/// Gets the deactive instance count.
	/// </summary>
	public static int DeactiveInstanceCount(string poolName)
	{
		return m_instance.m_pools[poolName].DeactiveInstance;
	}

	/// <summary>
	/// Gets the total instance count.
	/// </summary>
	public static int TotalInstanceCount(string poolName)
	{
		return Instance.m_pools[poolName].TotalInstance;
	}
	
	/// <summary>
	/// Shows all instance count.
	/// </summary>
	public static void ShowAllInstanceCount()
	{
		if(Instance.m_pools != null)
		{
			foreach(var pair in Instance.m_pools)
			{
				if(pair.Value != null)
				{
					pair.Value.ShowPoolCount();
				}
			}
		}
	}
#endregion
}
