/*
 * Turns device tilt into a calibrated, scaled input vector, reachable through a static instance
 * set in Awake. Sensitivity persists in PlayerPrefs under "AccelSens". Calibrate stores the
 * current reading as the zero point that GetValue subtracts.
 */
using UnityEngine;

public class AccellerometerController : MonoBehaviour 
{
	public static AccellerometerController instance;
	
	public Vector3 calibrationVector;
	public float deadZone = 0.05f;
	public float sensitivity = 1f;
	
	void Awake()
	{
		instance = this;
		
		if(PlayerPrefs.HasKey("AccelSens"))
			sensitivity = PlayerPrefs.GetFloat("AccelSens");
		
		SetAccelSens(sensitivity);
	}
	
	void OnDestroy()
	{
		instance = null;
	}
	
	public void SetAccelSens(float value)
	{
		sensitivity = value;
		PlayerPrefs.SetFloat("AccelSens",value);
	}
	
	public void Calibrate()
	{
		calibrationVector = Input.acceleration;
	}
	
	public Vector3 GetValue()
	{
		Vector3 ret = Input.acceleration - calibrationVector;
		
		ret*= sensitivity;
		
		// The dead zone is checked after scaling, so with sensitivity 2 a raw offset of 0.02
		// becomes 0.04, which is still zeroed by the default 0.05.
		if(ret.x < deadZone && ret.x > -deadZone)
			ret.x = 0;
		
		if(ret.y < deadZone && ret.y > -deadZone)
			ret.y = 0;
		
		if(ret.z < deadZone && ret.z > -deadZone)
			ret.z = 0;
		
		return ret;
	}
}
