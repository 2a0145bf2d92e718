/*
 * Static HOTween helpers: one runs a callback after a delay using a Sequence that holds only an
 * interval, and the others tween a SpriteRenderer's alpha, with linear easing by default.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class SceneUtils
{
    public static void CallMethodWithDelay(float delay, TweenDelegate.TweenCallback callback)
    {
        Sequence s = new Sequence();
        s.AppendInterval(delay);
        s.AppendCallback(callback);
        s.Play();
    }

    public static Tweener FadeSpriteRenderer(SpriteRenderer sprite, float alpha, float duration)
    {
        return FadeSpriteRenderer(sprite, alpha, duration, EaseType.Linear);
    }

    public static Tweener FadeSpriteRenderer(SpriteRenderer sprite, float alpha, float duration, EaseType ease)
    {
        // Only alpha changes; the RGB values are taken from the sprite's color when the tween is
        // created.
        return HOTween.To(sprite, duration, new TweenParms().Prop("color", new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha)).Ease(ease));
    }
}
