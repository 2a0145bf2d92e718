// Stand-in for HOTween 1.x (Holoville.HOTween.Core): TweenDelegate and ABSTweenComponent, the base of
// Tweener and Sequence (play state, kill, auto-kill on complete).
namespace Holoville.HOTween.Core
{
    public class TweenDelegate
    {
        public delegate void TweenCallback();
    }

    public abstract class ABSTweenComponent
    {
        internal bool paused;
        internal bool complete;
        internal bool killed;

        /// <summary>Kill this when it completes (default true).</summary>
        public bool autoKillOnComplete { get; set; } = true;

        public bool destroyed { get { return killed; } }

        public void Play()
        {
            paused = false;
        }

        public void Pause()
        {
            paused = true;
        }

        /// <summary>Jumps to time (seconds from the start, delay excluded) and plays.</summary>
        public void GoToAndPlay(float time)
        {
            if (killed)
                return;
            GoTo(time);
            paused = false;
        }

        public void Kill()
        {
            killed = true;
            HOTween.Remove(this);
        }

        internal abstract void Update(float deltaTime);
        internal abstract void GoTo(float time);
        internal abstract bool IsLinkedTo(object target);

        /// <summary>True when obj is a UnityEngine.Object that has been destroyed.</summary>
        internal static bool IsDestroyed(object obj)
        {
            UnityEngine.Object o = obj as UnityEngine.Object;
            return !ReferenceEquals(o, null) && o == null;
        }
    }
}
