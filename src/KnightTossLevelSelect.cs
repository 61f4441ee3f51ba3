/*
 * Level select for the knight toss mode: loading loads the chosen level and opens player select,
 * and Back returns to the first menu panel.
 */
using UnityEngine;

public class KnightTossLevelSelect : FGUIMenuLevelSelectPanel {
	public DartsPlayerSelectPanel playerSelectPanel;

    public override void ButtonLoadGame(){
        base.ButtonLoadGame();
        GameController.instance.LoadKnightTossLevel(selectedLevelId);
        playerSelectPanel.ShowPanel();
    }

	public void ButtonBack(){
		HidePanel();
		MenuGUIController.instance.ShowFirstPanel();
	}
}
