/*
 * Watches frame times and, after a sustained stretch of slow frames, offers the player performance
 * mode once. Start disables the component if performance mode is already on, if the device
 * disallows it, or if the prompt was shown before. Update adds each slow frame's time to a timer
 * and clears it on any fast frame. Past badPerformanceWindow it saves the shown flag, opens the
 * accept dialog and stops itself.
 */
using UnityEngine;

public class FPerfWatchDog : MonoBehaviour 
{
	public string userInformedSaveKey = "pwd.informed";
	public float badPerformanceWindow = 10f;
	public float fpsThreshold = 15;

	private float badPerformanceTimer = 0;

	void Start ()
	{
		if(GameController.instance.performanceMode)
		{
			enabled = false;
			return;
		}
		
		//device check
		if(!FDeviceSetup.instance.actualDevice.allowsPerformanceMode)
		{
			enabled = false;
			return;
		}
		
		if(PlayerPrefs.GetInt(userInformedSaveKey,0) != 0)
		{
			enabled=false;
			return;
		}
		
		Debug.Log("FPerfWatchDog active...");
	}

	void Update () 
	{
		// With the default threshold of 15, a frame taking 1/15 ≈ 0.067 s or longer counts as
		// slow.
		float dtThreshold = 1f / fpsThreshold;
		float dt = Time.deltaTime;
		
		if(dt >= dtThreshold)
		{
			// The window is checked before the frame is added, so the dialog fires on the first
			// slow frame after the timer has passed badPerformanceWindow.
			if(badPerformanceTimer > badPerformanceWindow)
			{
				OnBadPerformanceDetected();
				enabled = false;
			}
			else
				badPerformanceTimer += dt;
		}
		else
		{
			if(badPerformanceTimer > 0)
				badPerformanceTimer = 0;
		}
	}
	
	void OnBadPerformanceDetected()
	{
		Debug.Log("FPerfWatchDog: detected bad performance! (time window: "+badPerformanceTimer+", fpdThreshold: "+fpsThreshold+")");
		
		PlayerPrefs.SetInt(userInformedSaveKey,1);//dispay dialog only once
		MenuGUIController.instance.acceptWindow.Show("Performance Mode","We detected that the game is not performing very well! "
			+"Sorry for that, but no worries, we have an option to handle that! Do you want to activate \"performance mode\"? You can switch it at anytime from the settings.",SwitchToPerformanceMode_UserChoice);
		GuiSoundController.PlayClip("ChainFx1");
	}
	
	void SwitchToPerformanceMode_UserChoice(int choice)
	{
		// Only choice 1 switches modes. The flag was saved before the dialog opened, so the prompt
		// does not return whatever the answer.
		if(choice == 1)
		{
			GameController.instance.TogglePerformanceMode(true);
		}
	}
}
