/*
 * Failure panel that shows the level's local best score and, when the level has a scoreboard id,
 * the top global Google Play score once it loads. It also offers retry, main menu and leaderboard
 * buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelFailPanel : FUGUIBasePanel {
	public GameObject globalScoresArea;
	
	public Text localbestDisplay;
	public Text globalBestUsernameDisplay;
	public Text globalBestDisplay;

	public override void ShowPanel(){
		base.ShowPanel();
        // The local best comes from the currently loaded golf level, not from a score info object.
        localbestDisplay.text = string.Empty + MainController.actualGolfLevel.GetLocalBestScore();
        globalBestUsernameDisplay.text = " ------- ";
		globalBestDisplay.text = "--------";

		if (!string.IsNullOrEmpty(GameController.instance.currentLevelInfo.scoreboardId)){
            globalScoresArea.SetActive(true);
            // The handler removes itself after one result; HidePanel removes it as well in case
            // the panel closes first.
            GooglePlayManager.ActionScoresListLoaded += GPlayAndroid_HandleOnScoresListLoaded;
            SA_Singleton<GooglePlayManager>.Instance.LoadTopScores(GameController.instance.currentLevelInfo.scoreboardId, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL, 1);
        }else {
			globalScoresArea.SetActive(false);
        }
	}
	
	public override void HidePanel(){
        base.HidePanel();
        GooglePlayManager.ActionScoresListLoaded -= GPlayAndroid_HandleOnScoresListLoaded;
	}

	public void MainMenu(){
		HidePanel();
		GameController.instance.LoadMainMenu();
	}

	/// <summary>
	/// The play session is reset before the same level is reloaded.
	/// </summary>
	public void RetryLevel(){
		HidePanel();
		GameController.instance.ResetPlaySession();
		GameController.instance.LoadGolfLevel(GameController.instance.currentLevel);
	}
	
	public void ScoreboardButton(){
        SA_Singleton<GooglePlayManager>.Instance.ShowLeaderBoardById(GameController.instance.currentLevelInfo.scoreboardId);
	}
	
	/// <summary>
	/// A missing, failed or empty result falls back to the dash placeholders.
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
    /// Game Center version of the same handling, showing the player's alias.
    /// </summary>
    private void HandleOnScoresListLoaded(GK_LeaderboardResult result) {
        GameCenterManager.OnScoresListLoaded -= HandleOnScoresListLoaded;

        if (result != null) {
            if (result.IsSucceeded) {
                GK_Score topScore = result.Leaderboard.GetScore(1, GK_TimeSpan.ALL_TIME, GK_CollectionType.GLOBAL);
                if (topScore != null) {
                    globalBestUsernameDisplay.text = topScore.Player.Alias;
                    globalBestDisplay.text = string.Empty + topScore.LongScore;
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

}
