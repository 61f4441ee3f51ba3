/*
 * Moves this object along a spline by a parameter from 0 to 1 that grows with time, speed and
 * direction. Animate starts one coroutine at a time and stores a callback that EndAnimation runs
 * when the parameter reaches an end. If advancedCameraTargets is filled, its parameter ranges take
 * over: each sets a travel speed and a target for rotTransform to face, or a jump when movSpeed is
 * above 999. WrapValue turns the raw time into the parameter according to wrapMode.
 */
using UnityEngine;
using System.Collections;

public class SSplineMover : MonoBehaviour
{
	public Spline spline;
	public float speed = 1;
	public float passedTime;
	public WrapMode wrapMode = WrapMode.Once;
	public float rotationOffset = 0;
	public bool autoStart = false;
	private bool isActive = false;
	public bool autoDisable = false;
	
	public bool useSplineRotation = false;
	public Transform rotationTarget;
	public bool turnOffGuiWhileMoving;
	public float rotationSpeed = 2;
	
	[System.Serializable]
	public class CustomSplineCameraTarget
	{
		public Vector2 splineRange;
		public Transform wTarget;
		public float movSpeed;
		
		/// <summary>
		/// Forward travel includes the range start and excludes its end, and backward travel the
		/// reverse. For (0.2, 0.5), forward matches 0.2 but not 0.5, and backward matches 0.5 but
		/// not 0.2.
		/// </summary>
		public bool CheckSplineParam(float param, float dir)
		{
			if(dir > 0 && param >= splineRange.x && param < splineRange.y)
				return true;
			if(dir < 0 && param <= splineRange.y && param > splineRange.x)
				return true;
			
			return false;
		}
	}
	
	public CustomSplineCameraTarget[] advancedCameraTargets;
	
	/// <summary>
	/// Run once by EndAnimation and then dropped.
	/// </summary>
	private	System.Action endCallBack;
	public float animateDirection = 1;
	private bool animating = false;

	public float testParam;
	public Transform rotTransform;
	public float clampedParam;
	public int currentAdvancedCameraTarget_id;
	public float advancedCameraTarget_RotLerpSpeed = 2;
	public float advancedCameraTarget_movLerpSpeed = 2;
	
	public bool breakOnAnimate;
	
	void OnEnable()
	{
		if(autoStart && !animating)
		{
			passedTime = 0;
			Animate(null);
		}
	}
	
	/// <summary>
	/// Disabling counts as finishing: any pending callback still runs before the coroutine is
	/// stopped.
	/// </summary>
	void OnDisable()
	{
		isActive = false;
		passedTime = 0;
		if(animating)
			EndAnimation();
		animating = false;
		StopAllCoroutines();
	}

	public float GetSplineParamForPosition(Vector3 position)
	{
		return spline.GetClosestPointParam(position);
	}

	/// <summary>
	/// wP defaults to 0.001 because the loop runs only while the parameter is strictly between 0
	/// and 1. Starting at 0 would end at once outside Loop mode. animating is set before SetActive,
	/// so an OnEnable caused by that activation skips its autoStart call.
	/// </summary>
	public void Animate(System.Action callback = null, float wP = 0.001f, float wDirection = 1)
	{
		Debug.Log("SSPlineMover (wp="+wP+", wDirection="+wDirection+" Animating="+animating);
		if(animating)
			return;
		animating = true;
		
		gameObject.SetActive(true);
		
		endCallBack = callback;
        StartCoroutine(Animate_Co(wP, wDirection));
	}
	
