/*
 * Positions and turns a Unity camera around a target in LateUpdate, using one of three behaviours.
 * Orbit is checked first and is driven by one-finger drag, two-finger pinch and idle
 * auto-rotation. Follow comes in a damped-yaw form and a direct form. A look-at turn is layered on
 * top of whichever mode runs. Orbit and look-at only update targetPosition, which the end of
 * LateUpdate approaches at actualPositionLerpSpeed, while both follow forms write the transform
 * directly. Public Toggle and SetImmediate methods let other code lock position or rotation, snap
 * the camera or swap culling masks, and a pooled mark-and-sweep gives renderers between target and
 * camera a replacement material a few times per second.
 */
using UnityEngine;
using System;

public class GameCameraController:MonoBehaviour
{
	/// <summary>
	/// LateUpdate does nothing while this is null.
	/// </summary>
	public Transform target;
	public Rigidbody targetRigidbody;
	public bool lookAt;
	public bool follow;
	public bool orbit;
	/// <summary>
	/// Cached in Awake; methods that use it assume Awake has already run.
	/// </summary>
	Transform thisTransform;
	/// <summary>
	/// Only read when follow is on and orbit is off; it picks FollowMode2 over the damped-yaw
	/// follow.
	/// </summary>
	public bool followMode2;
	public Transform genericTargetTransform;
	
	/// <summary>
	/// Each damping value is a rate per second multiplied by Time.unscaledDeltaTime, e.g. 4 at 60
	/// fps blends about 0.067 of the remaining gap per frame.
	/// </summary>
	public float lookAtDamping = 4.0f;	
	public float distance = 10.0f;
	public float height = 5.0f;
	public float heightDamping = 2.0f;
	public float rotationDamping = 3.0f;		
	public bool groundCheck;
	public LayerMask groundCheckLayerMask;
	/// <summary>
	/// Ground checks cast down only this far: a point at y 5.4 over ground at y 5 is lifted to 6,
	/// while ground 2 units below is not hit and nothing changes.
	/// </summary>
	public float minGroundHeight = 1f;
	public bool noClip;
	/// <summary>
	/// Blend factor per second from the bumped height back toward the wanted height; 0 keeps the
	/// camera at hit height plus bumperCameraHeight.
	/// </summary>
	public float bumpLerp;
	public LayerMask noClipLayerMask;
	[SerializeField]
	private float bumperDistanceCheck = 2.5f;
	[SerializeField]
	private float bumperCameraHeight = 1f;
	/// <summary>
	/// Offset in the target's local space, giving the start point of the backward bumper ray.
	/// </summary>
	[SerializeField]
	private Vector3 bumperRayOffset;
	
	public LayerClipInfo[] layerInfos;
	public Transform launchRotForwardTransform;
	public Vector2 launchRot_yLimits = new Vector2(-50f,50f);
	public Vector2 launchRot_zLimits = new Vector2(-45f,45f);
	
	
    public Camera thisCamera;
    public LayerMask regularCameraLayerMask;
    public LayerMask introCameraLayerMask;
	
	bool positionLock;
	bool orbitRotLock;
	public Vector3 simpleLookAtModeRotationTargetOffset;
	/// <summary>
	/// Subtracted from the camera point, so the default y of -0.6 places the camera 0.6 units
	/// higher.
	/// </summary>
	public Vector3 simpleLookAtModePositionOffset = new Vector3(0f, -0.6f, 0f);
	
    /// <summary>
    /// Target-local offset subtracted from the orbit position, so (1,0,0) shifts the camera one
    /// unit toward the target's left.
    /// </summary>
    public Vector3 targetOffset;		
	/// <summary>
	/// World-space offset added to the target position when FollowMode2 aims the camera.
	/// </summary>
	public Vector3 lookAtTargetOffset;		
	
	[System.Serializable]
	public class LayerClipInfo
	{
		public string layerName;
		public float nearClip;
		public float farClip;
	}
		
	void Awake()
	{
		// Registers this camera as the shared one; outside the editor pcInput is forced off.
		thisTransform = transform;
		MainController.gameCamera = this;
		
		if( !Application.isEditor )
		{
			pcInput = false;
		}
	}
	
