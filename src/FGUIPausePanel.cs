/*
 * Pause menu. Retry appears only while a golf level exists. It asks for confirmation with wording
 * that depends on whether a golf session is running; a result of 1 restarts, and 0 or any other
 * value does nothing.
 */
using UnityEngine;

public class FGUIPausePanel : FUGUIBasePanel {

	public GameObject retryButton;

	public override void ShowPanel ()
	{
		base.ShowPanel ();
		if (MainController.actualGolfLevel != null) {
			retryButton.SetActive(true);
		}
		else{
			retryButton.SetActive(false);
		}
	}

	public void RetryButton()
	{
		if (GameController.instance.inGolfSession) {
			MenuGUIController.instance.acceptWindow.Show ("Restart Golf Course ?",null,GolfSessionRetryResult);
		}
		else{
			MenuGUIController.instance.acceptWindow.Show ("Restart Level ?",null,GolfLevelRetryResult);
		}
	}

	void GolfSessionRetryResult(int choice)
	{
		switch(choice)
		{
		default:break;
		case 0:break;//Cancel
		case 1:
			HidePanel();
			GameController.TogglePause(false);
			// Starts a new session on the same course after unpausing.
			GameController.instance.NewGolfSession(GameController.instance.currentGofCourseId);
			break;
		}
	}

	void GolfLevelRetryResult(int choice)
	{
		switch(choice)
		{
		default:break;
		case 0:break;//Cancel
		case 1:
			HidePanel();
			// Session data is reset before unpausing and reloading the current level.
			GameController.instance.ResetPlaySession();
			GameController.TogglePause(false);
			GameController.instance.LoadGolfLevel(GameController.instance.currentLevel);
			break;
		}
	}
}
