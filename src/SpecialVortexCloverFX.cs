using UnityEngine;

/// <summary>
/// Pooled clover ring laid over the vortex each time it grows. It eases up to the vortex's new
/// size, spins with the vortex (odd rings one way, even rings the mirrored way), and on
/// StartShrink collapses with the vortex and returns to the pool.
/// </summary>
public class SpecialVortexCloverFX : MonoBehaviour
{
	private const float GROW_SPEED = 10.0f;
	private const float SHRINK_SPEED = 2.0f;
	private const float MIN_SCALE = 5.0f;

	private RGPooledObject m_pooler;
	private UnitySpriteController m_sprite;

	private VortexHole _owner;
	private Vector2 _targetSize;
	private bool _isReverse;
	private bool _isShrinking;

	#region MonoBehaviour Overrides

	void Awake()
	{
		m_sprite = GetComponent<UnitySpriteController>();
		m_pooler = RGPoolManager.RegisterPoolObject(this);
		TimeManager.RegisterPausedComponent(this);
	}

	void Update()
	{
		if (_owner == null)
		{
			return;
		}

		float deltaTime = Time.deltaTime;

		m_sprite.Rotation = _isReverse ? _owner.OddAngle : _owner.EvenAngle;

		if (_isShrinking)
		{
			m_sprite.Scale -= _targetSize * deltaTime * SHRINK_SPEED;
			if (m_sprite.Scale.y <= MIN_SCALE)
			{
				_owner = null;
				RGPoolManager.Unspawn(m_pooler);
			}
		}
		else if (m_sprite.Scale.y < _targetSize.y)
		{
			// Closes half the remaining gap at grow speed, as the vortex does.
			m_sprite.Scale += (_targetSize - m_sprite.Scale) / 2 * deltaTime * GROW_SPEED;
		}
	}

	#endregion

	#region Handling

	/// <summary>
	/// Starts the clover at the vortex centre, from nothing, on the given depth; isReverse picks
	/// the vortex's odd angle, otherwise its even (mirrored) angle.
	/// </summary>
	public void Initialize(VortexHole owner, Vector2 targetSize, Vector2 position, int depth, bool isReverse)
	{
		_owner = owner;
		_targetSize = targetSize;
		_isReverse = isReverse;
		_isShrinking = false;

		m_sprite.Position = position;
		m_sprite.Depth = depth;
		m_sprite.Scale = Vector2.zero;
		m_sprite.Rotation = _isReverse ? owner.OddAngle : owner.EvenAngle;
	}

	/// <summary>
	/// Collapses at twice the target size per second, in step with the vortex.
	/// </summary>
	public void StartShrink()
	{
		_isShrinking = true;
	}

	#endregion
}
