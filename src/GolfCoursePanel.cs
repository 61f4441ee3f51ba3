/*
 * Shows the menu panel for the current golf course. It offers resume or new-session buttons based
 * on the session status, the local best score, and a top global score requested the same way as on
 * the end panel. Each navigation button hides this panel first, then asks GameController or
 * another menu panel to take over.
 */
using UnityEngine;
using UnityEngine.UI;

public class GolfCoursePanel : FUGUIBasePanel
{
	public GameObject resumeButtons;
	public GameObject newSessionsButtons;

	public Text localBestDisplay;

	public Text	globalBest_username;
	public Text	globalBest_score;

	public GolfLevelSelectPanel levelSelectPanel;

	public GameObject globalScoresArea;


	public override void ShowPanel ()
	{
		base.ShowPanel ();
		
		// Both button groups are hidden first so exactly one ends up visible.
		resumeButtons.SetActive(false);
		newSessionsButtons.SetActive(false);
		
		// A session status of 1 offers resume; any other value offers a new session.
		if (GameController.instance.currentGolfCourse.sessionStatus == 1)
		{
			resumeButtons.SetActive(true);
		}else{
			newSessionsButtons.SetActive(true);
		}


		// With no scoreboard id, the global-score area is hidden and no request is sent.
		if (!string.IsNullOrEmpty(GameController.instance.currentGolfCourse.scoreboardId))
		{
			// Get User scores
			// Show Panel
			globalScoresArea.SetActive(true);
			
			globalBest_username.text = " ------- ";
			globalBest_score.text 	 = "--------";
			
			// Attached just before the request; both the handler and HidePanel detach it.
			GooglePlayManager.ActionScoresListLoaded += GPlayAndroid_HandleOnScoresListLoaded;
			
			GooglePlayManager.Instance.LoadTopScores(GameController.instance.currentGolfCourse.scoreboardId, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL, 1);
			
		}else{
			// Hide Panel
			globalScoresArea.SetActive(false);
		}


		localBestDisplay.text 	=  "" + GameController.instance.currentGolfCourse.localBestScore;

	}

	public override void HidePanel ()
	{
		base.HidePanel ();
		
		GooglePlayManager.ActionScoresListLoaded -= GPlayAndroid_HandleOnScoresListLoaded;
	}
	

	/// <summary>
	/// Shows the top all-time global entry, or dash placeholders when the request fails or returns
	/// no entry.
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

	/// <summary>
	/// Returns to the course list kept by MenuGUIController.
	/// </summary>
	public void ButtonBack()
	{
		HidePanel();
		
		MenuGUIController.instance.golfCourseSelectPanel.ShowPanel();
	}

	public void LevelSelectButton()
	{
		HidePanel();
		
		// Passes the current course's levels to the level picker.
		levelSelectPanel.ShowPanel(GameController.instance.currentGolfCourse.levels);
	}

	public void OnlineScoreboardButton()
	{
		HidePanel();
		
		// The panel hides before the leaderboard opens.
		GooglePlayManager.Instance.ShowLeaderBoardById(GameController.instance.currentGolfCourse.scoreboardId);
	}

	public void ResumeButton()
	{
		HidePanel();
		
		// Continues the saved session of the current course.
		GameController.instance.ResumeGolfCourse(GameController.instance.currentGofCourseId);
	}

	public void StartCourseButton()
	{
		HidePanel();
		
		GameController.instance.NewGolfSession(GameController.instance.currentGofCourseId);
	}

	public void NewCourseButton()
	{
		HidePanel();
		
		// Does the same as StartCourseButton: both start a new session for the current course.
		GameController.instance.NewGolfSession(GameController.instance.currentGofCourseId);
	}




}
