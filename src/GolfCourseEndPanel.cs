/*
 * Shows the end-of-course summary: course name, local best, completion bonus and final score, plus
 * the top global score when the course has a scoreboard id. When every track was completed, the
 * final score counts up from the score without the bonus. The shared coroutineHalt flag links the
 * text animations to the panel's visibility: ShowPanel clears it, and HidePanel sets it so running
 * animations stop and snap. sndStarted and soundId let HidePanel silence a counter sound that is
 * still playing.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GolfCourseEndPanel : FUGUIBasePanel
{
	public GameObject globalScoresArea;
	public Text	globalBest_username;
	public Text	globalBest_score;
	public Text localbestDisplay;
	public Text finalScoreDisplay;
	public Text courseNameDisplay;


	public GameObject	allTracksCompletedMarker;
	public GameObject	gameOverMarker;

	public Text mainTitle;
	public Text completitionBonusDisplay;
	/// <summary>
	/// Checked each frame by the text and score coroutines. When it is true, they stop early.
	/// </summary>
	bool coroutineHalt = false;

	/// <summary>
	/// With tillEnd true, the score counts over 2 s from the total minus the bonus up to the total;
	/// for example, 1200 with a bonus of 200 counts 1000→1200. The float totals are truncated by
	/// the int casts. Otherwise the game-over marker shows and the score is written at once.
	/// </summary>
	public void ShowPanel(bool tillEnd)
	{
		ShowPanel();

		gameOverMarker.SetActive(false);
		coroutineHalt = false;

		allTracksCompletedMarker.SetActive(false);
		
		if (tillEnd)
		{
			allTracksCompletedMarker.SetActive(true);

			completitionBonusDisplay.text = "" + GameController.instance.currentGolfCourse.totalCompletitionBonus;
			StartCoroutine(AnimateScoreText((int) GameController.instance.currentGolfCourse.totalCourseScore, finalScoreDisplay, 2, 
				(int)  (GameController.instance.currentGolfCourse.totalCourseScore - GameController.instance.currentGolfCourse.totalCompletitionBonus)));
		}else{
			gameOverMarker.SetActive(true);

			completitionBonusDisplay.text = "" + GameController.instance.currentGolfCourse.totalCompletitionBonus;
			finalScoreDisplay.text = "" + GameController.instance.currentGolfCourse.totalCourseScore;
		}

		// With an empty scoreboard id, the global area is hidden and no request is made.
		if (!string.IsNullOrEmpty(GameController.instance.currentGolfCourse.scoreboardId))
		{
			// Get User scores
			// Show Panel
			globalScoresArea.SetActive(true);
			
			globalBest_username.text = " ------- ";
			globalBest_score.text 	 = "--------";
			
			// The handler is attached before the request so the result is not missed. It detaches
			// itself on the first result, and HidePanel detaches it if no result arrives first.
			GooglePlayManager.ActionScoresListLoaded += GPlayAndroid_HandleOnScoresListLoaded;
			
			GooglePlayManager.Instance.LoadTopScores(GameController.instance.currentGolfCourse.scoreboardId, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL, 1);
			
		}else{
			// Hide Panel
			globalScoresArea.SetActive(false);
		}
		
		
		localbestDisplay.text 	=  "" + GameController.instance.currentGolfCourse.localBestScore;
		
		courseNameDisplay.text 	= GameController.instance.currentGolfCourse.name;
	}
	
	public override void HidePanel()
	{
		base.HidePanel();
		
		// Removing a handler that is not attached is harmless for C# events, so this runs on every
		// hide.
		GooglePlayManager.ActionScoresListLoaded -= GPlayAndroid_HandleOnScoresListLoaded;

		if (sndStarted)
		{
			GuiSoundController.StopClip("CounterFX", soundId);
			sndStarted = false;
		}

		// Setting the flag ends any running count on its next frame; that count then shows
		// endValue.
		coroutineHalt = true;
	}
	

	/// <summary>
	/// Shows the rank-1 all-time global entry. On failure or a missing entry, the dash placeholders
	/// stay in place.
	/// </summary>
	void GPlayAndroid_HandleOnScoresListLoaded (GP_LeaderboardResult result)
	{
		GooglePlayManager.ActionScoresListLoaded -= GPlayAndroid_HandleOnScoresListLoaded;
		
		if (result != null && result.IsSucceeded)
		{
			GPScore topScore =  result.Leaderboard.GetScore(1, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL);
			
			if (topScore != null)
			{
				globalBest_username.text = topScore.Player.name;
				globalBest_score.text 	 = "" + topScore.LongScore;
				
			}else{
				globalBest_username.text = " ------- ";
				globalBest_score.text 	 = "--------";
			}
		}else{
			globalBest_username.text = " ------- ";
			globalBest_score.text 	 = "--------";
		}
	}
	
	
	
	void HandleOnScoresListLoaded (GK_LeaderboardResult result)
	{
		GameCenterManager.OnScoresListLoaded -= HandleOnScoresListLoaded;
		
		if (result != null && result.IsSucceeded)
		{
			GK_Score topScore =  result.Leaderboard.GetScore(1, GK_TimeSpan.ALL_TIME, GK_CollectionType.GLOBAL);
			
			if (topScore != null)
			{
				globalBest_username.text = topScore.Player.Alias;
				globalBest_score.text 	 = "" + topScore.LongScore;
				
			}else{
				globalBest_username.text = " ------- ";
				globalBest_score.text 	 = "--------";
			}
		}else{
			globalBest_username.text = " ------- ";
			globalBest_score.text 	 = "--------";
		}
		
		
	}
	
	
	public void ScoreboardButton()
	{
		GooglePlayManager.Instance.ShowLeaderBoardById(GameController.instance.currentGolfCourse.scoreboardId);
	}
	
	public void RetryButton()
	{
		HidePanel();
		
		GameController.instance.NewGolfSession(GameController.instance.currentGofCourseId);
	}
	
	public void MainMenuButton()
	{
		HidePanel();
		
		GameController.instance.LoadMainMenu();
	}

	/// <summary>
	/// Reveals txt one character per interval; the total time is split evenly over the characters
	/// unless timeIsPerCharacter is set. The first character appears at once because nTime starts
	/// at 0. An empty txt ends on the first frame. A halt leaves the partial text showing but still
	/// calls onComplete.
	/// </summary>
	public IEnumerator AnimateText(string txt, Text label, float time, bool timeIsPerCharacter = false, System.Action onComplete = null)
	{ 
		float tC = 0;

		if (!timeIsPerCharacter)
		{
			tC = time / txt.Length;
		}else{
			tC = time;
		}
		

		bool animating = true;
		string aText = string.Empty;
		int cId = 0;

		float nTime = 0;

		while (animating && !coroutineHalt)
		{
			if (Time.realtimeSinceStartup > nTime)
			{
				if (cId >= txt.Length)
				{
					animating = false;
				}else{
					aText += txt[cId];
					nTime = Time.realtimeSinceStartup + tC;
					
					label.text = aText;

					cId++;
				}
			}
			yield return null;
		}

		if (onComplete != null)
		{
			onComplete();
		}
		
		yield break;
	}

	/// <summary>
	/// For example, start 0, end 25, step 10 and time 3 give 25 / 10 = 2 steps, so tC = 1.5 s, and
	/// the label shows 10, 20 and then 25.
	/// </summary>
	public IEnumerator AnimateScoreTextStep(int endValue, int step, Text label, float time, bool timeIsPerStep = false, int startValue = 0, System.Action onComplete = null)
	{ 
		float tC = 0;

		int toAnimateValue = endValue - startValue;


		if (!timeIsPerStep)
		{
			// The total time is split over the number of steps; a range smaller than step is one
			// step.
			tC = time / Mathf.Max(1, toAnimateValue / step);
		}else{
			tC = time;
		}
		
		
		bool animating 	= true;
		string aText 	= string.Empty;
		int stepId 		= 0;
		int rValue 		= startValue;
		
		float nTime = 0;
		
		while (animating && !coroutineHalt)
		{
			if (Time.realtimeSinceStartup > nTime)
			{
				if (rValue >= endValue)
				{
					animating = false;
				}else{
					// The last step is shortened so the count lands exactly on endValue.
					if (rValue + step > endValue)
					{
						step = endValue - rValue;
					}

					rValue += step;
					nTime = Time.realtimeSinceStartup + tC;
					
					label.text = "" + rValue;
				}
			}
			yield return null;
		}

		// The label snaps to endValue even after a halt, then onComplete runs.
		label.text = "" + endValue;
		
		if (onComplete != null)
		{
			onComplete();
		}
		
		yield break;
	}

	/// <summary>
	/// Linear count by elapsed real time. For example, 1000→1200 over 2 s shows 1050 after 0.5 s.
	/// onComplete receives the id passed in.
	/// </summary>
	public IEnumerator AnimateScoreText(int endValue, Text label, float time, int startValue = 0, System.Action<int> onComplete = null, int id = -1)
	{
		float tC = 0;
		
		int toAnimateValue = endValue - startValue;

		bool animating 	= true;
		string aText 	= string.Empty;
		int stepId 		= 0;
		float rValue 	= startValue;
		float nTime 	 = Time.realtimeSinceStartup + time;
		
		label.text 		= "" + startValue;

		float startTime = Time.realtimeSinceStartup;

		float rDelta = 0;
		
		// Reset to -1 so that the stop call below gets -1 if the loop never runs, which happens
		// when time is 0 or less or the panel was already halted.
		soundId = -1;

		// Interpolates linearly by elapsed real time and starts the counter sound once. After the
		// loop, or after a halt, the label snaps to endValue.
		while (Time.realtimeSinceStartup < nTime && !coroutineHalt)
		{
			rDelta = (Time.realtimeSinceStartup - startTime) / time;
			
			rValue = startValue + ( toAnimateValue * rDelta );
			
			label.text = "" + Mathf.RoundToInt( rValue );
			
			if (!sndStarted)
			{
				soundId = GuiSoundController.PlayClip("CounterFX");
				sndStarted = true;
			}
			
			yield return null;
		}
		
		// The sound is stopped and the flag cleared before the final value is written.
		GuiSoundController.StopClip("CounterFX", soundId);
		sndStarted = false;
		
		label.text = "" + endValue;
		
		if (onComplete != null)
		{
			onComplete(id);
		}
		
		yield break;
	}
	
	/// <summary>
	/// Shared with HidePanel so that hiding mid-count stops the counter sound.
	/// </summary>
	bool sndStarted = false;
	int soundId = 0;
}
