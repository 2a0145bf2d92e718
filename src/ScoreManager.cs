using UnityEngine;

/// <summary>
/// Score of the stage being played. It starts from the saved GeneralData.CurrentScore the first
/// time it is used in a level and is shown on the HUD at every change; the callers copy GetScore()
/// back into CurrentScore when they save. Reaching FIRST_LIFE_BONUS_SCORE and
/// SECOND_LIFE_BONUS_SCORE points above GeneralData.CurrentBaseScoreForLifeBonus gives one extra
/// life each, once per run; a continue moves that base to the score left after the penalty.
/// The score is static, so it is reloaded after a level load: the first use in a level creates a
/// hidden LevelWatcher object, which the level load destroys.
/// </summary>
public static class ScoreManager
{
#region Variables
	/// <summary>
	/// Points above the base score for the first extra life. Not settled by the code; one million
	/// is taken (a stage gives a few hundred thousand).
	/// </summary>
	private const int FIRST_LIFE_BONUS_SCORE = 1000000;

	/// <summary>
	/// Points above the base score for the second extra life. Not settled by the code; three
	/// million is taken.
	/// </summary>
	private const int SECOND_LIFE_BONUS_SCORE = 3000000;

	/// <summary>
	/// Share of the score kept after a continue. Not settled by the code; half is taken.
	/// </summary>
	private const float SCORE_KEPT_AFTER_CONTINUE = 0.5f;

	private static int m_score;

	private static LevelWatcher m_levelWatcher;
#endregion

#region Handling
	public static int GetScore()
	{
		WatchLevel();

		return m_score;
	}

	/// <summary>
	/// Adds the points, shows the new score and gives any life bonus now reached.
	/// </summary>
	public static void AddScore(int score)
	{
		WatchLevel();

		m_score += score;

		CheckLifeBonus();
		ShowScore();
	}

	/// <summary>
	/// Applied when a continue is offered: the score is cut to SCORE_KEPT_AFTER_CONTINUE of itself
	/// and the life bonuses count again from there.
	/// </summary>
	public static void CalculateScorePenalty()
	{
		WatchLevel();

		m_score = (int)(m_score * SCORE_KEPT_AFTER_CONTINUE);
		SaveDataManager.GeneralData.CurrentBaseScoreForLifeBonus = m_score;

		ShowScore();
	}

	private static void CheckLifeBonus()
	{
		GeneralData data = SaveDataManager.GeneralData;
		int scoreSinceBase = m_score - data.CurrentBaseScoreForLifeBonus;

		if (!data.IsAlreadyGotFirstLifeBonus && scoreSinceBase >= FIRST_LIFE_BONUS_SCORE)
		{
			data.IsAlreadyGotFirstLifeBonus = true;
			// Player.Live stays within its maximum of 5 lives.
			Player.Live++;
		}

		if (!data.IsAlreadyGotSecondLifeBonus && scoreSinceBase >= SECOND_LIFE_BONUS_SCORE)
		{
			data.IsAlreadyGotSecondLifeBonus = true;
			Player.Live++;
		}
	}

	private static void ShowScore()
	{
		if (HUDManager.Instance != null)
			HUDManager.SetScore(m_score);
	}

	/// <summary>
	/// On the first use in a level, loads the saved score and creates the level watcher.
	/// </summary>
	private static void WatchLevel()
	{
		if (m_levelWatcher != null)
			return;

		m_score = SaveDataManager.GeneralData.CurrentScore;

		GameObject watcherObject = new GameObject("ScoreManager");
		m_levelWatcher = watcherObject.AddComponent<LevelWatcher>();
	}
#endregion

	/// <summary>
	/// Lives in the loaded level; loading another level destroys it, so the next use reloads the
	/// saved score.
	/// </summary>
	private class LevelWatcher : MonoBehaviour
	{
		private void OnDestroy()
		{
			if (object.ReferenceEquals(m_levelWatcher, this))
				m_levelWatcher = null;
		}
	}
}
