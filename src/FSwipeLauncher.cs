/*
 * Turns a vertical swipe into a launch for either a loaded rigidbody or a KnightController.
 * LoadShot or LoadKnight resets launchTransform to the pose captured in Awake, parents the object
 * to it, makes it kinematic and sets canLaunch. Update tracks one swipe from the mouse or the
 * first touch, starting only inside swipeArea. On release, ProcessLaunch maps forward distance to
 * force and sideways distance to yaw, then DartLaunch or KnightLaunch fires the object. canLaunch
 * stays false after a launch until the next load.
 */
using UnityEngine;

/*
 * swipe from bottom to up lauch rigidbody upwards
 */
public class FSwipeLauncher : MonoBehaviour {
	
	public Transform launchTransform;
	private Quaternion defaultLaunchTransformRotation;
	private Vector3 defaultLaunchTransformPosition;
	private float defaultLaunchTransformYEuler;
	private Vector3 defaultLaunchTransformEulers;
	
	public bool canLaunch;
	public bool swiping;

	/// <summary>
	/// The area is in normalized screen coordinates with the origin at bottom-left, so the default
	/// covers the full width of the bottom half.
	/// </summary>
	public Rect swipeArea = new Rect(0f,0f,1f,.5f);
	public float maxForce_swipeSpace = 0.4f;//the force will meet maxLaunchForce if the forward swipe is bigger thant this one and higher than minSwipeDist
	public float maxRotation_swipeSpace = 0.4f;

	public float minSwipeDist = 0.1f;//the minimal distance for the launch to happen, otherwise it will cancel

	public float maxLaunchForce;
	public float minLaunchForce;
	public float maxSideForce;//the side force will be maxSideForce if the forward swipe is = maxForce_swipeSpace
	
	public float maxRotAngle=15;
	public float maxUpForce;//same as above
	public float maxForce_swipeTime;
	
	public bool mouseMode;
	
	public KnightController currentKnight;
	public Rigidbody toLaunchObject;

	float forceRange;
	
	public string onLaunchMessage = "Launch";

	public bool setLaunchedObjectAsCameraTarget;
	void Awake()
	{
		// Captured once, so every load restores the launcher's scene pose and ProcessLaunch can
		// add yaw to fixed base eulers.
		defaultLaunchTransformYEuler = launchTransform.localEulerAngles.y;
		defaultLaunchTransformRotation = launchTransform.rotation;
		defaultLaunchTransformPosition = launchTransform.position;
		defaultLaunchTransformEulers = launchTransform.localEulerAngles;
	}

	// Use this for initialization
	void Start ()
	{
		// In the editor, input always comes from the mouse. On devices, touch is used unless
		// mouseMode was set in the inspector.
		if(Application.isEditor)
			mouseMode = true;
	}

	[ContextMenu("LoadShot")]
	public void LoadShot()
	{
		if(toLaunchObject == null)return;
		
		LoadShot(toLaunchObject);
	}

	public void LoadShot(Rigidbody body)
	{
		toLaunchObject = body;
		
		if(toLaunchObject == null) return;
		
		//resetting state/position
		launchTransform.position = defaultLaunchTransformPosition;
		launchTransform.rotation = defaultLaunchTransformRotation;
		
		toLaunchObject.transform.parent = launchTransform;
		toLaunchObject.transform.localRotation = Quaternion.identity;
		toLaunchObject.transform.localPosition = Vector3.zero;
		toLaunchObject.rigidbody.isKinematic = true;
		
		canLaunch = true;
		
		// SendMessage reaches every component on the object. DontRequireReceiver keeps it silent
		// when none of them defines ResetLaunch.
		toLaunchObject.gameObject.SendMessage("ResetLaunch",SendMessageOptions.DontRequireReceiver);
	}
	
	public void LoadKnight(KnightController knight)
	{
		currentKnight = knight;
		// The knight's body is stored too, so Update's target check passes. A non-null
		// currentKnight routes ProcessLaunch to KnightLaunch instead of DartLaunch.
		toLaunchObject = currentKnight != null ? currentKnight.thisRigidbody : null;
		
		if(currentKnight == null)return;
		
		//resetting state/position
		launchTransform.position = defaultLaunchTransformPosition;
		launchTransform.rotation = defaultLaunchTransformRotation;
		
		currentKnight.transform.parent = launchTransform;
		currentKnight.transform.localRotation = Quaternion.identity;
		currentKnight.transform.localPosition = Vector3.zero;
		currentKnight.rigidbody.isKinematic = true;
		
		currentKnight.ResetKnight(launchTransform, true);
		currentKnight.gameObject.SetActive(true);
		
		canLaunch = true;
		
		toLaunchObject.gameObject.SendMessage("ResetLaunch",SendMessageOptions.DontRequireReceiver);
	}

	private Vector2 swipeStartPos;
	private float swipeStartTime;
	private Vector2 swipeEndPos;
	private float swipeEndTime;
	