	void OnDestroy()
	{
		// Clears the shared reference only if it still points here, so a newer camera's
		// registration survives.
		if( MainController.gameCamera == this )
		{
			MainController.gameCamera = null;
		}
	}
	
	public void SetTarget( Transform tgt )
	{
		Debug.Log("Camera Set Target",tgt);
		target = tgt;
	}
	
	public void SetIntroCameraLayerMask()
	{
		thisCamera.cullingMask = introCameraLayerMask;
	}
	
	public void SetRegularCameraLayerMask()
	{
		thisCamera.cullingMask = regularCameraLayerMask;
	}
	
	public void TogglePositionLock( bool locked )
	{
		Debug.Log("GameCameraController TogglePositionLock("+locked+")");
		// While locked, OrbitMode stops refreshing targetPosition, so the camera settles at the
		// last one it was given.
		positionLock = locked;
	}
	
	public void ToggleRotationLock( bool locked )
	{
		// Orbit rotation is still computed and still drives the orbit position, but it is not
		// written to the transform.
		orbitRotLock = locked;
	}
	
	public void ToggleSimpleLookAtMode( bool on )
	{
		lookAt = on;
		if( on )
		{
			//move directly towards target. Has to be done fast
			
			if( target != null )
			{
				// Uses the last orbit rotation and currentDistance, so the jump depends on the
				// orbit state at the moment of switching.
				position = target.position - (rotation * Vector3.forward * currentDistance + simpleLookAtModePositionOffset);
				targetPosition = position;
				
				// The MoveTowards at the end of LateUpdate then travels at this slower speed, 2
				// units per second by default.
				actualPositionLerpSpeed = slowMovLerpSpeed;
			}
		}
		else
		{			
			actualPositionLerpSpeed = generalPositionLerpSpeed;
		}
	}
	
	void LateUpdate()
	{
		if( target )
		{
			// Orbit takes precedence when orbit and follow are both set.
			if (orbit) 
			{						
				OrbitMode();
			}
			else if (follow) 
			{
				if( followMode2 )
				{
					FollowMode2();
				}
				else
				{						
					float wantedYAngle = target.eulerAngles.y;
					float wantedHeight = target.position.y + height;
					float currentYAngle = thisTransform.eulerAngles.y;
					float currentHeight = thisTransform.position.y;
					
					// LerpAngle takes the short way round, so blending from 350 toward 10 passes
					// through 0 rather than 180.
					currentYAngle = Mathf.LerpAngle (currentYAngle, wantedYAngle, rotationDamping * Time.unscaledDeltaTime);
					currentHeight = Mathf.Lerp (currentHeight, wantedHeight, heightDamping * Time.unscaledDeltaTime);	
					Quaternion currentRotation = Quaternion.Euler (0, currentYAngle, 0);		
					thisTransform.position = target.position;
					
					Vector3 newPosition = target.position;
					// Places the camera distance units behind the target along the damped yaw; y
					// is then replaced, so the target's pitch has no effect.
					newPosition -= currentRotation * Vector3.forward * distance;					
					newPosition.y = currentHeight;
					
					if( groundCheck )
					{
						Ray downRay = new Ray(newPosition, Vector3.down);
						RaycastHit hit = new RaycastHit();
						if( Physics.Raycast( downRay, out hit, minGroundHeight, groundCheckLayerMask ) )
						{	
							newPosition.y = hit.point.y + minGroundHeight;
						}	
					}
					
					thisTransform.position = newPosition;	
					
					transform.LookAt(target);
				}
			}	
			// Runs after any mode, so in follow mode its slerped turn replaces the hard LookAt
			// with an aim at target plus simpleLookAtModeRotationTargetOffset.
			if (lookAt) 
			{
				Quaternion mov = Quaternion.LookRotation ((target.position + simpleLookAtModeRotationTargetOffset) - thisTransform.position);		
				thisTransform.rotation = Quaternion.Slerp (thisTransform.rotation, mov, Time.unscaledDeltaTime * lookAtDamping);
			}

			if( rendererClipper )
			{
				// Throttled in unscaled time; the default rate of 0.2 gives at most five clipper
				// passes per second.
				if( Time.unscaledTime > nextRenderClipperTime )
				{
					nextRenderClipperTime = Time.unscaledTime + renderClipperRate;
					RendererClipper();
				}
			}

			// Adjusts targetPosition only, which the follow modes never move toward, so this
			// matters only for orbit and look-at.
			if( groundCheck )
			{
				Ray downRay = new Ray(targetPosition, Vector3.down);
				RaycastHit hit = new RaycastHit();
				if( Physics.Raycast( downRay, out hit, minGroundHeight, groundCheckLayerMask ) )
				{	
					targetPosition.y = hit.point.y + minGroundHeight;
				}	
			}				
			
			// The orbit and look-at modes only set targetPosition; this is the one place the camera
			// moves toward it, capped at actualPositionLerpSpeed units per second. The follow modes
			// place the camera themselves.
			if( !follow )
				transform.position = Vector3.MoveTowards(transform.position, targetPosition, actualPositionLerpSpeed * Time.unscaledDeltaTime);
		}		
	}
	
