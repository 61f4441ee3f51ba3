/*
 * Holds references to the in-game HUD roots and panels. ShowPanel only defers to the base, and
 * TrackBirdEyeView starts the current level's bird's-eye camera animation when a level is loaded.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainGameGUIPanel : FUGUIBasePanel {
	public GameObject scoreDisplayRoot;
	public GameObject knightLifesRoot;
	public GameObject launchGUIRoot;
	public GameObject dartLaunchGUI;
	public InFlightGolfPanel inFlightGUI;
    public Image img;
	public Slider inFlightTimeScale_Slider;

	public GameObject dartsDisplayRoot;

    public override void ShowPanel(){
        base.ShowPanel();
    }

    public void TrackBirdEyeView(){
        if (MainController.actualGolfLevel != null) {
            MainController.actualGolfLevel.PlayerBirdEyeViewCameraAnimation();
        }
    }
}
