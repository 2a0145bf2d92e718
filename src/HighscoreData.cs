/*
 * One high-score table entry: a player name and that player's score.
 */
using UnityEngine;

public class HighscoreData
{
	public string Name;
	public int Score;
}
