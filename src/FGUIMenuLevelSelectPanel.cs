/*
 * Paged level picker. levelButtons form one page, and startDisplayedLevelId is the index of the
 * first level on it. Paging wraps in both directions. The chosen id is saved to PlayerPrefs under
 * "LastLevel" on hide and restored on the next ShowPanel(levelInfos). The load button appears only
 * once an unlocked level has been selected.
 */
using UnityEngine;
using UnityEngine.UI;

public class FGUIMenuLevelSelectPanel : FGUIBasePanel {

	public GameController.LevelInfo[] levels;

	public FGUILevelSelectButton[] levelButtons;


	public int startDisplayedLevelId = 0;

	public GameController.LevelInfo aLevelSelected;

	public GameObject loadButton;

	protected int selectedLevelId;

	public GameObject nextLevelPageArrow;
	public GameObject prevLevelPageArrow;


	public void NextPage()
	{
		startDisplayedLevelId += levelButtons.Length;
		UpdatePage ();
	}

	public void PrevPage()
	{
		startDisplayedLevelId -= levelButtons.Length;
		UpdatePage ();
	}

	public void ShowPanel(GameController.LevelInfo[] levelInfos)
	{
		levels = levelInfos;
		ShowPanel ();
		startDisplayedLevelId = 0;
		UpdatePage ();
		// Without a saved value, level id 0 counts as selected.
		if (PlayerPrefs.HasKey ("LastLevel")) {
			selectedLevelId = PlayerPrefs.GetInt ("LastLevel");
		}
		else{
			selectedLevelId = 0;
		}

		// Hidden first; a restored selection that is visible on the first page and reported back
		// through LevelSelected shows it again.
		loadButton.SetActive (false);
		for(int i=0;i<levelButtons.Length;i++)
		{
			if(levelButtons[i].aLevel!=null && levelButtons[i].aLevel.id == selectedLevelId)
			{
				levelButtons[i].Selected();
			}
		}
		RefreshLevelButtons ();
	}

	public override void HidePanel ()
	{
		base.HidePanel ();
		PlayerPrefs.SetInt ("LastLevel", selectedLevelId);
	}

	public void UpdatePage()
	{
		if (startDisplayedLevelId < 0) {
			// Wraps backwards to the start of the last page. With 10 levels and 4 buttons,
			// PrevPage from 0 gives -4, then 9 / 4 * 4 = 8.
			startDisplayedLevelId = (levels.Length - 1) / levelButtons.Length * levelButtons.Length;
		}

		if (levels.Length <= levelButtons.Length) {
			nextLevelPageArrow.SetActive(false);
			prevLevelPageArrow.SetActive(false);
		}
		else{
			nextLevelPageArrow.SetActive(true);
			prevLevelPageArrow.SetActive(true);
		}

		// Wraps forwards: with 10 levels, NextPage from 8 gives 12, which resets to 0.
		if (startDisplayedLevelId >= levels.Length) {
			startDisplayedLevelId = 0;
		}

		for(int i=0;i<levelButtons.Length;i++)
		{
			int levelIndex = startDisplayedLevelId + i;
			if(levelIndex<levels.Length)
			{
				levelButtons[i].UpdateLevel(levels[levelIndex]);
			}
			else{
				levelButtons[i].UpdateLevel(null);
			}
		}
	}

	void RefreshLevelButtons()
	{
		for(int i=0;i<levelButtons.Length;i++)
		{
			// Every tile except the selected one returns to the available color; locked tiles are
			// ignored inside Unselected.
			if(levelButtons[i].aLevel!=null && levelButtons[i].aLevel.id != selectedLevelId)
			{
				levelButtons[i].Unselected();
			}
		}
	}

	public void LevelSelected(GameController.LevelInfo level)
	{
		if(level==null)return;
		if(!level.isLocked)
		{
			aLevelSelected = level;
			selectedLevelId = level.id;
			loadButton.SetActive (true);
			RefreshLevelButtons();
		}
	}

	public virtual void ButtonLoadGame()
	{
		HidePanel ();
	}

}
