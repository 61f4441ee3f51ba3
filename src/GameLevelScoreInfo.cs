/*
 * Serializable record of one level's result: score, time and launch counts, their par fields, and
 * several score fields.
 */
using UnityEngine;

[System.Serializable]
public class GameLevelScoreInfo
{
	public string	levelName;
	public string	levelId;
	public float 	score;
	public float	time;
	public float	timePar;
	public int		launches;
	public int		launchesPar;
	public float	timeParScore;
	public float	launchesScore;
	public float	finalScore;
	public float	sessionScore;
	public int		localBestScore;
}
