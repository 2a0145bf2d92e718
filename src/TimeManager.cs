using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

/// <summary>
/// Global game clock of the gameplay scene. GlobalSpeedMultiplier scales the game's own time: 1 at
/// normal speed, BULLET_TIME_MULTIPLIER in bullet time and 0 while paused. A global pause also
/// disables every registered component and pauses every registered animator and tween; Time.timeScale
/// is left alone, so menus keep tweening while the game is paused.
/// The state is static, so it is cleared when a level is loaded: the first call that changes it
/// creates a hidden LevelWatcher object, which the level load destroys.
/// </summary>
public static class TimeManager
{
#region Variables
	/// <summary>
	/// Speed of the game's time in bullet time. Not settled by the code; half speed is taken.
	/// </summary>
	private const float BULLET_TIME_MULTIPLIER = 0.5f;

	private static bool m_isGlobalPause;
	private static bool m_isTimeBullet;

	private static List<MonoBehaviour> m_pausedComponents = new List<MonoBehaviour>();
	private static List<tk2dSpriteAnimator> m_pausedAnimations = new List<tk2dSpriteAnimator>();
	private static List<Tweener> m_pausedTweens = new List<Tweener>();

	/// <summary>
	/// The components the current pause disabled; only these are enabled again on unpause, so a
	/// component that was already disabled stays disabled.
	/// </summary>
	private static List<MonoBehaviour> m_disabledByPause = new List<MonoBehaviour>();

	private static LevelWatcher m_levelWatcher;
#endregion

#region Properties
	public static float GlobalSpeedMultiplier
	{
		get
		{
			if (m_isGlobalPause)
				return 0.0f;

			return m_isTimeBullet ? BULLET_TIME_MULTIPLIER : 1.0f;
		}
	}

	public static bool IsGlobalPause
	{
		get { return m_isGlobalPause; }
	}
#endregion

#region Registration
	/// <summary>
	/// The component is disabled while the game is paused. Registering twice has no extra effect.
	/// </summary>
	public static void RegisterPausedComponent(MonoBehaviour component)
	{
		if (component == null)
			return;

		WatchLevel();

		if (!m_pausedComponents.Contains(component))
			m_pausedComponents.Add(component);
	}

	/// <summary>
	/// The animator is paused while the game is paused. A null animator (an object without one) is
	/// ignored.
	/// </summary>
	public static void RegisterPausedAnimation(tk2dSpriteAnimator animator)
	{
		if (animator == null)
			return;

		WatchLevel();

		if (!m_pausedAnimations.Contains(animator))
			m_pausedAnimations.Add(animator);
	}

	/// <summary>
	/// The tween is paused while the game is paused. The meaning of the flag is not settled by the
	/// code and every caller passes false; it does not change how the tween is handled.
	/// </summary>
	public static void RegisterPausedTween(Tweener tween, bool flag)
	{
		if (tween == null)
			return;

		WatchLevel();

		if (!m_pausedTweens.Contains(tween))
			m_pausedTweens.Add(tween);
	}
#endregion

#region Handling
	/// <summary>
	/// Pausing disables the registered components that are enabled and pauses the registered
	/// animators and tweens; unpausing undoes exactly that. Asking for the current state does
	/// nothing. Destroyed objects are dropped from the lists.
	/// </summary>
	public static void GlobalPause(bool pause)
	{
		WatchLevel();

		if (pause == m_isGlobalPause)
			return;

		m_isGlobalPause = pause;

		m_pausedComponents.RemoveAll(component => component == null);
		m_pausedAnimations.RemoveAll(animator => animator == null);

		if (pause)
		{
			m_disabledByPause.Clear();
			for (int i = 0; i < m_pausedComponents.Count; i++)
			{
				if (m_pausedComponents[i].enabled)
				{
					m_pausedComponents[i].enabled = false;
					m_disabledByPause.Add(m_pausedComponents[i]);
				}
			}

			for (int i = 0; i < m_pausedAnimations.Count; i++)
				m_pausedAnimations[i].Pause();

			for (int i = 0; i < m_pausedTweens.Count; i++)
				m_pausedTweens[i].Pause();
		}
		else
		{
			for (int i = 0; i < m_disabledByPause.Count; i++)
			{
				if (m_disabledByPause[i] != null)
					m_disabledByPause[i].enabled = true;
			}
			m_disabledByPause.Clear();

			for (int i = 0; i < m_pausedAnimations.Count; i++)
				m_pausedAnimations[i].Resume();

			for (int i = 0; i < m_pausedTweens.Count; i++)
				m_pausedTweens[i].Play();
		}
	}

	/// <summary>
	/// Starts or ends bullet time. It is kept through a pause, so unpausing returns to the bullet
	/// time speed if it is still on.
	/// </summary>
	public static void TimeBullet(bool isOn)
	{
		WatchLevel();

		m_isTimeBullet = isOn;
	}

	/// <summary>
	/// Creates the level watcher if the current level has none. A watcher that is gone without
	/// having cleared the state (or none at all yet) means the state is stale, so it is cleared.
	/// </summary>
	private static void WatchLevel()
	{
		if (m_levelWatcher != null)
			return;

		Clear();

		GameObject watcherObject = new GameObject("TimeManager");
		m_levelWatcher = watcherObject.AddComponent<LevelWatcher>();
	}

	private static void Clear()
	{
		m_isGlobalPause = false;
		m_isTimeBullet = false;
		m_pausedComponents.Clear();
		m_pausedAnimations.Clear();
		m_pausedTweens.Clear();
		m_disabledByPause.Clear();
		m_levelWatcher = null;
	}
#endregion

	/// <summary>
	/// Lives in the loaded level; loading another level destroys it, which clears the state of the
	/// old level (pause, bullet time and the objects it held).
	/// </summary>
	private class LevelWatcher : MonoBehaviour
	{
		private void OnDestroy()
		{
			if (object.ReferenceEquals(m_levelWatcher, this))
				Clear();
		}
	}
}
