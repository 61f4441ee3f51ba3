/*
 * One level tile in the paged level picker. UpdateLevel re-checks the level's lock state and loads
 * its texture from Resources under Images/. It tints the image and frame by lock state and shows a
 * 1-based number; a null level hides the tile. Selecting an unlocked tile highlights its frame and
 * reports the level to levelSelectPanel.
 */
using UnityEngine;
using UnityEngine.UI;

public class FGUILevelSelectButton : MonoBehaviour {

	public FGUIMenuLevelSelectPanel levelSelectPanel;
	public RawImage levelImage;
	public Text numberDisplay;
	public bool isLocked;
	public Color imageLockedColor;
	public Color imageAvailableColor;
	public Color frameLockedColor;
	public Color frameAvailableColor;
	public Color frameSelectedColor;
	public Image frame;
	public GameController.LevelInfo aLevel;

	public void UpdateLevel(GameController.LevelInfo level)
	{
		if(level==null)
		{
			SetEmpty();
			return;
		}
		aLevel = level;
		// CheckLevel runs before isLocked is read, so the tile reflects the current lock state.
		level.CheckLevel ();
		isLocked = level.isLocked;
		levelImage.texture = (Texture2D)Resources.Load("Images/" + level.imageRes);
		if(isLocked)
		{
			levelImage.color = imageLockedColor;
			frame.color = frameLockedColor;
		}
		else{
			levelImage.color = imageAvailableColor;
			frame.color = frameAvailableColor;
		}
		if (numberDisplay!=null) {
			// Ids are 0-based, so id 0 displays "1".
			numberDisplay.text = string.Empty + (level.id + 1);
		}
		gameObject.SetActive (true);
	}

	public void SetEmpty()
	{
		gameObject.SetActive (false);
	}

	public void ButtonSelected()
	{
		// Locked tiles ignore clicks. Selected checks the lock again, since the panel also calls
		// it directly.
		if (isLocked)
			return;
		Selected ();
	}

	public void Selected()
	{
		if (!isLocked) 
		{
			frame.color = frameSelectedColor;
			levelSelectPanel.LevelSelected (aLevel);
		}
	}
	public void Unselected()
	{
		if (!isLocked) 
		{
			frame.color = frameAvailableColor;
		}
	}


}
