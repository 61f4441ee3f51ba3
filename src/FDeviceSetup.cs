using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

[System.Serializable]
public class QualityBasedString
{
	public int[] customQualityIds;
	public string wantedString;

	public string CheckQuality(int id)
	{
		if(customQualityIds != null)
		for(int i=0 ; i < customQualityIds.Length ; i++)
		{
			if(id == customQualityIds[i])
			{
				return wantedString;
			}
		}
		
		return null;
	}
}

public class FDeviceSetup : MonoBehaviour 
{
	public static FDeviceSetup instance;
	
	public FDeviceInfo actualDevice;
	
	public int editorDevice;
	
	public RuntimePlatform wantedPlatform;
	public FGameDB.Platform wantedGameDBPlatform;
	
	protected Resolution screenNativeResolution;//screen resolution of the original device
	
	public bool hasQualitySettingsPanelEnable;
	public bool hasInAppPurchases;
	
	public FxPro fxPro;

	private bool userRelativeSave;
	private bool offlineSave = true;

	// Use this for initialization
	
	public virtual void Awake () 
	{
                screenNativeResolution = Screen.currentResolution;
                
                if(FGameDB.sharedDB)
                    FGameDB.sharedDB.GamePlatform = wantedGameDBPlatform;
                
                instance = this;
	}
	
	protected virtual void OnDestroy()
	{
		if(instance == this)
			instance = null;
	}
	
	public virtual void ConfigureForDevice(FDeviceInfo deviceInfo)
	{
		Debug.Log(
                string.Format(
@"FDeviceSetup: <b>ConfigureDevice</b>:
<b>Name</b>: {0}
<b>Unity Quality ID</b>: {1}
<b>Device ID</b>: {2}
<b>Has Custom Quality Settings</b>: {3}
<b>Wanted GameDB Platform</b>: {4}
<b>Wanted Platform</b>: {5}
<b>Screen Native Resolution</b>: w: {6}, h: {7}",
                deviceInfo.name, deviceInfo.unityQualityId, deviceInfo.deviceId, deviceInfo.hasCustomQualitySettings,wantedGameDBPlatform,wantedPlatform,
                screenNativeResolution.width,
                 screenNativeResolution.height
                 )
				
				);
		
		actualDevice = deviceInfo;

        if (deviceInfo.unityQualityId != -1)
        {
            Debug.Log("<b> ::: FDeviceSetup ::: SetQualityLevel: " + deviceInfo.unityQualityId + " </b>");
            QualitySettings.SetQualityLevel(deviceInfo.unityQualityId);
        }
        else
        {
            deviceInfo.unityQualityId = QualitySettings.GetQualityLevel();
        }
        // The custom settings override the values of the quality level just set.
        if (deviceInfo.hasCustomQualitySettings)
            deviceInfo.customQualitySettingsInfo.ApplyToUnityQualitySettings();

		if(deviceInfo.changeResolution)
		{
			Vector2 curRes = new Vector2(Screen.width,Screen.height);
			
			if(deviceInfo.wantedResolution != Vector2.zero)
			{
				Screen.SetResolution((int)deviceInfo.wantedResolution.x,(int)deviceInfo.wantedResolution.y,deviceInfo.fullScreen);
				Debug.Log("<b> ::: FDeviceSetup ::: Changing Resolution from '"+curRes.x+" x "+curRes.y+"' to '"+deviceInfo.wantedResolution.x+" x "+deviceInfo.wantedResolution.y+"'</b>");
			}
		}
		
		if(deviceInfo.shaderLodLevel > 0)
			Shader.globalMaximumLOD = deviceInfo.shaderLodLevel;
	}
}
