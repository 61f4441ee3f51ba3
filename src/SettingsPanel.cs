/*
 * Settings dialog that copies the current performance, trajectory, volume and accelerometer values
 * into its controls when shown. It only then subscribes listeners that forward later changes to
 * GameController and AccellerometerController. Mouse input on the shared humanEngine is blocked
 * while the panel is open, and the earlier value is restored on hide. ShowPanel and HidePanel must
 * alternate: two shows in a row would add listeners twice and save the blocked value.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class SettingsPanel : FUGUIBasePanel
{
	public Toggle performanceModeToggle;
	public Toggle trajectoryDrawToggle;
	public GameObject performanceModeArea;
	public GameObject restoreButton;
	public Slider volumeSlider;
	public Slider musicVolumeSlider;
	public Slider accelSensSlider;
	
	/// <summary>
	/// Holds the humanEngine blockMouseInput value from before the panel opened, so HidePanel can
	/// restore it.
	/// </summary>
	bool savedBlockMouseInput;
	
	public override void ShowPanel()
	{
		base.ShowPanel();
		
		if( restoreButton )
		{
			restoreButton.SetActive(false);
		}
		
		if( FDeviceSetup.instance != null && FDeviceSetup.instance.actualDevice.allowsPerformanceMode )
		{
			performanceModeArea.SetActive(true);
			
			// The value is set before the listener is added, so this initial sync does not call
			// TogglePerformanceMode.
			performanceModeToggle.isOn = GameController.instance.performanceMode;
			performanceModeToggle.onValueChanged.AddListener(PerformanceModeListener);
		}
		else
		{
			performanceModeArea.SetActive(false);
		}
		
		trajectoryDrawToggle.isOn = GameController.instance.drawTrajectory;
		trajectoryDrawToggle.onValueChanged.AddListener(TrajectoryDrawListener);
		
		volumeSlider.value = GameController.instance.wantedMainVolume;
		musicVolumeSlider.value = GameController.instance.wantedMusicVolume;
		accelSensSlider.value = AccellerometerController.instance.sensitivity;
		
		volumeSlider.onValueChanged.AddListener(VolumeSliderUpdate);
		musicVolumeSlider.onValueChanged.AddListener(MusicVolumeSliderUpdate);
		accelSensSlider.onValueChanged.AddListener(AccelSliderUpdate);
		
		// The previous value is saved before forcing the block on, so HidePanel can restore it.
		savedBlockMouseInput = MenuGUIController.instance.humanEngine.blockMouseInput;
		
		MenuGUIController.instance.humanEngine.blockMouseInput = true;
	}
	
	public override void HidePanel()
	{
		// Removing a listener that was never added, on devices without performance mode, has no
		// effect.
		performanceModeToggle.onValueChanged.RemoveListener(PerformanceModeListener);
		trajectoryDrawToggle.onValueChanged.RemoveListener(TrajectoryDrawListener);
		volumeSlider.onValueChanged.RemoveListener(VolumeSliderUpdate);
		musicVolumeSlider.onValueChanged.RemoveListener(MusicVolumeSliderUpdate);
		accelSensSlider.onValueChanged.RemoveListener(AccelSliderUpdate);
		
		MenuGUIController.instance.humanEngine.blockMouseInput = savedBlockMouseInput;
			
		base.HidePanel();
	}
	
	void PerformanceModeListener( bool on )
	{
		GameController.instance.TogglePerformanceMode(on);
	}
	
	void TrajectoryDrawListener( bool on )
	{
		GameController.instance.ToggleMainTrajectoryDraw(on);
	}	
	
	public void SetQualityLevel( int level )
	{
		// The level is an index into the project's quality levels list.
		QualitySettings.SetQualityLevel(level);
	}
	
	public void VolumeSliderUpdate( float volume )
	{
		GameController.instance.SetMainVolume(volume);
	}
	
	public void AccelSliderUpdate( float sensitivity )
	{
		AccellerometerController.instance.SetAccelSens(sensitivity);
	}
	
	public void MusicVolumeSliderUpdate( float volume )
	{
		GameController.instance.SetMusicVolume(volume);
	}
	
	public void CloseButton()
	{
		HidePanel();
	}
	
	public void RestoreInAppPurchases()
	{
		
	}	
}
