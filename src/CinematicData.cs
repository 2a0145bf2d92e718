/*
 * Serializable records that the JSON cinematic scripts deserialize into: an overall finish time,
 * plus a list of sprite entries with start and end position and scale, tween durations, and stage
 * and fade times in seconds.
 */
using System.Collections.Generic;

[System.Serializable]
public class CinematicData
{
	public float FinishTime;
	public List<CinematicContent> Contents;
}

[System.Serializable]
public class CinematicContent
{
	public string ContentName;
	public float StartPositionX;
	public float EndPositionX;
	public float StartPositionY;
	public float EndPositionY;
	public float PositionDuration;
	public float StartScaleX;
	public float EndScaleX;
	public float StartScaleY;
	public float EndScaleY;
	public float ScaleDuration;
	public float IntoStageTime;
	public float FadeInTime;
	public float OutStageTime;
	public float FadeOutTime;
}
