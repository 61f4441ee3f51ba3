/*
 * Debug panel. It switches FxPro effects and depth of field, adjusts the two depth-of-field
 * multipliers, and shows or hides the touch overlay. It also sets the quality level, removes ads,
 * resets interstitial timing, flips the camera render path and toggles god mode. ShowPanel copies
 * the current state into each control and only then adds its listener, so this initial sync does
 * not call back into the effects. HidePanel removes the same five listeners, so each show and hide
 * pair adds and removes one of each.
 */
using UnityEngine;
using UnityEngine.UI;

public class FGUIDebugPanel : FUGUIBasePanel {


	public Toggle fxProToggle;
	public FxPro fxProController;

	public Toggle dof_toggle;

	public Text dof_focalLengthM_disp;
	public Slider dof_focalLengthM_slider;

	public Text dof_strength_disp;
	public Slider dof_strength_slider;

	public Toggle touchDisplayToggle;
	public GameObject touchDisplayPanel;

	public Text adsStatusDisplay;

	public Text godModeButton_disp;

	public Camera mainCamera;

	public Text renderPathDisplay;

	public override void ShowPanel ()
	{
		base.ShowPanel ();

		// Assigned before AddListener, so setting isOn here changes nothing in fxProController.
		fxProToggle.isOn =
			fxProController.enabled;
		fxProToggle.onValueChanged.AddListener (FxProToggleListener);

		dof_toggle.isOn = 
			fxProController.DOFEnabled;
		dof_toggle.onValueChanged.AddListener (FXPro_DOFToggle);

		dof_focalLengthM_slider.value = 
			fxProController.DOFParams.FocalLengthMultiplier;

		dof_focalLengthM_disp.text = string.Empty +
			fxProController.DOFParams.FocalLengthMultiplier;
		dof_focalLengthM_slider.onValueChanged.AddListener (FXPro_FocalLengthSlider);

		dof_strength_slider.value =
			fxProController.DOFParams.FocalDistMultiplier;

		dof_strength_disp.text = string.Empty + dof_strength_slider.value;
		dof_strength_slider.onValueChanged.AddListener (FXPro_FocalDistSlider);

		touchDisplayToggle.isOn =
			touchDisplayPanel.gameObject.activeSelf;
		touchDisplayToggle.onValueChanged.AddListener (TouchDisplayToggle);

		// Both objects are optional for this label; Unity objects convert to false when missing or
		// destroyed.
		if(renderPathDisplay && mainCamera)
			renderPathDisplay.text = "RenderPath:" + mainCamera.renderingPath;
	}

	public override void HidePanel ()
	{
		// Must mirror the AddListener calls in ShowPanel, or listeners accumulate across shows.
		fxProToggle.onValueChanged.RemoveListener (FxProToggleListener);
		dof_toggle.onValueChanged.RemoveListener (FXPro_DOFToggle);
		
		dof_focalLengthM_slider.onValueChanged.RemoveListener (FXPro_FocalLengthSlider);
		
		dof_strength_slider.onValueChanged.RemoveListener (FXPro_FocalDistSlider);
		
		touchDisplayToggle.onValueChanged.RemoveListener (TouchDisplayToggle);

		base.HidePanel ();
	}


	/// <summary>
	/// Reads the slider rather than the argument for the label; both hold the same value when the
	/// slider raises the event.
	/// </summary>
	void FXPro_FocalDistSlider(float multiplier)
	{
		fxProController.DOFParams.FocalDistMultiplier = multiplier;
		dof_strength_disp.text = string.Empty + dof_strength_slider.value;
	}

	void FXPro_FocalLengthSlider(float multiplier)
	{
		fxProController.DOFParams.FocalLengthMultiplier = multiplier;
		dof_focalLengthM_disp.text = string.Empty + multiplier;
	}

	void FxProToggleListener(bool on)
	{
		fxProController.enabled = on;
	}

	void FXPro_DOFToggle(bool on)
	{
		fxProController.DOFEnabled = on;
	}

	void TouchDisplayToggle(bool on)
	{
		touchDisplayPanel.SetActive (on);
	}

	/// <summary>
	/// The level is an index into the project's quality settings list.
	/// </summary>
	public void SetQualityLevel(int level)
	{
		QualitySettings.SetQualityLevel (level);
	}

	public void UpdateAdsStatus()
	{
		// Shows the negation of noAds, so "True" means ads are still on.
		adsStatusDisplay.text = "Ads status = " + !GameController.instance.noAds;
	}

	public void ResetInterstitialTime()
	{
		GameController.instance.ResetInterstitialTime ();

	}

	public void RemoveAds()
	{
		GameController.instance.AdsRemoved ();
		UpdateAdsStatus ();
	}

	public void SwitchRenderPath()
	{
		// Switches only between Forward and VertexLit. Any other path is left as it is, and only
		// the label is refreshed.
		if(mainCamera.renderingPath == RenderingPath.Forward)
		{
			mainCamera.renderingPath = RenderingPath.VertexLit;
		}
		else if(mainCamera.renderingPath == RenderingPath.VertexLit)
		{
			mainCamera.renderingPath = RenderingPath.Forward;
		}

		renderPathDisplay.text = "RenderPath:" + mainCamera.renderingPath;
	}

	public void GodModeButtonToggle()
	{
		// A static flag, so the toggle applies to the whole game, not just this panel.
		GameController.godMode = !GameController.godMode;
		godModeButton_disp.text = "GOD MODE = " + GameController.godMode;
	}
}
