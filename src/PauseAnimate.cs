/*
 * At Start, passes this object's tk2dSpriteAnimator, if it has one, to
 * TimeManager.RegisterPausedAnimation.
 */
using UnityEngine;

public class PauseAnimate : MonoBehaviour
{
	// Use this for initialization
	private void Start ()
	{
		tk2dSpriteAnimator anim = GetComponent<tk2dSpriteAnimator>();
		if (anim != null)
		{
			TimeManager.RegisterPausedAnimation(anim);
		}
	}
}
