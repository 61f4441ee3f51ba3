using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif


[System.Serializable]
public class FDeviceInfo_android : FDeviceInfo
{
	public string year;
}


public class FDeviceSetup_android : FDeviceSetup
{
	public bool forceFallback;
    public FDeviceInfo_android[] devices;
	
	[Tooltip("When the device cannot be identified fallback to this device info. If negative refers to the end of the array.")]
	public int fallbackDeviceId = -1;//(when the hardware cannot be identified)
	
	public string mali400DeviceName = "Mali-400 GPUs";//filter this one 
	
	void Start () 
	{
		if(devices == null || devices.Length == 0)
		{
			Debug.LogError("CRITICAL: FDeviceSetup_android: devices == null || devices.Length == 0");
			ConfigureForDevice(new FDeviceInfo());
			return;
		}
		
		if(Application.isEditor)
		{
			ConfigureForDevice(devices[editorDevice]);
			return;
		}
		else
		{
			if(forceFallback)
				Fallback();
			else
				DeviceSetup();
		}
		
		QualitySettings.antiAliasing = 0;
	}
	
	
	void DeviceSetup()
	{
		string deviceName = FAndroidDeviceRecognition.GetDeviceMarketName(false);
		Debug.Log("FDeviceSetup_android: Android Device Market Name: "+deviceName);
		
		//find for perfect math
		for(int i=0 ; i < devices.Length ; i++)
        {
            if(devices[i] != null)
            if(string.Equals(devices[i].name,deviceName,System.StringComparison.OrdinalIgnoreCase))
            {
				ConfigureForDevice(devices[i]);
				return;
			}
		}
		
		//find for a name
		for(int i=0 ; i < devices.Length ; i++)
        {
            if(devices[i] != null)
            if(deviceName.Contains(devices[i].name))
			{
				Debug.Log("FDeviceSetup_android: non-perfect match: "+devices[i].name);
				ConfigureForDevice(devices[i]);
				return;
			}
		}
		
		Fallback();
	}

	void Fallback()
	{
		string gpuName = SystemInfo.graphicsDeviceName;
		string gpuNameLower = gpuName.Trim().ToLower();
		int gpId = SystemInfo.graphicsDeviceID;
		int gpVendor = SystemInfo.graphicsDeviceVendorID;
		Debug.Log("FDeviceSetup_androidn: Graphic device name: "+gpuName+" (id: "+gpId+" vend: "+gpVendor+")");
		
		//here to rule specific gpu based platforms
		
		int mali400 = gpuNameLower.IndexOf("mali-400");
		
		if(mali400 >= 0)
		{
			FDeviceInfo_android mali400dev = System.Array.Find(devices,dv => (string.Equals(dv.name,mali400DeviceName)));
			
			if(mali400dev != null)
			{
				ConfigureForDevice(mali400dev);
				
				return;
			}
			else
			{
				Debug.LogError("Android ApplyDeviceSettings: mali400dev not found with name: '"+mali400DeviceName+"'");
			}
		}
		
		int deviceId = fallbackDeviceId;
		while(deviceId < 0)
		{
			deviceId += devices.Length;
		}
		
		deviceId %= devices.Length;
		
		Debug.Log("FDeviceSetup_android: Falling back to device id: "+deviceId);
		
		ConfigureForDevice(devices[deviceId]);
	}
}
