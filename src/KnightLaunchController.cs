/*
 * Runs the spoon launcher. The left and right buttons swing the active spoon around its Y axis,
 * and holding the launch button charges a 0-to-1 power meter. Releasing the button plays the
 * ogre's table hit, then the spoon's launch animation, and then launches the knight. While the
 * knight is not launched, Update handles aiming and passes through these flags in order: launching
 * (meter charging or waiting), launchOgreAnimLock (ogre hit playing), ogreDoneLaunchAnim (set by
 * OgreLaunchAnimComplete), doingLaunch (spoon animating). SpoonDoneLaunch then calls DoLaunch,
 * which sets launched. ResetKnightPosition clears these flags and seats the knight on the spoon;
 * it runs after a knight change and from SetSpoon when the knight is not launched.
 */
using UnityEngine;
using UnityEngine.UI;
public class KnightLaunchController : MonoBehaviour {
	public float rotSpeed = 5;
	public float spoonLaunchRotSpeed = 60;
	public float rotMultiplier = 25;
	public KnightController knight;
	public string[] knightResources;
	public SpoonController currentSpoon;
	public SpoonController[] availableSpoons;
	public int currentSpoonId;
	public float xInput;
	public float actualForce;
	public float launchInput;
	public int defaultView =1;
	/// <summary>
	/// Seconds the meter stays at full before it drops back to zero.
	/// </summary>
	public float zerMaxForceWaitTime = 0.15f;
	/// <summary>
	/// A launch force above this value reports a perfect launch to the golf level.
	/// </summary>
	public float perfectLaunchThreshold = 0.92f;
	public Transform cameraTarget;
	public Vector3 view0OfssetPosition = new Vector3(0, 0.3f,  0);
	public Vector3 view1OffsetPosition = new Vector3(0, 1, -0.3f);
	private Vector3 startSpoonRot;
	private Vector3 wSpoonRot;
	bool launching=false;
	public bool launched = false;
	bool doingLaunchAnimation = false;
	bool launchAnimationComplete = false;

	public Transform launchSystemRoot;

	public  UnityEngine.UI.Image powerBar;
	public Transform powerBarTr;
	public float powerBarMaxHeight;
	public  OgreController ogre;
	public Transform ogreLaunchTransform;
	public bool golfMode;


	public Transform startLaunchPosition;
	public Vector3 launchPosition;
	public Quaternion lauchRotation;
	public Transform currentLaunchTarget;
	public TrajectoryDrawer trajectory;
	public bool drawLine =false;
	public bool breakOnLaunch = false;

	public bool firstLaunch = false;

	public float currentSpoonYFloat;

	public Vector3 initialVelocity;

	void Awake(){
		// Static registration and event hooks, undone in OnDestroy.
		MainController.launchController = this;
		MainController.onActualPlayerKilled += PlayerKilled;
		MainController.onKnightChange += this.KnightChange;
		MainController.onGameLevelReset += GameLevelReset;
	}

	void Start () {
		actual_view = defaultView;
	}

	void  OnDestroy (){

		MainController.onActualPlayerKilled -= PlayerKilled;
		MainController.onKnightChange -= this.KnightChange;
		MainController.onGameLevelReset -= GameLevelReset;

		// Clears the static only if it still points at this instance, so another controller's
		// registration is not wiped.
		if(MainController.launchController == this){
			MainController.launchController = null;
		}
	}
	
	void  GameLevelReset (){

		// Without a golf level the whole reset is skipped.
		if(MainController.actualGolfLevel == null){
			return;
		}
		startLaunchPosition = MainController.actualGolfLevel.startLaunchPosition;

		firstLaunch = true;
		actualForce = 0;
		SetSpoon(currentSpoonId);
		GameGUIController.instance.UpdatePowerBar(actualForce);
		currentSpoonYFloat = 0;
	}

	public void  SetLaunchPosition (Vector3 pos, Quaternion rot){
		if(launchSystemRoot == null){
			return;
		}
		
		launchSystemRoot.position = pos;
		launchSystemRoot.rotation = rot;
		currentSpoonYFloat = 0;
	}

	public void KnightChange(KnightController newKnight){
		knight = newKnight;
		// Called by method name 0.1 s later, so renaming ResetKnightPosition breaks this call.
		Invoke("ResetKnightPosition",0.1f);
	}

