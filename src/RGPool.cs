/*
 * Keeps a prototype GameObject and recycles clones of it between an inactive list, which Spawn
 * takes from, and an active list kept in spawn order. CreateInstance clones the prototype and
 * files it as inactive, while EnableObject and DisableObject move an instance between the lists
 * and toggle and park its GameObject. Initialize must run before anything else, since it creates
 * both lists. CleanPool nulls the lists and destroys the pool, so nothing should be called after
 * it. Preloading runs at once, or through coroutines spread over frames or over timed intervals.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RGPool : MonoBehaviour 
{
	private string m_poolName;
	
	private GameObject m_prototype;
	
	private int m_instanceLimit;
	
	private bool m_limitFIFO;
	
	private List<RGPooledObject> m_deactivePool;
	
	/// <summary>
	/// Returns the live list, not a copy. Index 0 is the instance that has been active longest,
	/// which the FIFO branch of Spawn recycles.
	/// </summary>
	public List<RGPooledObject> ActiveObjects
	{
		get
		{
			return m_activePool;
		}
	}
	
	private List<RGPooledObject> m_activePool;
	
	public List<RGPooledObject> DeactiveObjects
	{
		get
		{
			return m_deactivePool;
		}
	}
	
	private PooledObjectDelegate m_onCreateInstance;

	private int m_preloadAmount;
	
	private int m_preloadIntervalAmount;
	
	private int m_preloadFrames;
	
	private float m_preloadInterval;

	private float m_preloadDelay;
	
	/// <summary>
	/// Parking spot: a random offset in -10000..9999 is added to x and y, so parked instances sit
	/// between 10000 and 29999 on both axes, with z kept.
	/// </summary>
	private Vector2 OUT_OF_WAY_POSITION = new Vector2(20000.0f, 20000.0f);

	private Transform m_cachedTransform;

	public int ActiveInstance
	{
		get
		{
			return m_activePool.Count;
		}
	}

	public int DeactiveInstance
	{
		get
		{
			return m_deactivePool.Count;
		}
	}
	
	public int TotalInstance
	{
		get
		{
			return m_deactivePool.Count + m_activePool.Count;
		}
	}
	
	public Transform CachedTransform
	{
		get
		{
			if(m_cachedTransform == null)
			{
				m_cachedTransform = transform;
			}
			
			return m_cachedTransform;
		}
	}

	private void Awake()
	{
		// CreateInstance and DisableObject read the field directly, so it must be set here.
		// AddComponent runs Awake, so this happens before Initialize can be called.
		m_cachedTransform = transform;
	}
	
	/// <summary>
	/// Initialize the provided name, prototype, instanceLimit, limitFIFO and onCreateInstance.
	/// </summary>
	public void Initialize(string name, GameObject prototype, int instanceLimit, bool limitFIFO, PooledObjectDelegate onCreateInstance)
	{
		m_poolName = name;
		
		m_prototype = prototype;

		m_instanceLimit = instanceLimit;
		
		m_limitFIFO = limitFIFO;
		
		m_onCreateInstance = onCreateInstance;
		
		m_deactivePool = new List<RGPooledObject>();

		m_activePool = new List<RGPooledObject>();
	}

	/// <summary>
	/// Preload the instance based on the provided numberOfInstances.
	/// </summary>
	public void Preload(int numberOfInstances)
	{
		// A limit of zero or less means unlimited. Otherwise the count is cut to the free room,
		// e.g. limit 10 with 7 existing allows 3, and a negative room makes the loop skip.
		if(m_instanceLimit > 0)
		{
			int numberLimit = m_instanceLimit - TotalInstance;
		
			numberOfInstances = Mathf.Min(numberLimit, numberOfInstances);
		}
		
		for(int i = 0; i < numberOfInstances; i++)
		{
			CreateInstance();
		}		
	}
	
	/// <summary>
	/// Preloads the amount over time.
	/// </summary>
	public void PreloadOverTime(int amount, int frames, float delay)
	{
		m_preloadAmount = amount;

		m_preloadFrames = frames;

		m_preloadDelay = delay;
		
		StartCoroutine(PreloadOverTime());
	}
	
	/// <summary>
	/// Clamps to the limit after the delay, so instances created during the wait are counted. The
	/// amount is then split over frames, the last frame taking the remainder: 10 over 3 frames
	/// creates 3, 3 and 4, one frame apart. Each batch is also clamped to the room left.
	/// </summary>
	private IEnumerator PreloadOverTime() 
	{
		yield return new WaitForSeconds(m_preloadDelay);

		int amount = m_preloadAmount;

		if(m_instanceLimit > 0)
		{
			amount = Mathf.Min(amount, m_instanceLimit - TotalInstance);
		}

		if(amount <= 0) yield break;

		int remaining;

		int amountPerFrame = System.Math.DivRem(amount, m_preloadFrames, out remaining);

		for(int i = 0; i < m_preloadFrames; i++)
		{
			int amountCurrentFrame = amountPerFrame;
		
			if(i == (m_preloadFrames - 1))
			{
				amountCurrentFrame += remaining;	
			}

			if(m_instanceLimit > 0)
			{
				amountCurrentFrame = Mathf.Min(amountCurrentFrame, (m_instanceLimit - TotalInstance));
			}

			for(int j = 0; j < amountCurrentFrame; j++ )
			{
				if(amount <= 0) yield break;
				
				CreateInstance();
								
				amount -= 1;
			}

			if(amount <= 0) yield break;
			
			yield return null;
		}
	}
	
	/// <summary>
	/// Preloads the amount over time interval.
	/// </summary>
	public void PreloadOverTimeInterval(int totalAmount, int amountPerInterval, float interval, float delay)
	{
		m_preloadAmount = totalAmount;
	
		m_preloadIntervalAmount = amountPerInterval;
		
		m_preloadInterval = interval;

		m_preloadDelay = delay;
		
		StartCoroutine(PreloadOverTimeInterval());
	}
	
	/// <summary>
	/// Creates a full step per interval until fewer than a step remain, then creates amount %
	/// amountPerInterval. For example, 10 in steps of 4 creates 4, 4 and then 2, with
	/// m_preloadInterval seconds between steps.
	/// </summary>
	private IEnumerator PreloadOverTimeInterval() 
	{
		yield return new WaitForSeconds(m_preloadDelay);

		int amount = m_preloadAmount;

		if(m_instanceLimit > 0)
		{
			amount = Mathf.Min(amount, m_instanceLimit - TotalInstance);
		}
				
		if(amount <= 0) yield break;
		
		int remaining = amount % m_preloadIntervalAmount;

		while(true)
		{
			int amountCurrentInterval = m_preloadIntervalAmount;
			
			if(m_instanceLimit > 0)
			{
				amountCurrentInterval = Mathf.Min(amountCurrentInterval, m_instanceLimit - TotalInstance);
			}
				
			if(amount < amountCurrentInterval)
			{
				amountCurrentInterval = remaining;
			}
			
			for(int j = 0; j < amountCurrentInterval; j++ )
			{
				if(amount <= 0) yield break;
				
				CreateInstance();
				
				amount -= 1;
			}
			
			if(amount <= 0) yield break;
			
			yield return new WaitForSeconds(m_preloadInterval);
		}
	}
	
	private RGPooledObject CreateInstance()
	{
		// create an instance of the prototype
		GameObject go = (GameObject)Instantiate(m_prototype);
		
		// Turning the clone on once makes Unity run its Awake. Components such as RGPooledEffect
		// therefore hook their callbacks before the instance is first used.
		go.SetActive(true);
		
		go.SetActive(false);
		
		go.transform.position = new Vector3(OUT_OF_WAY_POSITION.x + Random.Range(-10000, 10000), OUT_OF_WAY_POSITION.y + Random.Range(-10000, 10000), go.transform.position.z);
		
		var instance = go.GetComponent<RGPooledObject>();

		// Without RGPooledObject, the clone stays in the scene, in neither list, and null is
		// returned.
		if(instance == null)
		{
			Debug.LogError("ERROR : RGPooledObject component didn't attached to the object.");
			
			return null;
		}

		instance.CachedGameobject = go;
		
		instance.CachedTransform = instance.transform;
		
		instance.CachedGameobject.name = m_poolName;
		
		// RGPoolManager.Unspawn finds this pool again by PoolName.
		instance.PoolName = m_poolName;
	
		if(m_onCreateInstance != null)
		{
			m_onCreateInstance(instance);
		}
		
		instance.CachedTransform.parent = m_cachedTransform;
		
		DisableObject(instance);
		
		return instance;
	}

	/// <summary>
	/// Spawn an instance from the pool.
	/// </summary>
	public RGPooledObject Spawn()
	{
		// Reuses the first inactive instance; otherwise creates one when unlimited or below the
		// limit (with no inactive instances, active count equals total). If neither works, FIFO
		// recycles the oldest active instance, and without FIFO null is returned.
		RGPooledObject spawned = null;
		
		// is there an object in pool which we can use?
		if(m_deactivePool.Count > 0)
		{
			// we can reuse an instance from the pool
			spawned = m_deactivePool[0];
		}
		else if(m_instanceLimit <= 0 || m_activePool.Count < m_instanceLimit)
		{
			// we need to instantiate a new prototype
			spawned = CreateInstance();
		}
		
		// enable the object what we found
		if(spawned != null)
		{
			EnableObject(spawned);
			
			if(spawned.OnSpawnObject != null)
			{
				spawned.OnSpawnObject();
			}
		}
		else if(m_limitFIFO)
		{
			// unspawn the oldest active object		
			RGPooledObject oldestInstance = m_activePool[0];
			
			// Runs the unspawn callback and moves the instance to the inactive list. EnableObject
			// then appends it to the active list, so it becomes the newest.
			Unspawn(oldestInstance);
		
			// reuse the oldest object
			EnableObject(oldestInstance);
			
			if(oldestInstance.OnSpawnObject != null)
			{
				oldestInstance.OnSpawnObject();
			}

			spawned = oldestInstance;
		}

		return spawned;
	}
	
	/// <summary>
	/// Unspawn the instance.
	/// </summary>
	public void Unspawn(RGPooledObject instance)
	{	
		// The callback runs while the object is still active and in place.
		if(instance.OnUnspawnObject != null)
		{
			instance.OnUnspawnObject();
		}	

		DisableObject(instance);
	}

	private void EnableObject(RGPooledObject instance)
	{
		instance.CachedGameobject.SetActive(true);
		
		m_deactivePool.Remove(instance);
		
		m_activePool.Add(instance);
	}
	
	private void DisableObject(RGPooledObject instance)
	{
		if(instance == null) return;
		
		instance.CachedTransform.parent = m_cachedTransform;
		
		instance.CachedTransform.position = new Vector3(OUT_OF_WAY_POSITION.x + Random.Range(-10000, 10000), OUT_OF_WAY_POSITION.y + Random.Range(-10000, 10000), instance.CachedTransform.position.z);
		
		instance.CachedGameobject.SetActive(false);
		
		m_deactivePool.Add(instance);

		m_activePool.Remove(instance);
	}
	
	/// <summary>
	/// Unspawn all the active instance.
	/// </summary>
	public void UnspawnPool()
	{		
		// Walks backwards, since each Unspawn goes through RGPoolManager back to this pool and
		// removes the entry from m_activePool.
		for(int i = m_activePool.Count - 1; i >= 0; i--)
		{
			m_activePool[i].Unspawn();
		}
	}
	
	/// <summary>
	/// Cleans the pool.
	/// </summary>
	public void CleanPool()
    {
		// Destroys every instance, then the prototype and the pool's own GameObject. Destroy takes
		// effect at the end of the frame.
		for(int i = m_deactivePool.Count - 1; i >= 0; i--)
		{
			RGPooledObject obj = m_deactivePool[i];
			
			m_deactivePool.Remove(obj);
			
			Destroy(obj.CachedGameobject);
		}
		
		for(int i = m_activePool.Count - 1; i >= 0; i--)
		{
			RGPooledObject obj = m_activePool[i];
			
			m_activePool.Remove(obj);
			
			Destroy(obj.CachedGameobject);
		}
		
		m_deactivePool.Clear();
		
		m_deactivePool = null;
		
		m_activePool.Clear();
		
		m_activePool = null;
		
		Destroy(m_prototype);
		
		Destroy(gameObject);
	}

	/// <summary>
	/// Shows the pool count.
	/// </summary>
	public void ShowPoolCount()
	{
		// E.g. pool Bullet with 2 active and 3 inactive is renamed Bullet - Pool ( A:2 D:3 T:5).
		name = m_poolName + " - Pool ( A:" + m_activePool.Count + " D:" + m_deactivePool.Count + " T:" + TotalInstance + ")";
	}
}
