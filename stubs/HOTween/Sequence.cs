// Stand-in for HOTween 1.x (Holoville.HOTween.Sequence): a timeline of tweens, intervals and callbacks
// played one after another. A new sequence is paused until Play (or GoToAndPlay).
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
    public class Sequence : ABSTweenComponent
    {
        class Item
        {
            public float Start;
            public float Span;
            public Tweener Tween;
            public TweenDelegate.TweenCallback Callback;
            public bool Done;
        }

        readonly List<Item> m_items = new List<Item>();
        float m_duration;
        float m_position;

        public Sequence()
        {
            paused = true;
            HOTween.Add(this);
        }

        /// <summary>Adds tween at the end; it no longer runs on its own. Returns the sequence's duration.</summary>
        public float Append(Tweener tween)
        {
            HOTween.Remove(tween);
            tween.inSequence = true;
            return AppendItem(new Item { Span = tween.Span, Tween = tween });
        }

        public float AppendInterval(float duration)
        {
            return AppendItem(new Item { Span = duration });
        }

        public float AppendCallback(TweenDelegate.TweenCallback callback)
        {
            return AppendItem(new Item { Callback = callback });
        }

        float AppendItem(Item item)
        {
            item.Start = m_duration;
            m_items.Add(item);
            m_duration += item.Span;
            return m_duration;
        }

        internal override void Update(float deltaTime)
        {
            if (paused || killed || complete)
                return;
            Advance(m_position + deltaTime);
        }

        internal override void GoTo(float time)
        {
            // Never rewinds here, as Advance only moves forward; in HOTween GoTo can also go back
            // to an earlier time.
            Advance(time);
        }

        internal override bool IsLinkedTo(object target)
        {
            foreach (Item item in m_items)
            {
                if (item.Tween != null && item.Tween.IsLinkedTo(target))
                    return true;
            }
            return false;
        }

        /// <summary>Moves forward to position, running every item reached, in order.</summary>
        void Advance(float position)
        {
            if (position > m_position)
                m_position = position < m_duration ? position : m_duration;
            foreach (Item item in m_items)
            {
                if (killed)
                    return;
                if (m_position < item.Start)
                    break;
                if (item.Done)
                    continue;
                item.Done = m_position >= item.Start + item.Span;
                if (item.Callback != null)
                {
                    item.Done = true;
                    item.Callback();
                }
                else if (item.Tween != null && !item.Tween.destroyed)
                {
                    // A tween whose target was destroyed ends the whole sequence silently.
                    if (IsDestroyed(item.Tween.target))
                    {
                        Kill();
                        return;
                    }
                    float local = m_position - item.Start - item.Tween.delay;
                    if (local >= 0)
                        item.Tween.SetPosition(local);
                }
            }
            if (!killed && m_position >= m_duration && m_items.TrueForAll(i => i.Done))
            {
                complete = true;
                if (autoKillOnComplete)
                    Kill();
            }
        }
    }
}