	[ContextMenu("ResetKnight")]
	public void ResetKnightPosition(){
		if(!knight) { 
			return;
		}
				knight.ResetKnight(currentSpoon.launchTransform,true);
				launched =false;
				launching = false;
		maxForceReached =false;
		currentSpoon.ResetRotation();
		doingLaunchAnimation = false;
		launchAnimationComplete = false;
		launchOgreAnimLock = false;
		ogreDoneLaunchAnim = false;

		MainController.PlayerReset(knight);
		
		
		
		ogre.GoToLaunchPosition(ogreLaunchTransform.position, ogreLaunchTransform.rotation);
		if(currentLaunchTarget != null){
			// Setting the target's height to the root's height makes the look rotation yaw only.
			// For example, root (0,2,0) and target (10,7,10) give (10,0,10): a 45° turn with no
			// pitch.
			var targetPos = currentLaunchTarget.position;
			targetPos.y = launchSystemRoot.position.y;
			
			var lookVect = targetPos - launchSystemRoot.position;
			
			SetLaunchPosition(launchSystemRoot.position, Quaternion.LookRotation(lookVect));
			
		}

		// Reapplies the current view so the new knight gets its camera offsets.
		SelectView(actual_view);
		
		
	}
	/// <summary>
	/// Seconds the aim input has been held; it drives the speed-up of the swing below.
	/// </summary>
	float rotTime = 0;
	float zeroMaxForceTime = 0;
	bool maxForceReached = false;
	void Update () {
		
		if (!currentSpoon) {
			return;
		}

		if(!launched){
			if(xInput > 0.1f || xInput < -0.1f){
				rotTime += Time.deltaTime;
			}else{
				rotTime = 0;
			}
			// The swing speeds up the longer aim is held. With rotSpeed 5 and rotMultiplier 25,
			// the rate is 30 per second after 1 s and 105 per second after 2 s.
			currentSpoonYFloat += xInput * (rotSpeed + rotMultiplier * rotTime * rotTime) * Time.deltaTime;

			// Clamps the offset to spoonRotRange, with x as the minimum and y as the maximum, and
			// stops the swing sound at either end.
			if(currentSpoonYFloat > currentSpoon.spoonRotRange.y){
				currentSpoonYFloat = currentSpoon.spoonRotRange.y;
				currentSpoon.StopSound();
			}else if(currentSpoonYFloat < currentSpoon.spoonRotRange.x){
				currentSpoonYFloat = currentSpoon.spoonRotRange.x;
				currentSpoon.StopSound();
			}

			var realRotAmount = currentSpoon.spootYRotRoot.localEulerAngles;
			// Sets only the Y angle, as the spoon's start angle plus the offset; the other axes
			// keep their current local angles.
			realRotAmount.y = currentSpoon.startSpoonRot.y + currentSpoonYFloat;

			currentSpoon.spootYRotRoot.localRotation = Quaternion.Euler(realRotAmount);
			
			if(launchInput > 0 ){
				drawLine = true;
				// The first held frame only starts the charge at 0; the force begins to grow on
				// the next frame.
				if(!launching){

					launchCancelled = false;
					launching = true;
					actualForce = 0;
					if(Debug.isDebugBuild){
						Debug.Log("Begun Launching");
					}
				}else{
					if(actualForce < 1){
						// forceIncreaseSpeed is in units per second. For example, 0.5 reaches full
						// power in 2 s.
						actualForce  += currentSpoon.forceIncreaseSpeed * 1 * Time.deltaTime;
					}else{
						// At full, the meter holds for zerMaxForceWaitTime, then drops to 0 and
						// restarts its sound. It keeps cycling until the button is released.
						actualForce = 1;
						if(!maxForceReached){
							maxForceReached = true;
							zeroMaxForceTime = Time.time + zerMaxForceWaitTime;
							GuiSoundController.StopClip("Meter");
						}else{
							if(Time.time >= zeroMaxForceTime){
								actualForce = 0;
								maxForceReached = false;
								GuiSoundController.PlayClip("Meter");
							}
						}
					}
				}
			}else{
				// After release, the first frame starts the ogre's hit and sets the lock, and
				// while the lock is set neither branch runs. Once OgreLaunchAnimComplete clears
				// the lock, the next frame starts the spoon launch, and doingLaunch keeps it to
				// one call.
				if(launching)
				{

					if(!launchOgreAnimLock && !ogreDoneLaunchAnim){
						if(Debug.isDebugBuild){
							Debug.LogWarning("KnightLaunchController Calling Hit Anim on Ogre");
						}
						if(ogre){
							ogre.HitTable(1);
						}
						launchOgreAnimLock = true;
									
					}else if(!launchOgreAnimLock && !launchCancelled && !doingLaunch){
						if(Debug.isDebugBuild){
							Debug.Log("Doing Spoon Rot");
						}
						doingLaunch = true;
						SelectView(defaultView);
						currentSpoon.DoLaunch(SpoonDoneLaunch);
					}
				}
			}


			if(trajectory != null && drawLine && knight != null && knight.thisRigidbody != null){
				// The preview uses the launch speed the current charge would give: actualForce
				// times maxPower.
				trajectory.DrawTrajectory( currentSpoon.dischargePosTransform,  knight.thisRigidbody.mass, actualForce * currentSpoon.maxPower );
			}
		}

		// The bar keeps updating until SpoonDoneLaunch clears launching, including while the
		// animations play.
		if(launching){
			GameGUIController.instance.UpdatePowerBar(actualForce);
		}


		}
	bool doingLaunch = false;
	bool launchCancelled = false;
	public bool alwaysDrawTrajectory = false;
	float actualForceD;