	void Update()
	{		
	}
	
	void FollowMode2()
	{
		// With the target at the origin facing +z, distance 10 and height 5, this gives (0,5,-10);
		// a pitched target still changes x and z through its forward.
		Vector3 newPos = target.position - target.forward*distance;
		newPos.y = target.position.y + height;		
		RaycastHit tmpHit = new RaycastHit();
		
		if( groundCheck )
		{
			Ray downRay = new Ray(newPos, Vector3.down);			
			if( Physics.Raycast( downRay, out tmpHit, minGroundHeight, groundCheckLayerMask ) )
			{	
				newPos.y = tmpHit.point.y + minGroundHeight;
			}	
		}
		
		if( noClip )
		{			
			//bumper ray
			Vector3 back = target.transform.TransformDirection(-1*Vector3.forward);
			// Casts from the offset point straight behind the target up to distance; a hit on the
			// target's own transform is ignored.
			if( Physics.Raycast(target.TransformPoint(bumperRayOffset), back, out tmpHit, distance, noClipLayerMask) && tmpHit.transform != target )
			{
				// Moves the camera in x and z to the hit point, so it sits in front of the
				// blocking object.
				newPos.x = tmpHit.point.x;
				newPos.z = tmpHit.point.z;
				// With a small factor the height stays close to hit height plus
				// bumperCameraHeight, easing toward the wanted height only as bumpLerp grows.
				newPos.y = Mathf.Lerp(tmpHit.point.y + bumperCameraHeight, newPos.y, Time.unscaledDeltaTime*bumpLerp);
			}									
		}	
		
		// Blends only part of the way each frame, at the heightDamping rate per second.
		thisTransform.position = Vector3.Slerp(thisTransform.position, newPos, Time.unscaledDeltaTime*heightDamping);
		
		Quaternion mov = Quaternion.LookRotation((target.position + lookAtTargetOffset) - thisTransform.position);		
	    thisTransform.rotation = Quaternion.Slerp (thisTransform.rotation, mov, Time.unscaledDeltaTime * lookAtDamping);							
	}
	
	/// <summary>
	/// Applies the FollowMode2 placement immediately, clears positionLock and aims at the bare
	/// target position without lookAtTargetOffset.
	/// </summary>
	public void FastSetPositionToTarget()
	{
		//base checkers for direct set
		Vector3 newPos = target.position - target.forward*distance;
		newPos.y = target.position.y + height;
		positionLock = false;		
		RaycastHit tmpHit = new RaycastHit();
		
		if( groundCheck )
		{
			Ray downRay = new Ray(newPos, Vector3.down);			
			if( Physics.Raycast( downRay, out tmpHit, minGroundHeight, groundCheckLayerMask ) )
			{	
				newPos.y = tmpHit.point.y + minGroundHeight;
			}	
		}
		
		if( noClip )
		{			
			//bumper ray
			Vector3 back = target.transform.TransformDirection(-1*Vector3.forward);
			if( Physics.Raycast(target.TransformPoint(bumperRayOffset), back, out tmpHit, distance, noClipLayerMask) && tmpHit.transform != target )
			{
				newPos.x = tmpHit.point.x;
				newPos.z = tmpHit.point.z;
				// The blend still uses this frame's delta time, so even an immediate set keeps the
				// bumped height close to the hit point.
				newPos.y = Mathf.Lerp(tmpHit.point.y + bumperCameraHeight, newPos.y, Time.unscaledDeltaTime*bumpLerp);
			}									
		}	
		
		//do the set immediately		
		thisTransform.position = newPos;		
		Quaternion mov = Quaternion.LookRotation(target.position - thisTransform.position);				
	    thisTransform.rotation = mov;				
	}
	
