/*
 * Picks how many players a darts game has. The count starts the game only after the panel has
 * finished hiding, in FinalHide.
 */
using UnityEngine;

public class DartsPlayerSelectPanel : FUGUIBasePanel {

	private int nPlayer = -1;

	public override void ShowPanel ()
	{
		base.ShowPanel ();
		// -1 means nothing has been chosen. The back button keeps it, so closing that way starts
		// no game.
		nPlayer = -1;
	}

	public void StartSolo()
	{
		nPlayer = 1;
		HidePanel ();
	}
	public void Start2P()
	{
		nPlayer = 2;
		HidePanel ();
	}
	public void Start3P()
	{
		nPlayer = 3;
		HidePanel ();
	}
	public void Start4P()
	{
		nPlayer = 4;
		HidePanel ();
	}

	public void BackButton()
	{
		HidePanel ();
		MenuGUIController.instance.ShowFirstPanel ();
	}

	public override void FinalHide ()
	{
		base.FinalHide ();
		// Only a start button leaves a positive count here, from 1 to 4.
		if(nPlayer>0)
			MainController.actualDartsLevel.StartGameMode (nPlayer);
	}

}