	public void ResetSpoonRotation(){
		currentSpoonYFloat = 0;
	}

	void UpdateCurrentSpoonRotation(){
		var realRotAmount = currentSpoon.spootYRotRoot.localEulerAngles;
		realRotAmount.y = currentSpoon.startSpoonRot.y + currentSpoonYFloat;
		
		currentSpoon.spootYRotRoot.localRotation = Quaternion.Euler(realRotAmount);

	}
	
	/// <summary>
	/// Callback passed to the spoon's DoLaunch; it launches the knight unless the launch was
	/// cancelled.
	/// </summary>
	public void SpoonDoneLaunch(){
		if(Debug.isDebugBuild){
			Debug.Log("SpoonDoneLaunch");
		}
		launchAnimationComplete = true;
		launching = false;
		doingLaunchAnimation = false;
		if(!launchCancelled){

			DoLaunch();
		}
	}
	bool launchOgreAnimLock = false;
	bool ogreDoneLaunchAnim = false;
	
	/// <summary>
	/// Counts only while a launch is pending and the knight is not yet launched; calls at other
	/// times change nothing.
	/// </summary>
	public void OgreLaunchAnimComplete(){
		if(!launched && launching){
			launchOgreAnimLock = false;
			ogreDoneLaunchAnim  = true;
		}
	}
	
	void DoLaunch(){
		if(Debug.isDebugBuild){
			Debug.Log("DoLaunch");
		}
		SelectView(defaultView);
		// Launches along the spoon's launch-transform up vector with magnitude actualForce times
		// maxPower. For example, 0.8 with a maxPower of 1000 gives 800.
		knight.Launch(currentSpoon.launchTransform.up.normalized * (actualForce * currentSpoon.maxPower));
		launched = true;
		doingLaunch = false;

		if(actualForce > perfectLaunchThreshold && MainController.actualGolfLevel != null){
			MainController.actualGolfLevel.PerfectLaunch();
		}
		
		MainController.actualGolfLevel.Launch();
		if(AccellerometerController.instance){
			AccellerometerController.instance.Calibrate();
		}
		MainController.gameCamera.ToggleFlightRotationMode(true, knight.thisRigidbody);
		// Called by method name, one second after launch.
		Invoke("ResetOgrePosition", 1);
	}

	void ResetOgrePosition(){
		ogre.GoToRestPosition();
	}

	[ContextMenu("CycleSpoons")]
	public void  CycleSpoons (){

		// Wraps to the first spoon after the last one.
		currentSpoonId++;
		if(currentSpoonId >= availableSpoons.Length){
			currentSpoonId = 0;
		}
		

		SetSpoon(currentSpoonId);

		GuiSoundController.PlayClip("SpoonChange");
	}

	public void  SetSpoon (int id){

		if(currentSpoon != null){
			if(knight != null){
				// Unparents the knight, so that if it sits under the old spoon, SetActive(false)
				// does not hide it too.
				knight.transform.parent = null;
			}
			currentSpoon.gameObject.SetActive(false);
		}
		currentSpoon = availableSpoons[id];
		currentSpoonId = id;
		// The trajectory takes the new spoon's multiplier, and the old preview is cleared.
		trajectory.velocityMultiplier = currentSpoon.trajectoryCustomMultiplier;
		trajectory.ResetTrajectory();
		currentSpoon.gameObject.SetActive(true);
		
		if(!launched){
			ResetKnightPosition();

		}
	}

