/*
 * Relays hits on one body of a boss to its owning boss, which loses health only while this body is
 * active and on screen, and reports the owner's shared health as its own.
 */
using UnityEngine;

public class Boss31Entity : Enemy
{
	public Boss Owner;
	
	override protected void Start()
	{
		ActiveEnemies.Add(this);
	}

	public override void Damaged(int amount)
	{
        if (_go.activeInHierarchy)
        {
            if (_sprite.IsOutOfView)
            {
                // Hits on a body outside the view are dropped, so the boss can't be worn down off
                // screen.
                return;
            }

            Owner.Damaged(amount);
        }
	}

    public override int GetHealth()
    {
        return Boss.BossHealth;
    }

    protected override void collide(MonoBehaviour owner, MonoBehaviour collisionObject)
    {
        if (collisionObject.tag == "Player")
        {
            Owner.Damaged(250);
            Player.Hit();
        }
    }
}
