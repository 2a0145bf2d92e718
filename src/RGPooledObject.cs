/*
 * Carries the pool bookkeeping for a pooled GameObject: the pool name used to return it, spawn and
 * unspawn callbacks, and cached references.
 */
using UnityEngine;

public class RGPooledObject : MonoBehaviour 
{
#region Private Variables
	private PoolDelegate m_onCreateObject;
	
	private PoolDelegate m_onDestroyObject;
	
	private MonoBehaviour m_target;
	
	private string m_poolName = string.Empty;
	
	private GameObject m_go;
    
	private Transform m_transform;
#endregion
	
#region Public Properties
	public PoolDelegate OnSpawnObject
	{
		get
		{
			return m_onCreateObject;
		}
		set
		{
			m_onCreateObject = value;
		}
	}

	public PoolDelegate OnUnspawnObject
	{
		get
		{
			return m_onDestroyObject;
		}
		set
		{
			m_onDestroyObject = value;
		}
	}
		
	/// <summary>
	/// Write-once: after a non-null value is set, later assignments are ignored. CachedGameobject
	/// and CachedTransform behave the same way.
	/// </summary>
	public MonoBehaviour Target
	{
		get
		{
			return m_target;
		}
		set 
		{
			if (m_target == null)
			{
				m_target = value;
			}
		}
	}

	public string PoolName
	{
		get
		{
			return m_poolName;
		}
		set
		{	
			m_poolName = value;
		}
	}

    public GameObject CachedGameobject
    {
        get { return m_go; }
        set
        {
            if (m_go == null)
            {
                m_go = value;
            }
        }
    }
    
	public Transform CachedTransform
	{
		get { return m_transform; }
        set
        {
			if (m_transform == null)
			{
				m_transform = value;
			}
		}
	}
#endregion

#region Public Methods
	/// <summary>
	/// Goes through RGPoolManager, which finds the owning pool by PoolName.
	/// </summary>
	public void Unspawn()
	{
		RGPoolManager.Unspawn(this);
	}
#endregion
}
