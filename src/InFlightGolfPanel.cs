/*
 * Panel shown while a shot is in flight. On show it sets the slider to GameController's in-flight
 * time scale, and slider changes are sent back. Hiding asks GameController to lerp the time scale
 * back to 1, and hovering locks camera orbit input.
 */
using UnityEngine;
using UnityEngine.UI;

public class InFlightGolfPanel : FUGUIBasePanel {
	public Slider timeScaleSlider;

    public override void ShowPanel(){
		if(Debug.isDebugBuild) Debug.Log("InFlightGolfPanel  ShowPanel");
		base.ShowPanel();
		timeScaleSlider.value = GameController.instance.inFlightTimeScale;
	}

	public override void HidePanel(){
		if(Debug.isDebugBuild) Debug.Log("InFlightGolfPanel  HidePanel");
		base.HidePanel();
		GameController.instance.LerpTimeScale(1f, false, 1f);
	}

	// invoked by the time scale slider
	public void UpdateTimeScale(float timeScale){
		GameController.instance.SetInFlightTimeScale(timeScale);
	}

	public void CMouseOver(){
		MainController.gameCamera.lockOrbitInput = true;
	}

	public void CMouseExit(){
		MainController.gameCamera.lockOrbitInput = false;
	}
}