	public void Update () 
	{
		if(canLaunch == false)return;
		// Input is ignored until a load sets canLaunch, and again after a shot clears it.
		if(toLaunchObject == null && currentKnight == null)return;
		
		if(mouseMode)
		{
			//start swipe
			if(swiping == false)
			{
				if(Input.GetMouseButtonDown(0))//swipe start
				{
					Vector2 swipeScreenStart = GetScreenNormalizedPosition(Input.mousePosition);
					// A press that starts outside swipeArea is dropped entirely, so lifting the
					// button later does nothing.
					if(swipeArea.Contains(swipeScreenStart))
					{
						swipeStartPos = swipeScreenStart;
						swipeStartTime = Time.time;
						
						swiping = true;
					}
				}
			}
			else//end swipe, process additional shots
			{
				if(Input.GetMouseButtonUp(0))//swipe end
				{
					swipeEndPos = GetScreenNormalizedPosition(Input.mousePosition);
					swipeEndTime = Time.time;
					
					ProcessLaunch();
				}
			}
		}
		else if(Input.touchCount > 0)
		{
			// Only the first touch is tracked, and a swipe ends when that touch reports Ended.
			Touch touch = Input.GetTouch(0);
			
			//start swipe
			if(swiping == false)
			{
				if(touch.phase == TouchPhase.Began)
				{
					Vector2 swipeScreenStart = GetScreenNormalizedPosition(touch.position);
					if(swipeArea.Contains(swipeScreenStart))
					{
						swipeStartPos = swipeScreenStart;
						swipeStartTime = Time.time;
						
						swiping = true;
					}
				}
			}
			else//end swipe, process additional shots
			{
				if(touch.phase == TouchPhase.Ended)
				{
					swipeEndPos = GetScreenNormalizedPosition(touch.position);
					swipeEndTime = Time.time;
					
					ProcessLaunch();
				}
				else if(touch.phase == TouchPhase.Canceled)
				{
					// A cancelled touch drops the swipe without launching, and canLaunch stays
					// true.
					swiping = false;
				}
			}
		}
		else
		{
			// With no touches at all, any unfinished swipe is abandoned.
			swiping = false;//release if is swiping
		}
	}

	
	private Vector2 GetScreenNormalizedPosition(Vector3 screenPosition)
	{
		// The z component is dropped, and pixels map to 0–1. For example, (540, 960) on a
		// 1080×1920 screen becomes (0.5, 0.5).
		Vector2 normalized = screenPosition;
		normalized.x /= Screen.width;
		normalized.y /= Screen.height;
		
		return normalized;
	}
	
	private float forwardSwipe;
	private float sideSwipe;
	private float launchTimeDelta;
	private Vector3 finalForce;
	private float finalYRotation;
	
	private void ProcessLaunch()
	{
		//end swipe
		swiping = false;
		
		//find distance in bottom -> top ( 0f->1f )
		forwardSwipe = (swipeEndPos.y - swipeStartPos.y);
		
		// Abs lets a downward swipe pass too, though Clamp01 then gives it only minLaunchForce. A
		// too-short swipe returns with canLaunch still true, so the player can retry.
		if(Mathf.Abs(forwardSwipe) < minSwipeDist)return;//cancel, too short swipe
		
		//make shot
		canLaunch = false;
		
		// From here the shot is committed. The z force below is minLaunchForce plus the clamped
		// share forwardSwipe / maxForce_swipeSpace of the force range. A forward swipe of 0.2 with
		// the default 0.4 lands halfway between min and max.
		GuiSoundController.PlayClip("DartLaunch1");
		
		//get distance in left -> right (0f -> 1f)
		sideSwipe = (swipeEndPos.x - swipeStartPos.x);
		
		
		//find velocity
		launchTimeDelta = (swipeEndTime - swipeStartTime);

		//find final force
		finalForce = new Vector3(0,0,minLaunchForce + Mathf.Clamp01(forwardSwipe / maxForce_swipeSpace) * (maxLaunchForce-minLaunchForce) );
		
		//find final angle
		finalYRotation = (Mathf.Clamp(sideSwipe / maxRotation_swipeSpace,-1,1) * maxRotAngle);
		
		// Example: a sideSwipe of 0.2 with maxRotation_swipeSpace 0.4 and maxRotAngle 15 adds 0.5
		// × 15 = 7.5° of yaw. Swipes of 0.4 or more in either direction cap at ±15°.
		Vector3 eulers = defaultLaunchTransformEulers;
		eulers.y += finalYRotation;
		// Building from the stored eulers rather than the current ones keeps yaw from piling up
		// across shots.
		launchTransform.localEulerAngles = eulers;
		
		//launch toLaunchObject
		if(currentKnight == null)
			DartLaunch(finalForce);
		else
			KnightLaunch(finalForce);
	}
	

	
	public void DartLaunch(Vector3 force)
	{
		toLaunchObject.transform.rotation = launchTransform.rotation;
		// Both the transform and the Rigidbody rotation are set so the body starts the physics
		// step already facing the launch direction.
		toLaunchObject.rotation = launchTransform.rotation;
		toLaunchObject.isKinematic = false;
		// The force is applied along the body's own axes, which now match launchTransform, so z
		// pushes along the launcher's forward.
		toLaunchObject.AddRelativeForce(force);
		
		// Moving the dart to the launcher's hierarchy root stops later loads, which reposition
		// launchTransform, from dragging the dart along.
		toLaunchObject.transform.parent = transform.root;
		
		if(!string.IsNullOrEmpty(onLaunchMessage))
			toLaunchObject.gameObject.SendMessage(onLaunchMessage,SendMessageOptions.DontRequireReceiver);
	}
	
	public void KnightLaunch(Vector3 force)
	{
		currentKnight.thisTransform.rotation = launchTransform.rotation;
		currentKnight.thisRigidbody.rotation = launchTransform.rotation;
		
		// Unlike DartLaunch, the knight receives a world-space force, so the local z force is
		// rotated by launchTransform first.
		force = launchTransform.TransformDirection(force);
		currentKnight.Launch(force);
		
		if(setLaunchedObjectAsCameraTarget)
		{
			MainController.gameCamera.target = currentKnight.transform;
		}
	}
}
