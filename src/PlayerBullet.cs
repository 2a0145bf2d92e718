/*
 * Moves a pooled player bullet in a straight line, returns it to the pool once it passes x = 960
 * plus half its width, and on any collision damages "Enemy" or "Boss" tagged objects, plays "Hit"
 * and returns to the pool.
 */
using UnityEngine;

public class PlayerBullet : MonoBehaviour
{
    public float Speed = 1000f;
	public int Damage = 10;

	protected SpriteControllerTK2D m_sprite;
	protected RGPooledObject m_pooler;
	protected AFCollider m_collider;

	protected Vector2 m_size;

	protected Vector2 m_direction = Vector2.right;

	protected virtual void Awake()
	{
		// Need cache here instead of Start for pause scene
		m_sprite = GetComponent<SpriteControllerTK2D>();
		m_pooler = RGPoolManager.RegisterPoolObject(this);
		m_collider = GetComponent<AFCollider>();
		m_collider.Owner = this;
		m_collider.onEnter = collide;
		TimeManager.RegisterPausedComponent(this);
	}

	protected virtual void Start()
	{
		m_size = m_sprite.Sprite.GetBounds().size;
	}

	protected virtual void Update()
    {
		// Uses unscaled Time.deltaTime, and m_direction's length scales speed, so a unit vector
		// gives Speed units per second.
		m_sprite.Position += m_direction * Time.deltaTime * Speed;

        // Only the x coordinate is checked, using the sprite size captured in Start.
        if (m_sprite.Position.x >= 960f + m_size.x / 2)
        {
            RGPoolManager.Unspawn(m_pooler);
        }
    }

	public void Initialize(Vector2 position, Vector2 direction, float angle)
	{
		m_sprite.Position = position;

		m_sprite.Rotation = angle;
		
		m_direction = direction;
	}

	protected virtual void collide(MonoBehaviour owner, MonoBehaviour collisionObject)
	{
		// Tagged objects are assumed to be Enemy components; the bullet unspawns on every
		// collision, tagged or not.
		if (collisionObject.tag == "Enemy" || collisionObject.tag == "Boss")
		{
			Enemy enemy = collisionObject as Enemy;
			enemy.Damaged(Damage);
		}

        RGSoundManager.PlaySFX("Hit");
        RGPoolManager.Unspawn(m_pooler);
	}
}