	/// <summary>
	/// Resets the orbit angles and the wanted distance; currentDistance then eases toward
	/// defaultDistance over the following frames.
	/// </summary>
	public void RestoreOrit()
	{
		xDeg = defaultOrbitXDeg;
		yDeg = defaultOrbitYDeg;
		desiredDistance = defaultDistance;
	}
	
	public void ToggleOrbitLock( bool locked )
	{
		// Both locking and unlocking also snap the orbit back to its defaults.
		lockOrbitInput = locked;
		RestoreOrit();
	}
	
	public void ToggleYNeutralize( bool neutralize )
	{
		if( Debug.isDebugBuild )
		{
			Debug.LogWarning("GameCameraController ToggleYNeutralize("+neutralize+")");
		}
		
		// When on, OrbitMode flattens the target's forward, so orbit angles ignore the target's
		// pitch.
		neutralizeYInDirection = neutralize;
	}
	
	/// <summary>
	/// Orbit yaw and pitch in degrees, relative to the target's forward direction.
	/// </summary>
	float xDeg = 0.0f;
	float yDeg = 0.0f;
	/// <summary>
	/// Starts at 0 and eases toward desiredDistance, so the first orbit frames start near the
	/// target.
	/// </summary>
	float currentDistance = 0.0f;
	float desiredDistance = 0.0f;
	Quaternion currentRotation;
	Quaternion desiredRotation;
	Quaternion rotation;		
	public float maxDistance = 20;
	public float minDistance = 0.6f;
	public float xSpeed = 200.0f;
	public float ySpeed = 200.0f;
	public int yMinLimit = -80;
	public int yMaxLimit = 80;
	public int xMinLimit = -90;
	public int xMaxLimit = 90;
	public int zoomRate = 40;
	public float panSpeed = 0.3f;
	public float zoomDampening = 5.0f;			
	/// <summary>
	/// Idle time before auto-rotation, counted at 0.02 per OrbitMode call; 0 or less disables
	/// auto-rotation.
	/// </summary>
	public float autoRotate = 1f;
	public float autoRotateSpeed = 0.1f;		
	float idleTimer = 0.0f;
	float idleSmooth = 0.0f;
	public float defaultOrbitXDeg = -90f;
	public float defaultOrbitYDeg = 15f;
	public float defaultDistance = 1.3f;	
	float zoomInput;
	float xInput;
	float yInput;
	bool input;
	public bool lockOrbitInput;	
	public float generalPositionLerpSpeed = 10f;
	public float slowMovLerpSpeed = 2f;
	/// <summary>
	/// Units per second for the final MoveTowards; a value of 0 leaves orbit and look-at frozen
	/// until ToggleSimpleLookAtMode sets a speed.
	/// </summary>
	public float actualPositionLerpSpeed;		
	/// <summary>
	/// Written only by ToggleSimpleLookAtMode.
	/// </summary>
	Vector3 position;
	Vector3 targetPosition;

	public bool neutralizeYInDirection;

	public bool generalTargetRotationMode;
	
	Vector3 aRigidVel = Vector3.zero;
	public float renderClipperRate = 0.2f;
	
	/// <summary>
	/// When true, the else branch of OrbitMode keeps zoomInput from the previous frame instead of
	/// zeroing it.
	/// </summary>
	public bool pcInput = true;
	public bool touchInput = true;
	/// <summary>
	/// Scales both drag rotation and pinch zoom.
	/// </summary>
	public float touchMultiplier = 3f;
	