	[ContextMenu("DrawDebugParam")]
	void DrawDebugParam()
	{
		Debug.DrawRay(spline.GetPositionOnSpline(testParam), Vector3.up * 10, Color.blue, 10);
	}
	
	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawRay (spline.GetPositionOnSpline(testParam), Vector3.up * 10);
	}

	IEnumerator Animate_Co(float wParam, float wDirection)
	{
		if(Application.isEditor && breakOnAnimate)
			Debug.Break();
		
		animating = true;
		passedTime = wParam;
		clampedParam = wParam;
		currentAdvancedCameraTarget_id = -1;
		
		// In Loop mode the loop never ends. In Once or ClampForever, the clamped parameter
		// reaching 0 or 1 ends it.
		while( (clampedParam < 1f && clampedParam > 0) || wrapMode == WrapMode.Loop)
		{
			if (advancedCameraTargets!=null && advancedCameraTargets.Length > 0)
			{
				for(int i=0; i<advancedCameraTargets.Length;i++)
				{
					// The first range matching the current parameter and direction is used. If
					// none matches, nothing moves that frame.
					if(advancedCameraTargets[i].CheckSplineParam(clampedParam, wDirection))
					{
						// The jump puts the parameter at the range's far end in the travel
						// direction. For example, (0.2, 0.5) going forward jumps to 0.5.
						// rotTransform then turns to its target at once.
						if(advancedCameraTargets[i].movSpeed > 999)
						{
							//this is used in the apologize cutscene to simulate large movements on the camera
							if(wDirection > 0)
								passedTime = advancedCameraTargets[i].splineRange.y;
							else
								passedTime = advancedCameraTargets[i].splineRange.x;

							clampedParam = WrapValue(passedTime, 0, 1, wrapMode);

							// The point is shifted against transform.right by half the spline's
							// custom value at that parameter.
							transform.position = spline.GetPositionOnSpline(clampedParam) - transform.right * spline.GetCustomValueOnSpline(clampedParam) * 0.5f;
							Transform cTarget = advancedCameraTargets[i].wTarget;

							Vector3 dir = cTarget.position - rotTransform.position;
                    
							Quaternion tgtRot = Quaternion.LookRotation(dir.normalized);

							rotTransform.rotation = tgtRot;
							
							if(MainController.gameCamera!=null)
							{
								MainController.gameCamera.FastSetPositionToTarget();
							}
						}
						else
						{
							// speed eases toward the range's movSpeed and keeps that value
							// afterwards. At speed 1 and a 0.02 s frame, the parameter advances
							// 0.02, so the whole spline takes one second.
							speed = Mathf.MoveTowards(speed, advancedCameraTargets[i].movSpeed, advancedCameraTarget_movLerpSpeed * Time.deltaTime);
							passedTime += Time.deltaTime * speed * wDirection; 
							clampedParam = WrapValue(passedTime, 0, 1, wrapMode);
							transform.position = spline.GetPositionOnSpline(clampedParam) - transform.right * spline.GetCustomValueOnSpline(clampedParam) * 0.5f;
						
							Transform cTarget = advancedCameraTargets[i].wTarget;
							
							Vector3 dir = cTarget.position - rotTransform.position;
	                        
							Quaternion tgtRot = Quaternion.LookRotation(dir.normalized);

							// RotateTowards turns at most advancedCameraTarget_RotLerpSpeed
							// degrees per second, 2 by default.
							Quaternion wRot = Quaternion.RotateTowards(rotTransform.rotation, tgtRot, advancedCameraTarget_RotLerpSpeed * Time.deltaTime);
							
							if(currentAdvancedCameraTarget_id != -1)
							{
								rotTransform.rotation = wRot;
							}
							else
							{
								//we force a snap cut rotation because we are still NOT following the spline, so we snap to he first location
								rotTransform.rotation = tgtRot;
							}
						}
						
						// Recording the range means every later frame turns smoothly instead of
						// snapping.
						currentAdvancedCameraTarget_id = i;
						break;//exits the foor loop
					}
				}
			}
			else
			{
				passedTime += Time.deltaTime * speed * wDirection;
				clampedParam = WrapValue(passedTime, 0, 1, wrapMode);
				
				transform.position = spline.GetPositionOnSpline(clampedParam) - transform.right * spline.GetCustomValueOnSpline(clampedParam) * 0.5f;
				// Spline orientation is read rotationOffset ahead in the parameter and applied to
				// this transform. Otherwise rotTransform looks at rotationTarget.
				if(useSplineRotation)
				transform.rotation = spline.GetOrientationOnSpline(WrapValue(passedTime + rotationOffset, 0, 1, wrapMode));
				else if(rotationTarget!=null)
				rotTransform.LookAt(rotationTarget);
			}
			yield return null;
		}
		
		EndAnimation();
	}

	/// <summary>
	/// animating is cleared before the callback runs.
	/// </summary>
	void EndAnimation()
	{
		animating = false;
		if(endCallBack != null)
		{
			endCallBack();
			endCallBack = null;
		}
	}

	// function to keep our values within our ranges
	float WrapValue (float v, float start, float end, WrapMode wMode) 
	{
		// Once and ClampForever clamp, so 1.25 becomes 1. Loop and Default repeat, so 1.25 becomes
		// 0.25. PingPong reflects, so 1.25 becomes 0.75.
		switch (wMode) 
		{
			case WrapMode.Once:
			case WrapMode.ClampForever:
				v = Mathf.Clamp(v, start, end);
				break;
	 
			case WrapMode.Loop:
			case WrapMode.Default:
				v = Mathf.Repeat (v, end - start) + start;
				break;
	 
			case WrapMode.PingPong:
				v = Mathf.PingPong (v, end - start) + start;
				break;
		}
		return v;
	}
}