	public void  PlayerKilled (){
		
	}

	void AbortLaunch(){

		// Once the spoon's launch animation has started, the launch can no longer be aborted.
		if(doingLaunch){
			if(Debug.isDebugBuild){
				Debug.Log("Can't Abort launch, too late... ");
				}
			return;
		}

		if(Debug.isDebugBuild){
			Debug.LogError("AbortLaunch");
		}
		
		launching = false;
		launchInput = 0;



		launchOgreAnimLock = false;
		ogreDoneLaunchAnim = false;
		
		
		launchAnimationComplete = false;
		launching = false;
		doingLaunchAnimation = false;
		
		
		launchCancelled = false;

	}

	public void LaunchButtonDown() {

		// launching with launchInput 0 means the button was already released and the animations
		// are pending, so a new press cancels the launch. Otherwise the press starts a charge.
		if( launching && launchInput == 0){
			if(!doingLaunch){
				launchCancelled = true;
				AbortLaunch();
				ogre.StopHandHitAnimation();
				GuiSoundController.PlayClip("LaunchAbort");
			}else{
				if(Debug.isDebugBuild){
					Debug.Log("Can't Abort launch, too late... ");
				}
			}
		}else{
			// A charge does not start while the ogre's hit or a launch animation is in progress.
			if(!launchOgreAnimLock && !doingLaunchAnimation){
				launchInput = 1;
				GuiSoundController.PlayClip("Meter");
			}
		}
		}

	public  void LaunchButtonUp() {
		if(launching){
			launchInput = 0;
			GuiSoundController.StopClip("Meter");
			// Stores the released force for the previous-launch marker on the power bar.
			GameGUIController.instance.SetPrevLaunchBar(actualForce);
		}
		
		}

	/// <summary>
	/// Leaving the button while it is still held aborts the charge without launching.
	/// </summary>
	public void LaunchButtonExit() {
		if(launching){
			if(launchInput > 0){
				if(!doingLaunch){
					GuiSoundController.StopClip("Meter");
					AbortLaunch();
				}else{
					if(Debug.isDebugBuild){
						Debug.Log("Can't Abort launch, too late... ");
					}
				}
			}
		}
		}
	
	public void  LeftButtonDown (){
		// xInput is -1 for left, 1 for right and 0 when released, and it is read by Update each
		// frame.
		xInput = -1;

		currentSpoon.PlaySound();
	}
	
	public void  LeftButtonUp (){
		xInput = 0;
		currentSpoon.StopSound();
	}
	
	public void  RightButtonDown (){
		xInput = 1;
		currentSpoon.PlaySound();
	}
	
	public void  RightButtonUp (){
		xInput = 0;
		currentSpoon.StopSound();
	}

	int actual_view;
	/// <summary>
	/// View 1 uses view1OffsetPosition, hides the bubble panel and shows the trajectory. View 0
	/// uses view0OfssetPosition and shows the trajectory only if alwaysDrawTrajectory is set. View
	/// 2 only lowers cameraOffsetVector. Any other value changes nothing.
	/// </summary>
	public void  SelectView (int view){
		
		Debug.Log("SelectView     Received state is: " + view +  " while actual view is: " + actual_view);
		
		if(knight == null) {
			return;
		}

		
		if (view == 1){
			knight.cameraOffsetVector = new Vector3(0, 0, 0);
			actual_view = 1;
			knight.cameraPosOffset = view1OffsetPosition;
			GameGUIController.instance.bubbleGUI.HidePanel();
			drawLine = true;
		}else if (view == 0){
			knight.cameraOffsetVector = new Vector3(0, 0, 0);
			actual_view = 0;
			knight.cameraPosOffset = view0OfssetPosition;
			drawLine = alwaysDrawTrajectory;
			if(!alwaysDrawTrajectory){
				trajectory.ResetTrajectory();
			}
		}else if (view == 2){
			actual_view = 2;
			knight.cameraOffsetVector = new Vector3(0, -2.0f, 0);
		}
		}
	
	public void  SwitchView (){
	
		// Toggles between views 0 and 1; from view 2 it does nothing.
		if (actual_view == 1){
			
			SelectView(0);
		}else if (actual_view == 0){
			
			SelectView(1);
		}

}

	public void SetLaunchTarget(Transform target){
		currentLaunchTarget = target;
		}




}
