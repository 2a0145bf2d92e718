// Stand-in for HOTween 1.x (Holoville.HOTween): the static HOTween entry points (To, From, Kill),
// TweenParms, EaseType and LoopType. Tweens advance in HOTween.Step, which the engine stand-in calls
// once per frame with Time.deltaTime.
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
    public enum EaseType
    {
        Linear,
        EaseOutQuad,
        EaseInQuint,
        EaseOutQuint,
        EaseOutBack
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public static class HOTween
    {
        static readonly List<ABSTweenComponent> s_components = new List<ABSTweenComponent>();

        /// <summary>Tweens one property or field of target to endValue.</summary>
        public static Tweener To(object target, float duration, string propName, object endValue)
        {
            return To(target, duration, new TweenParms().Prop(propName, endValue));
        }

        /// <summary>Tweens the properties in parms from their value at start (after the delay) to the given ones.</summary>
        public static Tweener To(object target, float duration, TweenParms parms)
        {
            Tweener t = new Tweener(target, duration, parms, false);
            Add(t);
            return t;
        }

        /// <summary>Sets the properties in parms to the given values at once and tweens them back to their current ones.</summary>
        public static Tweener From(object target, float duration, TweenParms parms)
        {
            Tweener t = new Tweener(target, duration, parms, true);
            Add(t);
            return t;
        }

        /// <summary>Kills every tween and sequence.</summary>
        public static int Kill()
        {
            ABSTweenComponent[] all = s_components.ToArray();
            foreach (ABSTweenComponent c in all)
                c.Kill();
            return all.Length;
        }

        /// <summary>Kills the given tween or sequence, or every tween (and sequence holding one) of the given target.</summary>
        public static int Kill(object target)
        {
            if (target == null)
                return 0;
            ABSTweenComponent component = target as ABSTweenComponent;
            if (component != null)
            {
                bool alive = !component.destroyed;
                component.Kill();
                return alive ? 1 : 0;
            }
            int count = 0;
            foreach (ABSTweenComponent c in s_components.ToArray())
            {
                if (!c.destroyed && c.IsLinkedTo(target))
                {
                    c.Kill();
                    count++;
                }
            }
            return count;
        }

        /// <summary>Advances every running tween and sequence by deltaTime (called once per frame).</summary>
        internal static void Step(float deltaTime)
        {
            // A copy: callbacks may create or kill tweens while we iterate. The engine prints what a
            // callback throws and goes on, as Unity logs it.
            foreach (ABSTweenComponent c in s_components.ToArray())
            {
                if (!c.destroyed)
                    Headless.Engine.Call(() => c.Update(deltaTime));
            }
        }

        internal static void Add(ABSTweenComponent c)
        {
            s_components.Add(c);
        }

        internal static void Remove(ABSTweenComponent c)
        {
            s_components.Remove(c);
        }

        /// <summary>Penner easing of the fraction t (0..1).</summary>
        internal static float Ease(EaseType ease, float t)
        {
            switch (ease)
            {
                case EaseType.EaseOutQuad:
                    return -t * (t - 2);
                case EaseType.EaseInQuint:
                    return t * t * t * t * t;
                case EaseType.EaseOutQuint:
                    t -= 1;
                    return t * t * t * t * t + 1;
                case EaseType.EaseOutBack:
                    const float s = 1.70158f;
                    t -= 1;
                    return t * t * ((s + 1) * t + s) + 1;
                default:
                    return t;
            }
        }
    }

    public class TweenParms
    {
        internal struct PropParm
        {
            public string Name;
            public object Value;
            public bool Relative;
        }

        internal readonly List<PropParm> props = new List<PropParm>();
        internal EaseType ease = EaseType.EaseOutQuad; // HOTween's default ease
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal TweenDelegate.TweenCallback onComplete;
        internal TweenDelegate.TweenCallback onUpdate;

        public TweenParms Prop(string propName, object endValue)
        {
            return Prop(propName, endValue, false);
        }

        /// <summary>With isRelative the value is added to the start value.</summary>
        public TweenParms Prop(string propName, object endValue, bool isRelative)
        {
            props.Add(new PropParm { Name = propName, Value = endValue, Relative = isRelative });
            return this;
        }

        public TweenParms Ease(EaseType easeType)
        {
            ease = easeType;
            return this;
        }

        public TweenParms Delay(float seconds)
        {
            delay = seconds;
            return this;
        }

        /// <summary>Number of loops, -1 for infinite.</summary>
        public TweenParms Loops(int count, LoopType type)
        {
            loops = count;
            loopType = type;
            return this;
        }

        public TweenParms OnComplete(TweenDelegate.TweenCallback callback)
        {
            onComplete = callback;
            return this;
        }

        public TweenParms OnUpdate(TweenDelegate.TweenCallback callback)
        {
            onUpdate = callback;
            return this;
        }
    }
}