	/// <summary>
	/// Reads touch input into the orbit angles and zoom, then builds the orbit rotation and
	/// targetPosition; LateUpdate performs the actual movement.
	/// </summary>
	void OrbitMode()
	{
		if( !lockOrbitInput )
		{
			if( Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Moved )
			{
				Touch t = Input.GetTouch(0);						
				
				// Drag is normalised by screen size: 54 px on a 1080 px wide screen gives 0.05 ×
				// 200 × 0.02 × 3 = 0.6 degrees.
				xDeg += (t.deltaPosition.x/Screen.width) * xSpeed * 0.020f * touchMultiplier;
				yDeg -= (t.deltaPosition.y/Screen.height) * ySpeed * 0.020f * touchMultiplier;
				input = true;
			}
			else if( Input.touchCount == 2 ) //touch Zoom
			{
				input = false;
				
				// Store both touches.
				Touch touchZero = Input.GetTouch(0);
				Touch touchOne = Input.GetTouch(1);
		
				// Find the position in the previous frame of each touch.
				Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
				touchZeroPrevPos.x /= Screen.width;
				touchZeroPrevPos.y /= Screen.height;
				
				Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
				touchOnePrevPos.x /= Screen.width;
				touchOnePrevPos.y /= Screen.height;
				
				//normalized the actual positions
				Vector3 actualTch1 = touchZero.position;
				actualTch1.x /= Screen.width;
				actualTch1.y /= Screen.height;				
				
				Vector3 actualTch2 = touchOne.position;
				actualTch2.x /= Screen.width;
				actualTch2.y /= Screen.height;
				
				float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
				float touchDeltaMag = (actualTch1 - actualTch2).magnitude;
		
				// Spreading the fingers gives a positive value: a gap growing from 0.2 to 0.3
				// gives (0.2 - 0.3) × -1 × 0.6 = 0.06, which zooms in.
				zoomInput = (prevTouchDeltaMag - touchDeltaMag)*-1*(touchMultiplier/5f);
			}
			else
			{
				if( Input.touchCount == 1 )
				{
					if( Input.GetTouch(0).phase == TouchPhase.Ended )
					{
						// A touch ending within 0.5 seconds of the previous one counts as a double
						// tap and restores the default orbit.
						if (Time.unscaledTime < lastTapTime + 0.5f) 
						{
							RestoreOrit();
						}
						lastTapTime = Time.unscaledTime;
					}
				}
				
				input = false;
				if( !pcInput )
				{
					zoomInput = 0f;
				}
			}
		}

		aRigidVel = Vector3.zero;
		if( targetRigidbody != null )
		{
			aRigidVel = targetRigidbody.velocity;
		}
		
		adjRot = target.forward;		
		if( neutralizeYInDirection )
		{
			adjRot.y = 0;
		}
		
		if (input) 
		{
			// Angles are clamped only on this path; the idle path clamps pitch alone.
			yDeg = ClampAngle(yDeg, yMinLimit, yMaxLimit);
			xDeg = ClampAngle(xDeg, xMinLimit, xMaxLimit);
			
			// Applies the orbit angles on top of a rotation facing along the target's forward, so
			// the orbit turns with the target.
			desiredRotation = Quaternion.LookRotation(adjRot)*(Quaternion.Euler(yDeg, xDeg, 0));
			currentRotation = transform.rotation;

			// Blends a fixed fraction per call (0.1 with the defaults), regardless of frame time;
			// the idle path uses twice this fraction.
			rotation = Quaternion.Lerp(currentRotation, desiredRotation, 0.020f * zoomDampening);
			if( !orbitRotLock )
			{
				transform.rotation = rotation;
			}
			
			idleTimer = 0;
			idleSmooth = 0;
		}
		else
		{
			// With autoRotate at 1, auto-rotation starts after about 50 calls without input.
			idleTimer += 0.020f;
			if ((idleTimer > autoRotate) && (autoRotate > 0))
			{				
					// Grows from 0.0001 on the first step by roughly 0.5 percent per call, then is
					// clamped at 1, which gives a slow ramp-up.
					idleSmooth += ((0.020f + idleSmooth) * 0.005f);
					idleSmooth = Mathf.Clamp(idleSmooth, 0, 1);
					// Yaw is not clamped here, so auto-rotation can circle freely; the next input
					// step clamps it back into xMinLimit to xMaxLimit.
					xDeg += xSpeed * Time.unscaledDeltaTime * idleSmooth*autoRotateSpeed;
			}				
			
			yDeg = ClampAngle(yDeg, yMinLimit, yMaxLimit);
			desiredRotation = Quaternion.LookRotation(adjRot)*(Quaternion.Euler(yDeg, xDeg, 0));
			currentRotation = transform.rotation;

			rotation = Quaternion.Lerp(currentRotation, desiredRotation, 0.020f * zoomDampening*2);
			if( !orbitRotLock )
			{
				transform.rotation = rotation;
			}
		}

		// Zoom scales with the current distance: zoomInput 0.1 with zoomRate 40 removes 0.1 × 0.02
		// × 40 = 8 percent of the distance per call.
		desiredDistance -= zoomInput * 0.020f * zoomRate * Mathf.Abs(desiredDistance);
		desiredDistance = Mathf.Clamp(desiredDistance, minDistance, maxDistance);
		currentDistance = Mathf.Lerp(currentDistance, desiredDistance, 0.020f * zoomDampening);
		// The orbit position uses the computed rotation even when orbitRotLock keeps it off the
		// transform.
		if( !positionLock )
		{
			//camera offset projected according to the target orientation to allow free pan
			targetPosition = target.position - ( rotation* Vector3.forward * currentDistance + target.TransformDirection(targetOffset) );
		}
	}
	
