/*
 * Relays Unity trigger and collision messages to owner-level callbacks. Each handler looks for an
 * AFCollider on the other object and, when it finds one, calls onEnter, onExit or onStay with this
 * side's Owner and the other side's Owner. No call is made when the other object has no
 * AFCollider, or when this collider is disabled or its GameObject is inactive. Owners such as
 * HUDFader and VortexHole set Owner and the delegates.
 */
using UnityEngine;

public delegate void ColliderDelegate(MonoBehaviour owner,  MonoBehaviour collisionObject);
public class AFCollider : MonoBehaviour
{
	public ColliderDelegate onEnter;
	public ColliderDelegate onExit;
	public ColliderDelegate onStay;
	
	/// <summary>
	/// Overwritten by each handler that passes its guard; it only holds the other side's component
	/// for the length of one callback.
	/// </summary>
	private AFCollider _collisionAF;
	
	private MonoBehaviour _owner;
	
	private GameObject _go;
	private Collider _coll;
	
	public MonoBehaviour Owner { get { return _owner; } set { _owner = value; } }
	public Collider Coll { get { return _coll; } }
	
	public void Awake()
	{
		// Physics messages still reach a disabled MonoBehaviour, so the handlers below keep
		// running.
		enabled = false;
		
		_go = gameObject;
		_coll = collider;
	}
	
	private void OnTriggerEnter(Collider c)
	{
		// An owner can silence the relay by disabling the Collider, as VortexHole.Hide does,
		// without clearing its delegates.
		if (!_coll.enabled || !_go.activeInHierarchy)
		{
			return;
		}
		
		_collisionAF = c.GetComponent<AFCollider>();
		
		if (_collisionAF != null && onEnter != null)
		{
			onEnter(_owner, _collisionAF._owner);
		}
	}
	
	private void OnTriggerExit(Collider c)
	{
		if (!_coll.enabled || !_go.activeInHierarchy)
		{
			return;
		}
		
		_collisionAF = c.GetComponent<AFCollider>();
		if (_collisionAF != null  && onExit != null)
		{
			onExit(_owner, _collisionAF._owner); // Tell my owner that collision with something has ended, and pass me too
		}
	}
	
	private void OnTriggerStay(Collider c)
	{
		if (!_coll.enabled || !_go.activeInHierarchy)
		{
			return;
		}
		
		_collisionAF = c.GetComponent<AFCollider>();
		if (_collisionAF != null  && onStay != null)
		{
			onStay(_owner, _collisionAF._owner);
		}
	}
	
	private void OnCollisionEnter(Collision c)
	{
		if (!_coll.enabled || !_go.activeInHierarchy)
		{
			return;
		}
		
		_collisionAF = c.gameObject.GetComponent<AFCollider>();
		
		if (_collisionAF != null  && onEnter != null)
		{
			onEnter(_owner, _collisionAF._owner);
		}
	}
	
	private void OnCollisionExit(Collision c)
	{
		if (!_coll.enabled || !_go.activeInHierarchy)
		{
			return;
		}
		
		_collisionAF = c.gameObject.GetComponent<AFCollider>();
		if (_collisionAF != null  && onExit != null)
		{
			onExit(_owner, _collisionAF._owner); // Tell my owner that collision with something has ended, and pass me too
		}
	}
	
	private void OnCollisionStay(Collision c)
	{
		if (!_coll.enabled || !_go.activeInHierarchy)
		{
			return;
		}
		
		_collisionAF = c.gameObject.GetComponent<AFCollider>();
		if (_collisionAF != null  && onStay != null)
		{
			onStay(_owner, _collisionAF._owner);
		}
	}
}
