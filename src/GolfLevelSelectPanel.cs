/*
 * Golf level picker: after the base load handling, the selected level id goes to GameController,
 * and Back returns to the golf course panel.
 */
using UnityEngine;

public class GolfLevelSelectPanel : FGUIMenuLevelSelectPanel
{
	
	public override void ButtonLoadGame ()
	{
		base.ButtonLoadGame();

		GameController.instance.LoadGolfLevel(selectedLevelId);
	}

	public void ButtonBack()
	{
		HidePanel();

		MenuGUIController.instance.ShowGolfCoursePanel();
	}

}