	/// <summary>
	/// Computes the orbit position from the last orbit rotation and currentDistance around the
	/// given transform.
	/// </summary>
	public void SetImmediateTargetRelativePosition( Transform tgt, bool setRot = false )
	{
		targetPosition = tgt.position - ( rotation* Vector3.forward * currentDistance + tgt.TransformDirection(targetOffset) );
		// The transform is set as well, so LateUpdate has no gap left to close.
		transform.position = targetPosition;
		if( setRot )
		{
			transform.rotation = tgt.rotation;
		}
	}
	
	public void SetImmediateLookAtRotation( Transform tgt )
	{
		transform.LookAt(tgt);
	}
	
	public void SetImmediateFixedPosition( Transform tgt, bool setRot = false )
	{
		// targetPosition is left unchanged, so outside follow mode LateUpdate starts moving the
		// camera back toward it on the next frame.
		transform.position = tgt.position;
		if( setRot )
		{
			transform.rotation = tgt.rotation;
		}
	}
	
	public void ToggleFlightRotationMode( bool on, Rigidbody rgd = null )
	{		
		targetRigidbody = rgd;
	}
	
	public void ToggleLandedRotationMode( bool on )
	{		
		generalTargetRotationMode = on;
	}
		
	/// <summary>
	/// Wraps by one turn before clamping: 370 becomes 10 and -400 becomes -40, then both are
	/// clamped to the min and max.
	/// </summary>
	static float ClampAngle (float angle, float min, float max)
	{
		if (angle < -360)
			angle += 360;
		if (angle > 360)
			angle -= 360;
		return Mathf.Clamp (angle, min, max);
	}
	
	Vector3 adjRot;
	float doubleTapTime;
	float lastTapTime;
	Rigidbody rigidbodyTarget;
	
	public bool rendererClipper;
	public Material clipperReplaceMaterial;
	public LayerMask rendererClipperMask;
	float nextRenderClipperTime;	
	RendererInfo[] clipperHandledRenderers;
	/// <summary>
	/// Pool size: at most 10 renderers can carry the replacement material at once, and any further
	/// hits are skipped.
	/// </summary>
	int clipperRenderPool = 10;
	
	void RendererClipper()
	{
		Vector3 dir = thisTransform.position - target.position;
		Ray clipperRay = new Ray(target.position, dir.normalized);
		// Collects every collider on the segment from the target to the camera that matches
		// rendererClipperMask.
		RaycastHit[] hits = Physics.RaycastAll(clipperRay, dir.magnitude, rendererClipperMask);
		
		//first allocate container if none has been done
		
		if( clipperHandledRenderers == null )
		{
			// The pool is allocated on first use; GetFreeRenderInfo depends on this having
			// happened.
			clipperHandledRenderers = new RendererInfo[clipperRenderPool];
			for( int i = 0; i < clipperHandledRenderers.Length; i++ )
			{
				clipperHandledRenderers[i] = new RendererInfo();
			}
		}
			
		//check for renderers that are not in watched list anymore
		ResetClipperRenderersUse();

		
		//manage impacted renderers
		if( hits != null )
		{
			// ResetClipperRenderersUse has already cleared the mark on each claimed slot; each
			// renderer hit again sets it back, and unmarked slots are freed afterwards.
			for( int i = 0; i < hits.Length; i++ )
			{
				// Only a renderer on the collider's own GameObject is considered.
				Renderer rnd = hits[i].collider.gameObject.renderer;
				
				if( rnd != null && rnd.enabled )
				{
					// Null when the pool is full, in which case this renderer keeps its material.
					RendererInfo rinfo = AddRendererToClipper(rnd);
					
					if( rinfo != null )
					{
						rinfo.useCheck = true;
						
						if( clipperReplaceMaterial != null )
						{
							rinfo.SetTmpMaterial(clipperReplaceMaterial);
						}
					}
				}
			}
		}
		
		//restore renderers that are not being used
		ClipperRestoreNotUsedRenderers();
	}
	
