/*
 * A boss claw enemy cannot be damaged and only hits the player on contact. Awake wires its sprite
 * controller and collider and registers its animator for pause handling, without calling
 * base.Awake.
 */
using UnityEngine;

public class Boss32Claw : Enemy 
{
    protected SpriteControllerTK2D _spritex;

    public SpriteControllerTK2D Sprite
    {
        get
        {
            return _spritex;
        }
        set
        {
            _spritex = value;
        }
    }

    protected override void Awake()
    {
        _spritex = GetComponent<SpriteControllerTK2D>();
        _colliderz = GetComponent<AFCollider>();
        _colliderz.Owner = this;
        _colliderz.onEnter = collide;
        TimeManager.RegisterPausedAnimation(_spritex.SpriteAnimator);
    }

    protected override void Start()
    {
        // The claw is drawn flipped horizontally.
        _spritex.FlipX = true;
    }

    /// <summary>
    /// This empty override means any damage dealt has no effect.
    /// </summary>
    public override void Damaged(int amount)
    {
    }

    protected override void collide(MonoBehaviour owner, MonoBehaviour collisionObject)
    {
        if (collisionObject.tag == "Player")
        {
            Player.Hit();
            return;
        }
    }
}
