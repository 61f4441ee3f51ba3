/*
 * Shows the darts results at the end of a turn or a game. ShowPanel stores the game mode and
 * rebuilds one row per player from a cloned prototype. It fills in the local best and, when the
 * level has a scoreboard id, asks Google Play for the single top global score. That score's
 * callback removes itself, then fills or resets the global fields. ShowPanel then picks whether to
 * offer next-player or retry. The button handlers hide the panel and pass control back to the
 * stored game mode or the game controller.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class DartsEndPanel : FUGUIBasePanel{

	public DartsPlayerLIne playerLinePrototype;
	public RectTransform playerLinesRoot;

	private DartsPlayerLIne[] currentLines;

	private DartsGameMode currentGameMode;

	public Text localBestDisplay;

	public GameObject globalScoresArea;
	public Text globalBestUsernameDisplay;
	public Text globalBestDisplay;

	public GameObject nextPlayerButton;
	public GameObject retryButton;
	public Color winningPlayerColor;
	public Color basePlayerColor;
	public GameObject challengeButton;

	/// <summary>
	/// Destroys the rows of the previous display; DisplayPlayerLines replaces the array itself
	/// right after this call.
	/// </summary>
	void ClearLines()
	{
		if(currentLines!=null)
		{
			for(int i=0;i<currentLines.Length;i++)
			{
				Destroy(currentLines[i].gameObject);		
			}
		}
	}

	public void DisplayPlayerLines(DartsGameMode.DartPlayer[] players)
	{
		ClearLines ();

		currentLines = new DartsPlayerLIne[players.Length];

		List<DartsGameMode.DartPlayer> sortedPlayers = new List<DartsGameMode.DartPlayer>(players);
		// Highest first. The comparer never returns 0, so players with equal scores come out in
		// no fixed order.
		sortedPlayers.Sort( delegate(DartsGameMode.DartPlayer a, DartsGameMode.DartPlayer b) {
			if(a.score<b.score)
			{
				return 1;
			}
			return -1;
		});

		for(int i=0;i<currentLines.Length;i++)
		{
			// Each row is a clone of the prototype. Scale and local position are reset after
			// reparenting, so every clone starts from the same transform under playerLinesRoot.
			currentLines[i] = ((GameObject)GameObject.Instantiate(playerLinePrototype.gameObject)).GetComponent<DartsPlayerLIne>();
			currentLines[i].transform.SetParent(playerLinesRoot);
			currentLines[i].transform.localScale = Vector3.one;
			currentLines[i].transform.localPosition = Vector3.zero;
			currentLines[i].gameObject.SetActive(true);
			// Only the first sorted row gets winningPlayerColor. For scores 40, 120, 75 the rows
			// read 120, 75, 40 and the 120 row is colored; when the top score is tied, either tied
			// player may get it.
			if(i==0)
			{
				currentLines[i].DisplayPlayer(sortedPlayers[i].name, string.Empty + sortedPlayers[i].score, winningPlayerColor);
			}
			else{
				currentLines[i].DisplayPlayer(sortedPlayers[i].name, string.Empty + sortedPlayers[i].score, basePlayerColor);
			}
		}
		// The prototype is hidden after cloning, which is why each clone is activated explicitly
		// above.
		playerLinePrototype.gameObject.SetActive (false);
	}

	public void ShowPanel(DartsGameMode gameMode, bool isGameEnd = false)
	{
		challengeButton.SetActive (false);
		currentGameMode = gameMode;

		nextPlayerButton.gameObject.SetActive (false);
		retryButton.gameObject.SetActive (false);
		DisplayPlayerLines(gameMode.currentPlayers);

		localBestDisplay.text = string.Empty + gameMode.bestScore;
		// Placeholders are set first, so they stay visible while the request runs or when the
		// level has no scoreboard.
		globalBestUsernameDisplay.text = " ------- ";
		globalBestDisplay.text = "--------";

		if(!string.IsNullOrEmpty(GameController.instance.currentLevelInfo.scoreboardId))
		{
			globalScoresArea.SetActive(true);
			// The handler is attached before LoadTopScores so an early answer is not missed; only
			// one entry is requested.
			GooglePlayManager.ActionScoresListLoaded +=GPlayAndroid_HandleOnScoresListLoaded;
			SA_Singleton<GooglePlayManager>.Instance.LoadTopScores(GameController.instance.currentLevelInfo.scoreboardId, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL, 1);
		}
		else{
			globalScoresArea.SetActive(false);
		}

		// A solo game always offers retry. With several players, next-player is offered mid-game
		// and retry only once isGameEnd is true.
		if(gameMode.currentPlayers.Length==1)
		{
			retryButton.gameObject.SetActive(true);
		}
		else{
			if(!isGameEnd)
			{
				nextPlayerButton.gameObject.SetActive(true);
			}
			else{
				retryButton.gameObject.SetActive(true);
			}
		}
		ShowPanel ();
	}

	void GPlayAndroid_HandleOnScoresListLoaded (GP_LeaderboardResult result)
	{
		// Detaches itself first, so each request is handled once. Only rank 1 is read, and any
		// failure or missing entry restores the placeholders.
		GooglePlayManager.ActionScoresListLoaded -= GPlayAndroid_HandleOnScoresListLoaded;
		if(result!=null && result.IsSucceeded)
		{
			GPScore score = result.Leaderboard.GetScore(1, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL);
			if(score!=null)
			{
				globalBestUsernameDisplay.text = score.Player.name;
				globalBestDisplay.text = string.Empty + score.LongScore;
				return;
			}
		}
		globalBestUsernameDisplay.text = " ------- ";
		globalBestDisplay.text = "--------";
	}



	public void ScoreboardButton()
	{
		SA_Singleton<GooglePlayManager>.Instance.ShowLeaderBoardById(GameController.instance.currentLevelInfo.scoreboardId);
	}

	public void ChallengeFriendButton()
	{
	}

	void HandleOnScoresListLoaded (GK_LeaderboardResult result)
	{
		GameCenterManager.OnScoresListLoaded -= HandleOnScoresListLoaded;

		if(result!=null && result.IsSucceeded)
		{
			GK_Score score = result.Leaderboard.GetScore(1, GK_TimeSpan.ALL_TIME, GK_CollectionType.GLOBAL);
			if(score!=null)
			{
				globalBestUsernameDisplay.text = score.Player.Alias;
				globalBestDisplay.text = string.Empty + score.LongScore;
				return;
			}
		}
		globalBestUsernameDisplay.text = " ------- ";
		globalBestDisplay.text = "--------";
	}

	public void NextPlayer()
	{
		HidePanel ();
		currentGameMode.NextPlayer ();
	}

	public void RetryGameMode()
	{
		HidePanel ();
		currentGameMode.RetryGameMode ();
	}

	public void MainMenu()
	{
		HidePanel ();
		GameController.instance.LoadMainMenu ();
	}
}
