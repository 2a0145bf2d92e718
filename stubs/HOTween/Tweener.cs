// Stand-in for HOTween 1.x (Holoville.HOTween.Tweener): tweens public properties or fields of a target
// (float, int, Vector2, Vector3, Color, found by reflection) with an ease, delay, loops and callbacks.
using System;
using System.Collections.Generic;
using System.Reflection;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween
{
    public class Tweener : ABSTweenComponent
    {
        class PropTween
        {
            public PropertyInfo Property;
            public FieldInfo Field;
            public Type Type;
            public object Value;
            public bool Relative;
            public object Start;
            public object End;
        }

        internal readonly object target;
        internal readonly float delay;
        readonly float m_duration;
        readonly int m_loops;
        readonly LoopType m_loopType;
        readonly EaseType m_ease;
        readonly TweenDelegate.TweenCallback m_onComplete;
        readonly TweenDelegate.TweenCallback m_onUpdate;
        readonly bool m_isFrom;
        readonly List<PropTween> m_props = new List<PropTween>();

        internal bool inSequence;
        bool m_started;
        bool m_backwards;
        float m_delayLeft;
        float m_position; // seconds played, delay excluded, 0..FullDuration

        internal Tweener(object target, float duration, TweenParms parms, bool isFrom)
        {
            this.target = target;
            m_duration = Math.Max(0, duration);
            delay = parms.delay;
            m_delayLeft = parms.delay;
            m_loops = parms.loops == 0 ? 1 : parms.loops;
            m_loopType = parms.loopType;
            m_ease = parms.ease;
            m_onComplete = parms.onComplete;
            m_onUpdate = parms.onUpdate;
            m_isFrom = isFrom;

            foreach (TweenParms.PropParm p in parms.props)
            {
                PropTween pt = FindMember(target.GetType(), p.Name);
                if (pt == null)
                {
                    Console.WriteLine("HOTween: " + target.GetType().Name + " has no public property or field \"" + p.Name + "\"; it is not tweened");
                    continue;
                }
                pt.Value = ConvertTo(p.Value, pt.Type);
                pt.Relative = p.Relative;
                m_props.Add(pt);
            }

            // A From tween is set to its from values at once.
            if (m_isFrom)
                Startup();
        }

        /// <summary>Time of one pass through the whole tween, delay included, as a sequence counts it.</summary>
        internal float Span
        {
            get { return delay + FullDuration; }
        }

        float FullDuration
        {
            get { return m_loops < 0 ? float.PositiveInfinity : m_duration * m_loops; }
        }

        public void PlayForward()
        {
            m_backwards = false;
            paused = false;
        }

        public void PlayBackwards()
        {
            m_backwards = true;
            complete = false;
            paused = false;
        }

        internal override void Update(float deltaTime)
        {
            if (killed)
                return;
            if (IsDestroyed(target))
            {
                Kill();
                return;
            }
            if (paused)
                return;
            if (m_backwards)
            {
                if (m_started && m_position > 0)
                    SetPosition(m_position - deltaTime);
                return;
            }
            if (complete)
                return;
            if (m_delayLeft > 0)
            {
                m_delayLeft -= deltaTime;
                if (m_delayLeft > 0)
                    return;
                deltaTime = -m_delayLeft;
                m_delayLeft = 0;
            }
            SetPosition(m_position + deltaTime);
        }

        internal override void GoTo(float time)
        {
            m_delayLeft = 0;
            SetPosition(time);
        }

        internal override bool IsLinkedTo(object obj)
        {
            return ReferenceEquals(target, obj);
        }

        /// <summary>Moves to position (seconds, delay excluded), sets the values, and calls back.</summary>
        internal void SetPosition(float position)
        {
            if (!m_started)
                Startup();
            m_position = Math.Max(0, Math.Min(position, FullDuration));
            Apply();

            bool reachedEnd = !m_backwards && !complete && m_position >= FullDuration;
            if (reachedEnd)
            {
                complete = true;
                if (autoKillOnComplete && !inSequence)
                    Kill();
            }
            if (m_onUpdate != null)
                m_onUpdate();
            if (reachedEnd && m_onComplete != null)
                m_onComplete();
        }

        void Startup()
        {
            m_started = true;
            foreach (PropTween p in m_props)
            {
                object current = p.Property != null ? p.Property.GetValue(target, null) : p.Field.GetValue(target);
                object given = p.Relative ? Add(current, p.Value) : p.Value;
                if (m_isFrom)
                {
                    p.Start = given;
                    p.End = current;
                    SetValue(p, given);
                }
                else
                {
                    p.Start = current;
                    p.End = given;
                }
            }
        }

        void Apply()
        {
            float fraction = 1;
            if (m_duration > 0)
            {
                int loop;
                float local;
                if (m_position >= FullDuration)
                {
                    loop = m_loops - 1;
                    local = m_duration;
                }
                else
                {
                    loop = (int)Math.Floor(m_position / m_duration);
                    local = m_position - loop * m_duration;
                }
                fraction = local / m_duration;
                if (m_loopType == LoopType.Yoyo && loop % 2 == 1)
                    fraction = 1 - fraction;
            }
            float e = HOTween.Ease(m_ease, fraction);
            foreach (PropTween p in m_props)
                SetValue(p, Lerp(p.Start, p.End, e));
        }

        void SetValue(PropTween p, object value)
        {
            if (p.Property != null)
                p.Property.SetValue(target, value, null);
            else
                p.Field.SetValue(target, value);
        }

        static PropTween FindMember(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null; t = t.BaseType)
            {
                PropertyInfo prop = t.GetProperty(name, flags);
                if (prop != null && prop.CanRead && prop.CanWrite && prop.GetIndexParameters().Length == 0)
                    return new PropTween { Property = prop, Type = prop.PropertyType };
                FieldInfo field = t.GetField(name, flags);
                if (field != null)
                    return new PropTween { Field = field, Type = field.FieldType };
            }
            return null;
        }

        /// <summary>
        /// Only float, int, Vector2, Vector3 and Color members can be tweened here. A member of any
        /// other type, such as Quaternion or Rect, makes the Tweener constructor throw
        /// ArgumentException, so HOTween.To and HOTween.From throw too. HOTween 1.x instead tweens
        /// those types through its own plug-ins.
        /// </summary>
        static object ConvertTo(object value, Type type)
        {
            if (type == typeof(float))
                return Convert.ToSingle(value);
            if (type == typeof(int))
                return value is float || value is double ? (int)Math.Round(Convert.ToDouble(value)) : Convert.ToInt32(value);
            if (type == typeof(Vector2))
                return value is Vector3 ? (Vector2)(Vector3)value : (Vector2)value;
            if (type == typeof(Vector3))
                return value is Vector2 ? (Vector3)(Vector2)value : (Vector3)value;
            if (type == typeof(Color))
                return (Color)value;
            throw new ArgumentException("HOTween: cannot tween a value of type " + type.Name);
        }

        static object Add(object a, object b)
        {
            if (a is float)
                return (float)a + (float)b;
            if (a is int)
                return (int)a + (int)b;
            if (a is Vector2)
                return (Vector2)a + (Vector2)b;
            if (a is Vector3)
                return (Vector3)a + (Vector3)b;
            Color c = (Color)a, d = (Color)b;
            return new Color(c.r + d.r, c.g + d.g, c.b + d.b, c.a + d.a);
        }

        static object Lerp(object a, object b, float t)
        {
            if (a is float)
                return Mix((float)a, (float)b, t);
            if (a is int)
                return (int)Math.Round(Mix((int)a, (int)b, t));
            if (a is Vector2)
                return (Vector2)a + ((Vector2)b - (Vector2)a) * t;
            if (a is Vector3)
                return (Vector3)a + ((Vector3)b - (Vector3)a) * t;
            Color c = (Color)a, d = (Color)b;
            return new Color(Mix(c.r, d.r, t), Mix(c.g, d.g, t), Mix(c.b, d.b, t), Mix(c.a, d.a, t));
        }

        static float Mix(float a, float b, float t)
        {
            return a + (b - a) * t;
        }
    }
}
