/*
 * Serializable per-device settings records. FDeviceCustomQualitySettingsInfo holds texture, shadow
 * and other quality values and copies them onto Unity's QualitySettings. FDeviceInfo bundles a
 * device's name, ids, frame rate, audio, resolution, input and effect flags. Its
 * ConfigureForDevice applies the quality level, audio output sample rate, target frame rate and
 * shader LOD.
 */
using UnityEngine;

[System.Serializable]
public class FDeviceCustomQualitySettingsInfo
{
    //Texture Quality
    public int masterTextureLimit;

    public AnisotropicFiltering anisotropicFiltering;

    public int antiAliasing;

    //Shadows
    public ShadowProjection shadowProjection;

    public int shadowCascades;

    public float shadowDistance;

    //Other Settings
    public int vSyncCount;

    public BlendWeights blendWeights;

    public float lodBias;

    public int maximumLODLevel;

	/// <summary>
	/// Call this after QualitySettings.SetQualityLevel, because switching levels overwrites these
	/// same properties, and any values applied earlier would be lost.
	/// </summary>
	public void ApplyToUnityQualitySettings()
	{
        QualitySettings.masterTextureLimit = masterTextureLimit;
        QualitySettings.anisotropicFiltering = anisotropicFiltering;
        QualitySettings.antiAliasing = antiAliasing;

        QualitySettings.shadowProjection = shadowProjection;
        QualitySettings.shadowCascades = shadowCascades;
        QualitySettings.shadowDistance = shadowDistance;

        QualitySettings.vSyncCount = vSyncCount;
        QualitySettings.blendWeights = blendWeights;
        QualitySettings.lodBias = lodBias;
        QualitySettings.maximumLODLevel = maximumLODLevel;
	}
}

[System.Serializable]
public class FDeviceInfo
{
	public string name;
	public float mainCameraViewDistance = 3000;
	public float backgroundCameraViewDistance = 15000;
	public float guiScale = 1f;
	public int wantedFPS = 30;
	public bool fullScreen = true;
	public int audioOutputRate = 44100;
	public int bannerHeight = 50;
	
	/// <summary>
	/// The ids are plain integers. Only unityQualityId is read by ConfigureForDevice, as the index
	/// passed to QualitySettings.SetQualityLevel.
	/// </summary>
	public int deviceId;//shared db
	public int qualitySettingId;
	public int aspectRatioId;
	public int unityQualityId;
	public bool hasCustomQualitySettings = false;
	
	public RenderingPath camerasRenderPath = (RenderingPath)(-1);//-1 => dont change it
	
	public bool useFog;
	
	public FDeviceCustomQualitySettingsInfo customQualitySettingsInfo;
	
	public bool handleBackgroundCamera;
	
	public bool changeResolution;
	public Vector2 wantedResolution;
	public int shaderLodLevel;
	
	public bool canMapInput;
	public bool hasTouchInput;
	public bool hasAccelereromter;// (ACCELEROMETER)
	public bool canWarmupShaders;
	
	public bool unsupportedDevice;
    
    public int audioQuality;
    public bool toggleFxPro;
    public FxProNS.EffectsQuality fxProQuality;
	
	public bool allowsPerformanceMode;//enables the perf mode if applicable
	
	public string[] postEffects;

	private bool userRelativeSave;
	private bool offlineSave = true;

	public virtual void ConfigureForDevice()
	{
		QualitySettings.SetQualityLevel(unityQualityId);
		
		// Zero or negative leaves Unity's current output sample rate. The default of 44100 is
		// applied.
		if(audioOutputRate > 0)
		{
			AudioSettings.outputSampleRate = audioOutputRate;
		}
		
		// -1 keeps Unity's current target frame rate. Any other value, including 0, is written as
		// is.
		if(wantedFPS != -1)
			Application.targetFrameRate = wantedFPS;
		
		Debug.Log("FDeviceInfo: Application Target frame rate: "+Application.targetFrameRate);
		
		// Zero, the default, leaves Shader.globalMaximumLOD unchanged.
		if(shaderLodLevel > 0)
			Shader.globalMaximumLOD = shaderLodLevel;
	}

}