	void ResetClipperRenderersUse()
	{
		if( clipperHandledRenderers != null )
		{
			for( int i = 0; i < clipperHandledRenderers.Length; i++ )
			{
				if( clipperHandledRenderers[i].beingUsed )
				{
					clipperHandledRenderers[i].useCheck = false;
				}			
			}
		}
	}
	
	void ClipperRestoreNotUsedRenderers()
	{
		if( clipperHandledRenderers != null )
		{
			for( int i = 0; i < clipperHandledRenderers.Length; i++ )
			{
				if( clipperHandledRenderers[i].beingUsed && !clipperHandledRenderers[i].useCheck )
				{
					clipperHandledRenderers[i].ResetMaterial(true);
				}			
			}
		}
	}
	
	//returns an info if free, null if none available
	RendererInfo AddRendererToClipper( Renderer rnd )
	{
		// Reusing an existing slot keeps the original material recorded in it, instead of storing
		// the replacement material as the original.
		RendererInfo rinfo = RendererInClipper(rnd);
		//returns null if not there
		if( rinfo == null )
		{
			rinfo = GetFreeRenderInfo();
			if( rinfo != null )
			{
				rinfo.Setup(rnd);
			}
		}
		return rinfo;
	}
	
	/// <summary>
	/// Linear search over claimed slots only, so freed slots whose renderer is cleared never match.
	/// </summary>
	RendererInfo RendererInClipper( Renderer rnd )
	{
		if( clipperHandledRenderers != null )
		{
			for( int i = 0; i < clipperHandledRenderers.Length; i++ )
			{
				if( clipperHandledRenderers[i].beingUsed && clipperHandledRenderers[i].renderer == rnd )
				{
					return clipperHandledRenderers[i];
				}			
			}
		}
		return null;
	}
	
	RendererInfo GetFreeRenderInfo()
	{
		// Returns the first unclaimed slot; it assumes the pool has been allocated.
		for( int i = 0; i < clipperHandledRenderers.Length; i++ )
		{
			if( !clipperHandledRenderers[i].beingUsed )
			{
				return clipperHandledRenderers[i];
			}			
		}
		return null;
	}
	
	[System.Serializable]
	public class RendererInfo
	{
		/// <summary>
		/// originalMat is restored on release, beingUsed marks a claimed slot, useCheck is the
		/// per-pass mark, and usingTmpMat guards against swapping twice.
		/// </summary>
		public Material originalMat;
		public Renderer renderer;
		public bool useCheck;
		public bool usingTmpMat;
		public bool beingUsed;
		
		public RendererInfo(){}
		
		public void Setup( Renderer rnd )
		{
			if( rnd == null )
			{
				return;
			}
			
			beingUsed =true;
			usingTmpMat = false;
			// Captures the material before any swap, so it can be restored later.
			originalMat = rnd.sharedMaterial;
			renderer = rnd;
			useCheck = true;
		}
		
		public void SetTmpMaterial( Material mat )
		{
			// Prevents the swap from being repeated on every clipper pass while the renderer stays
			// blocked.
			if( usingTmpMat )
			{
				return;
			}
			
			renderer.sharedMaterial = mat;
			usingTmpMat = true;
		}
		
		/// <summary>
		/// With free set to false this restores the material but keeps the slot claimed; with true
		/// it also releases the slot for reuse.
		/// </summary>
		public void ResetMaterial( bool free = false )
		{
			if( renderer != null )
			{
				renderer.sharedMaterial = originalMat;
			}
			
			if( free )
			{
				originalMat = null;
				renderer = null;
				beingUsed = false;
				usingTmpMat = false;
			}
		}
	}
}
