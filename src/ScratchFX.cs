/*
 * Plays a pooled scratch animation and returns the object to the pool when the clip completes. The
 * pool's spawn callback starts playback, and Initialize places, rotates and scales the object.
 */
using UnityEngine;

public class ScratchFX : MonoBehaviour
{
    SpriteControllerTK2D m_sprite;
    RGPooledObject m_pooler;
    Transform _transform;

    public static int ActiveCount
    {
        get
        {
            // Counts active instances in the pool named BombScratch.
            return RGPoolManager.ActiveInstanceCount("BombScratch");
        }
    }

	// Use this for initialization
	void Awake ()
    {
        _transform = transform;
        m_sprite = GetComponent<SpriteControllerTK2D>();
        m_pooler = RGPoolManager.RegisterPoolObject(this);
        m_pooler.OnSpawnObject = m_sprite.SpriteAnimator.Play;            
	}
	
	// Use this for initialization
	void Start () 
    {
        m_sprite.SpriteAnimator.AnimationCompleted = animDone;
	}

    public void Initialize(Vector2 position, float rotation, float scale)
    {
        _transform.localScale = new Vector3(scale, scale, 1.0f);
        // Keeps the current z and changes only x and y.
        _transform.localPosition = new Vector3(position.x, position.y, _transform.localPosition.z);
        m_sprite.Rotation = rotation;
    }

    void animDone(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
    {
        RGPoolManager.Unspawn(m_pooler);
    }

}
