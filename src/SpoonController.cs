/*
 * Runs the rotation of a throwing spoon and its sound. DoLaunch stores a callback and sets
 * launching. The next Update keeps the current rotation but with z set to dischargeZRot as the
 * goal. The frames after that turn the spoon toward that goal and call the callback once it is
 * within one degree. ResetRotation puts z back to the charge angle and clears the launch flags.
 * PlaySound and StopSound start the source or fade it out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpoonController : MonoBehaviour
{
	public float maxPower=100f;
	public float trajectoryCustomMultiplier=0.995f;
	
	public Vector2 spoonRotRange=new Vector2(-30, 30);
	
	
	public float forceIncreaseSpeed=0.2f;	

	public Transform spoonRoot;
	public Transform launchTransform;
	
	public Quaternion spoonChargeRot;
	public Quaternion spoonDischargeRot;
	
	
	public float dischargeZRot;
	public float chargeZRot;

	
	public float spoonLaunchRotSpeed=60;
	
	public Vector3 startSpoonRot;
	Vector3 wSpoonRot;
	
	bool launching;
	public bool launched;

	bool doingLaunchAnimation;
	bool launchAnimationComplete;
	
	public Transform dischargePosTransform;
	
	public AudioSource source;
	
	public Transform spootYRotRoot;
	
	/// <summary>
	/// Called once when the launch rotation is complete.
	/// </summary>
	Action currentCallBack;





	
	void Awake ()
	{
		RecordStartRot();
		
		if (source == null) {
			source = GetComponent<AudioSource>();
		}
	}

	void Start ()
	{

		 
	}

	void OnEnable ()
	{

	}
	
	public void RecordStartRot(){
		startSpoonRot=spootYRotRoot.localRotation.eulerAngles;
	}
	
	[ContextMenu("RecordSpoonChargeRot")]
	void RecordSpoonChargeRot(){
		spoonChargeRot=spoonRoot.localRotation;
	}
	
	[ContextMenu("RecordSpoonDischargeRot")]
	void RecordSpoonDischargeRot(){
		spoonDischargeRot=spoonRoot.localRotation;
	}	
	
	[ContextMenu("SetSpoonChargeRot")]
	void SetSpoonChargeRot(){
		spoonRoot.localRotation=spoonChargeRot;
	}
	
	[ContextMenu("SetSpoonDischargeRot")]
	void SetSpoonDischargeRot(){
		spoonRoot.localRotation=spoonDischargeRot;
	}
	
	/// <summary>
	/// Changes only the z angle, so the other angles set by aiming are kept.
	/// </summary>
	public void ResetRotation(){
		Vector3 euler=spoonRoot.localRotation.eulerAngles;
		euler.z=spoonChargeRot.eulerAngles.z;
		spoonRoot.localRotation=Quaternion.Euler(euler);
		
		doingLaunchAnimation=false;
		launchAnimationComplete=false;
		launching=false;
	}
	
	void Update(){
		if(!launching)return;
		
		// The first launching frame only sets the goal: the current rotation with its z angle
		// replaced by dischargeZRot.
		if(! doingLaunchAnimation){
			doingLaunchAnimation=true;
			
			spoonDischargeRot=spoonRoot.localRotation;
			Vector3 euler=spoonDischargeRot.eulerAngles;
			euler.z=dischargeZRot;
			spoonDischargeRot=Quaternion.Euler(euler);
			
		}else if(! launchAnimationComplete){
			// Turns at most spoonLaunchRotSpeed degrees per second: at 60 and 0.02 s per frame,
			// 1.2 degrees a frame.
			spoonRoot.localRotation=Quaternion.RotateTowards(spoonRoot.localRotation, spoonDischargeRot, Time.deltaTime*spoonLaunchRotSpeed);
			// Ends within one degree, as RotateTowards may not land exactly on the goal.
			if(Mathf.Abs(Quaternion.Angle(spoonRoot.localRotation,spoonDischargeRot))<1){
				launchAnimationComplete=true;
				launching=false;
				doingLaunchAnimation=false;
				if(currentCallBack!=null)currentCallBack();
			}
		}

	}
	
	
	public void DoLaunch(Action callback){
		currentCallBack=callback;
		launching=true;
	}
	
	IEnumerator coroutine;
	public void PlaySound(){
		// Stops a fade that is still running, so it does not lower the volume after the sound
		// restarts.
		if(coroutine!=null)StopCoroutine(coroutine);
		if(source){
			source.volume=1f;
			source.Play();
		}
	}
	public void StopSound(){
		if(!source){
			return;
		}
		// Keeps the fade coroutine, so a later PlaySound can stop it.
		coroutine=FMainAudioController.SourceFade(source, 2.5f);
		StartCoroutine(coroutine);
	}
}
