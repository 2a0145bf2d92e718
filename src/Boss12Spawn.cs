/*
 * A minion that fades in, flies in a straight line at a set speed and direction, and hands itself
 * back to the pool once it is out of view.
 */
using UnityEngine;
using HoloFantasy;

public class Boss12Spawn : BossMinion {

    #region Declarations
    private Vector2 _direction = -Vector2.right;
    private float _speed = 100f;
    #endregion

    public Vector2 Direction {
        get {return _direction; }
        set { _direction = value; }
    }

    public float Speed {
        get { return _speed; }
        set { _speed = value; }
    }

    protected override void OnCreateObject() {
        base.OnCreateObject();
        _sprite.Alpha = 0f;
        _health = 200;

        // Integer Random.Range excludes 5, so any of the five sprite sets can be picked.
        int randomSprite = Random.Range(0,5);
        string[] spriteToSpawn = new string[]{ "sphere", "apparation", "jelangkung", "keblakmini", "banaspati" };
        _sprite.Sprite.SetSprite(Boss12.MinionSpriteCollections[spriteToSpawn[randomSprite]], 0);
        _sprite.SpriteAnimator.Library = Boss12.MinionSpriteAnimations[spriteToSpawn[randomSprite]];
    }

    protected override void Update() {
        float deltaTime = Time.deltaTime * TimeManager.GlobalSpeedMultiplier;
        if(_sprite.Alpha < 1f) {
            // Alpha rises by scaled deltaTime each frame, so a minion is fully visible after about
            // one scaled second.
            _sprite.Alpha += (deltaTime);
        }
        _sprite.Position += (_direction * deltaTime * _speed);

        if(_sprite.IsOutOfView) {
            RGPoolManager.Unspawn(m_pooler);
        }

    }
}
