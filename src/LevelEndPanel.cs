/*
 * Fills the end-of-level results panel from a GameLevelScoreInfo. Time and launch counts are typed
 * out character by character, scores count up with a looping counter sound, and par results are
 * coloured green or red. When the current level has a scoreboard id, it asks Google Play for the
 * single top global score and shows it when the result arrives, keeping dash placeholders
 * otherwise. All animations are coroutines that poll coroutineHalt; HidePanel sets that flag,
 * stops the counter sound and drops the leaderboard subscription.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class LevelEndPanel : FUGUIBasePanel {
				
	public Text levelNameDisp;
	public Text levelIdDisp;
	public Text scoreDisp;
	public Text timeDisp;
	public Text launchesDisp;
	public Text finalScoreDisp;
	public Text totalFinalScoreDisp;
	public GameObject sessionScoreDisplayArea;
	
	public GameObject globalScoresArea;
	
	public Text localbestDisplay;
	public Text globalBestUsernameDisplay;
	public Text globalBestDisplay;
	public GameObject challengeButton;

	/// <summary>
	/// Set by HidePanel and cleared by ShowPanel; every animation loop checks it, so text
	/// animations stop when the panel closes.
	/// </summary>
	private bool coroutineHalt = false;
	/// <summary>
	/// Shared by all running score counters, so one CounterFX clip plays for all of them and
	/// HidePanel can stop it.
	/// </summary>
	private bool sndStarted = false;
	private int soundId;

	public void ShowPanel(GameLevelScoreInfo scInfo){
        challengeButton.SetActive(false);
		// close current gui first
		GameGUIController.instance.bubbleGUI.HidePanel();

		base.ShowPanel();
		coroutineHalt = false;
			levelNameDisp.text = scInfo.levelName;
			levelIdDisp.text = scInfo.levelId;
			// For example, time 12 and par 30 gives "12s/30s", typed over 1 s at about 0.14 s per
			// character.
			StartCoroutine(AnimateText(string.Empty+scInfo.time+"s/"+scInfo.timePar+"s", timeDisp, 1.0f));
			StartCoroutine(AnimateText(string.Empty+scInfo.launches+"/"+scInfo.launchesPar, launchesDisp, 1.0f));			
			
			StartCoroutine(AnimateScoreText((int)scInfo.score, scoreDisp, 2.0f));
			StartCoroutine(AnimateScoreText((int)scInfo.finalScore, finalScoreDisp, 2.0f));
        if (GameController.instance.inGolfSession) {
            sessionScoreDisplayArea.SetActive(true);
            // Starts at the session total before this level: sessionScore 1500 with finalScore 300
            // counts from 1200 up to 1500 over 2 s.
            StartCoroutine(AnimateScoreText((int)scInfo.sessionScore, totalFinalScoreDisp, 2.0f, (int)(scInfo.sessionScore - scInfo.finalScore)));
        } else {
            sessionScoreDisplayArea.SetActive(false);
        }
		
		// Meeting par exactly counts as green.
		if(scInfo.time <= scInfo.timePar){
			timeDisp.color = Color.green;
		} else {
			timeDisp.color = Color.red;
		}
		if(scInfo.launches <= scInfo.launchesPar){
			launchesDisp.color = Color.green;
		} else {
			launchesDisp.color = Color.red;
		}
				
		localbestDisplay.text = string.Empty+scInfo.localBestScore;
		// These placeholders stay unless a successful leaderboard result replaces them.
		globalBestUsernameDisplay.text = " ------- ";
		globalBestDisplay.text = "--------";

		if(!String.IsNullOrEmpty(GameController.instance.currentLevelInfo.scoreboardId)){
			globalScoresArea.SetActive(true);
			// Subscribed before the request is sent; the handler unsubscribes itself, and
			// HidePanel unsubscribes too in case no result arrives before the panel closes.
			GooglePlayManager.ActionScoresListLoaded += GPlayAndroid_HandleOnScoresListLoaded;
			SA_Singleton<GooglePlayManager>.Instance.LoadTopScores(GameController.instance.currentLevelInfo.scoreboardId, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL, 1);
        } else {
			globalScoresArea.SetActive(false);
        }
	}

	public override void HidePanel(){
		base.HidePanel();
		GooglePlayManager.ActionScoresListLoaded -= GPlayAndroid_HandleOnScoresListLoaded;

		if(sndStarted){
			GuiSoundController.StopClip("CounterFX", soundId);
			sndStarted = false;
		}

		// Running AnimateText loops stop where they are, while AnimateScoreText still writes its
		// end value after its loop.
		coroutineHalt = true;
	}
	
	/// <summary>
	/// Shows the top entry's player name and score; a null result, a failed request or no score at
	/// rank 1 all restore the placeholders.
	/// </summary>
	private void GPlayAndroid_HandleOnScoresListLoaded (GP_LeaderboardResult result)
	{
		GooglePlayManager.ActionScoresListLoaded -= GPlayAndroid_HandleOnScoresListLoaded;
		
		if(result != null){
			if(result.IsSucceeded){
				GPScore topScore = result.Leaderboard.GetScore(1, GPBoardTimeSpan.ALL_TIME , GPCollectionType.GLOBAL);
				if(topScore != null){
					globalBestUsernameDisplay.text = topScore.Player.name;
					globalBestDisplay.text = string.Empty+topScore.LongScore;
				} else {
					globalBestUsernameDisplay.text = " ------- ";
					globalBestDisplay.text = "--------";
				}
			} else {
				globalBestUsernameDisplay.text = " ------- ";
				globalBestDisplay.text = "--------";
			}
		} else {
			globalBestUsernameDisplay.text = " ------- ";
			globalBestDisplay.text = "--------";
		}
	}
	
	/// <summary>
	/// Same handling as the Google Play handler, but for a Game Center leaderboard result, using
	/// the player's alias.
	/// </summary>
	private void HandleOnScoresListLoaded (GK_LeaderboardResult result)
	{
		GameCenterManager.OnScoresListLoaded -= HandleOnScoresListLoaded;
		
		if(result != null){
			if(result.IsSucceeded){
				GK_Score topScore = result.Leaderboard.GetScore(1, GK_TimeSpan.ALL_TIME , GK_CollectionType.GLOBAL);
				if(topScore != null){
					globalBestUsernameDisplay.text = topScore.Player.Alias;
					globalBestDisplay.text = string.Empty+topScore.LongScore;
				} else {
					globalBestUsernameDisplay.text = " ------- ";
					globalBestDisplay.text = "--------";
				}
			} else {
				globalBestUsernameDisplay.text = " ------- ";
				globalBestDisplay.text = "--------";
			}
		} else {
			globalBestUsernameDisplay.text = " ------- ";
			globalBestDisplay.text = "--------";
		}
	}

	public void NextLevel(){
		GameController.instance.NextGolfLevel();
		HidePanel();
	}
	
	public void MainMenu(){
		HidePanel();
		GameController.instance.LoadMainMenu();
	}
	
	public void ScoreboardButton(){	
		SA_Singleton<GooglePlayManager>.Instance.ShowLeaderBoardById(GameController.instance.currentLevelInfo.scoreboardId);
	}

	public void ChallengeFriendButton(){
	}

	/// <summary>
	/// Reveals txt one character every tC seconds, where tC is time split over the characters
	/// unless timeIsPerCharacter is set; nTime starts at 0, so the first character appears on the
	/// first frame.
	/// </summary>
	public IEnumerator AnimateText(string txt, Text label, float time, bool timeIsPerCharacter = false, System.Action onComplete = null){
		float tC = 0;
		if(!timeIsPerCharacter){
			tC = time/txt.Length;
		} else {
			tC = time;
		}
		bool animating = true;
		string aText = string.Empty;
		int cId = 0;
		float nTime = 0;
		while(animating && !coroutineHalt){
			if(Time.realtimeSinceStartup > nTime){
				if(cId >= txt.Length){
					animating = false;
				} else {
					aText += txt[cId];
					nTime = Time.realtimeSinceStartup + tC;
					label.text = aText;
					cId ++;
				}
				
			}
			yield return 0;
		}
		if(onComplete != null){
			onComplete();
		}
	}
	
	/// <summary>
	/// Counts from startValue to endValue in steps, one step every tC seconds; for 0 to 100 in
	/// steps of 30 with time 3, tC = 3/(100/30) = 1 s by integer division, showing 30, 60, 90, then
	/// 100 from the clipped last step.
	/// </summary>
	public IEnumerator AnimateScoreTextStep(int endValue, int step, Text label, float time, bool timeIsPerStep = false, int startValue = 0, System.Action onComplete = null){
		float tC = 0;
		int toAnimateValue = endValue-startValue;
		if(!timeIsPerStep){
			tC = time/(toAnimateValue/step);
		} else {
			tC = time;
		}
		bool animating = true;
		string aText = string.Empty;
		int stepId = 0;
		int rValue= startValue;
		float nTime = 0;
		while(animating && !coroutineHalt){
			if(Time.realtimeSinceStartup > nTime){
				if(rValue >= endValue){
					animating = false;
				} else {
					// The last step is clipped so the count lands exactly on endValue.
					if((rValue+step) > endValue){
						step = endValue - rValue;
					}
					rValue += step;
					nTime = Time.realtimeSinceStartup + tC;
					label.text = string.Empty+rValue;
				}				
			}
			yield return 0;
		}
		label.text = string.Empty+endValue;
		if(onComplete != null){
			onComplete();
		}
	}
	
	/// <summary>
	/// Interpolates linearly by elapsed real time rather than in steps, rounding for display: 1200
	/// to 1500 over 2 s shows 1350 after 1 s.
	/// </summary>
	public IEnumerator AnimateScoreText(int endValue, Text label, float time, int startValue = 0, System.Action<int> onComplete = null, int id = -1){
		float tC = 0;
		int toAnimateValue = endValue-startValue;
		bool animating = true;
		string aText = string.Empty;
		int stepId = 0;
		float rValue= startValue;
		float nTime = Time.realtimeSinceStartup + time;
		label.text = string.Empty+startValue;

		float startTime = Time.realtimeSinceStartup;
		float rDelta = 0;
        // The first counter to run starts the CounterFX clip, and the first to finish stops it and
        // clears sndStarted.
        soundId = -1;
		while(Time.realtimeSinceStartup < nTime && !coroutineHalt){	
			rDelta = (Time.realtimeSinceStartup - startTime)/time;
			rValue = startValue + toAnimateValue * rDelta;
			label.text = string.Empty+Mathf.RoundToInt(rValue);
			if(!sndStarted){
				soundId = GuiSoundController.PlayClip("CounterFX");
				sndStarted = true;
			}
			yield return 0;
		}
		// stop the sound

			GuiSoundController.StopClip("CounterFX", soundId);
			sndStarted = false;

		// Written after the loop so the label ends exactly on endValue despite rounding or a halt.
		label.text = string.Empty+endValue;
		if(onComplete != null){
			onComplete(id);
		}
	}
}
