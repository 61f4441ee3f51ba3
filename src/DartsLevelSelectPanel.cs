/*
 * Darts level list: loading hides it through the base class, loads the chosen level by id, then
 * opens the player-count panel.
 */
using UnityEngine;

public class DartsLevelSelectPanel : FGUIMenuLevelSelectPanel{

	public DartsPlayerSelectPanel playerSelectPanel;

	public override void ButtonLoadGame ()
	{
		base.ButtonLoadGame ();
		GameController.instance.LoadDartsLevel (selectedLevelId);
		playerSelectPanel.ShowPanel ();
	}

	public void ButtonBack()
	{
		HidePanel ();
		MenuGUIController.instance.ShowFirstPanel ();
	}
}
