/*
 * Ties a ParticleSystem to pooling: spawning plays it, and unspawning stops it and ends its
 * coroutines. CheckIfAlive returns the effect to the pool once no particles remain.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ParticleSystem))]
public class RGPooledEffect : RGPooledObject
{
#region Private Variables
	private bool m_isManualUnspawn = false;
	
	private ParticleSystem m_particleSystem;
	
	private bool m_unspawning = false;
	
	private float m_effectTime = 3.0f;
#endregion

#region Public Variables
	public bool IsManualUnspawn
	{
		get
		{
			return m_isManualUnspawn;
		}
		set
		{
			m_isManualUnspawn = value;
		}
	}
	
	public float EffectTime
	{
		get
		{
			return m_effectTime;
		}
		set
		{
			m_effectTime = value;
		}
	}

	public ParticleSystem RGParticleSystem
	{
		get
		{
			return m_particleSystem;
		}
	}
	
#endregion

#region Unity Methods
	private void Awake()
    {
		Target = this;

        m_particleSystem = particleSystem;
        
		OnSpawnObject += OnCreate;

        OnUnspawnObject += OnDestruct;
    }
    
	private void OnCreate()
    {
		m_unspawning = false;
		
        m_particleSystem.Play(true);
    }
    
	private void OnDestruct()
    {
		StopAllCoroutines();
		
        m_particleSystem.Stop(true);
    }
#endregion

#region Private Methods
	/// <summary>
	/// A looping effect that is not already unspawning plays for m_effectTime (default 3 s) and is
	/// then stopped. After that the system is polled every 0.25 s and unspawned through
	/// RGPoolManager once IsAlive(true) is false.
	/// </summary>
	private IEnumerator CheckIfAlive()
	{
		if(!m_unspawning)
		{
			if(m_particleSystem.loop && m_effectTime > 0.0f)
			{
				yield return new WaitForSeconds(m_effectTime);
			
				m_particleSystem.Stop(true);

				m_unspawning = true;
			}
		}

		while(true) 
		{
		    if(!m_particleSystem.IsAlive(true))
			{
		        RGPoolManager.Unspawn(this);
			
				yield break;
			}
			
			yield return new WaitForSeconds(0.250f);
		}
	}
#endregion

#region Public Methods
	public void InitializeEffectLive()
	{
		if(m_isManualUnspawn == false)
		{
			StartCoroutine(CheckIfAlive());
		}
	}

	/// <summary>
	/// Setting m_unspawning skips the timed wait, so the effect returns to the pool as soon as its
	/// stopped particles have died out.
	/// </summary>
	public void UnspawnEffect()
	{
		m_particleSystem.Stop(true);

		m_unspawning = true;
		
		StartCoroutine(CheckIfAlive());
	}
#endregion
}
