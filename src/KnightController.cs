/*
 * Runs one launchable knight character through a loop: it waits on a launch pad, flies as a
 * physics ragdoll, lands, lies knocked down, gets up, and can die from hazards, fire, water or
 * soup. ResetKnight clears the shared flags and puts the knight on the pad. Launch then turns the
 * ragdoll on and swaps thisRigidbody to the ragdoll root. Each Update reads velocity, eases a
 * camera target for the local player and detects touchdown, then calls StateUpdate, which moves
 * KnockedDown to GettinUp to OnGround. Inside this class every state change goes through SetState,
 * which notifies onChangeState and applies the per-state camera settings.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class KnightController : MonoBehaviour
{
	/// <summary>
	/// Compared for exact equality with Time.timeScale in Die. Only when the two match and
	/// slowDownTimeAtSpeed is set does death lerp time back to 1.
	/// </summary>
	public float minTimeScale = 0.1f;
	/// <summary>
	/// Update uses this speed to split its two cases. Above it the camera follows the velocity
	/// direction and all touchdown timers reset; at or below it the one-second touchdown timer
	/// runs.
	/// </summary>
	public float movementVelocityMagnitudeThreshold = 1f;
	/// <summary>
	/// FixedUpdate multiplies this by the accelerometer x value along the camera's right axis. For
	/// example, input 0.5 with a value of 10 pushes 5 units of force sideways on each physics step.
	/// </summary>
	public float horizontalForce = 10f;
	public float ragdollFollowLerpSpeed = 10f;
	public float ragdollFollowRotLerpSpeed = 5f;
	/// <summary>
	/// Scaled by unscaled delta time, so camera easing keeps its speed during slow motion. For
	/// example, 5 × 0.02 s moves the target a tenth of the remaining way in one frame.
	/// </summary>
	public float cameraTgtLerpSpeed = 5f;
	public float cameraTgtRotLerpSpeed = 5f;
	/// <summary>
	/// AddTorque draws a fresh random magnitude between minLaunchTorque and this value on each
	/// frame of the torque window.
	/// </summary>
	public float maxLaunchTorque = 500f;
	public float minLaunchTorque = 100f;
	/// <summary>
	/// Impact speed above which OnCollisionEnter lowers health by the whole impact speed and
	/// detaches the accessories. For example, an impact of 12 against a threshold of 10 drops
	/// health from 10 to -2.
	/// </summary>
	public float accessoryDetachOnCollisionGreaterThan = 10f;
	/// <summary>
	/// Refilled from maxHealth only in FirstSetup; ResetKnight does not restore it.
	/// </summary>
	public float health = 10f;
	public float maxHealth = 10f;
	public float cameraDistance_launch = 3f;
	public float cameraHeight_launch = 1.3f;
	public float cameraDistance_flight = 3f;
	public float cameraHeight_flight = 1.3f;
	public float cameraDistance_landed = 3f;
	public float cameraHeight_landed = 1.3f;
	public float cameraRotLerp_regular = 3f;
	public float cameraRotLerp_landed = 0.4f;
	public float landingTimeScale = 0.1f;
	/// <summary>
	/// The capsule added to the ragdoll is enabled only while speed is above this value.
	/// </summary>
	public float megaColliderSpeedThreshold = 1f;
	/// <summary>
	/// Awake writes this value into the resistance of every BodyPart under the knight.
	/// </summary>
	public float baseBPResistance = 100f;
	/// <summary>
	/// Layer name given to every transform under the biped ragdoll 0.1 s after Awake.
	/// </summary>
	public string ragdollCollidersLayer = "Player";
	public Animator thisAnimator;
	public KnightState currentState;
	public Rigidbody thisRigidbody;
	public Transform thisTransform;
	/// <summary>
	/// Scaled per axis by a direction vector, not rotated. For example, direction (0,0,1) times
	/// offset (0,2,-3) gives (0,0,-3), so only the z part survives.
	/// </summary>
	public Vector3 cameraOffsetVector;
	public Transform cameraTargetTr;
	public bool invertCameraRotAtSpeed;
	public bool slowDownTimeAtSpeed;
	public bool dead;
	public bool setLandedCameraPosOffset;
	public Vector3 landedCameraPosOffset;
	public ParticleSystem deathEffect_1;
	public ParticleSystem onFireEffect;
	public ParticleSystem waterSplash;
	public ParticleSystem waterStaySplash;
	public ParticleSystem soupSplash;
	public ParticleSystem soupStaySplash;
	public Transform fireHolder;
	public Transform deathEffectHolder;
	public Buoyancy buoyancy;
	/// <summary>
	/// Refreshed each Update from the ragdoll root while one is followed, otherwise from
	/// thisRigidbody.
	/// </summary>
	public Vector3 currentVelocity;
	public float currentVelocityMagnitude;
	public LayerMask groundCheckLayerMask;
	/// <summary>
	/// Launch and AddForce set this and ResetKnight clears it. While it is false and the knight has
	/// a parent, Update pins the knight to the parent's origin.
	/// </summary>
	private bool launchedCheck;
	/// <summary>
	/// Update's touchdown check clears this once, and that clearing is what lets Landed run a
	/// single time per launch.
	/// </summary>
	public bool flying;
	public Biped bipedRagdoll;
	/// <summary>
	/// When non-empty, ToggleRagdoll switches only these parts instead of the whole biped.
	/// </summary>
	public BodyPart[] bodyPartsToRagdoll;
	/// <summary>
	/// Launch sets this. TNT, drums, score triggers, finishing the level and some ground objects
	/// clear it. If it is still set when GetUp_2 or ResetKnight checks it, the level counts a
	/// pointless launch.
	/// </summary>
	private bool pointlessLaunch;
	/// <summary>
	/// Chooses how the camera target is placed when the knight is slow: from the knight's facing
	/// when true, from the last movement direction when false.
	/// </summary>
	public bool forwardBasedRot = true;
	public float inFlightMoveInput;
	public Transform ragdollChainRoot;
	private Quaternion ragdollChainRootStartRot;
	private Vector3 ragdollChainRootStartPos;
	public bool applyBodyPhysicsMaterial;
	public PhysicMaterial bodyPhysicMaterial;
	private BodyPart[] bodyParts;
	public KnightAccessory[] accessories;
	/// <summary>
	/// Offset used for the slow camera target when forwardBasedRot is set. Its horizontal part is
	/// rotated with the knight and its y part is added in world space. Landed may replace it with
	/// landedCameraPosOffset.
	/// </summary>
	public Vector3 cameraPosOffset;
	public KnightCameraInfo[] cameraSettings;
	/// <summary>
	/// HitAtPart ignores pokes while this is false. It becomes true only in GetUp_2 and goes back
	/// to false on reset.
	/// </summary>
	public bool fingerHittable;
	/// <summary>
	/// Local point on the ragdoll root where FixedUpdate places the knight's own transform while
	/// following it.
	/// </summary>
	public Vector3 followObjectOffset = new Vector3(0f, 0.5f, 0f);
	/// <summary>
	/// Local axis of the torque; AddTorque converts it to world space through the rigidbody's
	/// transform each frame.
	/// </summary>
	public Vector3 launchTorqueVector = new Vector3(1f, 0f, 0f);
	/// <summary>
	/// Length in seconds, measured on scaled time from launchTime, of the window in which AddTorque
	/// keeps spinning the body.
	/// </summary>
	public float addTorqueAtLaunchTime = 1f;
	/// <summary>
	/// Called only on real state changes; OnDestroy clears it.
	/// </summary>
	public Action<KnightState> onChangeState;
	private OgreTalkController ogreTalk;
	public Transform bubbleOrigin;
	private Renderer[] renderers;
	public Phrases getUpPhrases;
	public Phrases idlePhrases;
	/// <summary>
	/// Guards FirstSetup, so Awake and ResetKnight can both call it and it runs once.
	/// </summary>
	private bool settedUP;
	private float total_mass;
	/// <summary>
	/// Start of the 7-second cycle that shows idle phrases while the knight sits on the launch pad.
	/// </summary>
	private float onLaunchPadTime;
	private float landedCheckTime;
	/// <summary>
	/// Deadline set one second after the knight first drops below the movement threshold.
	/// </summary>
	private float touchDownCheckTime;
	/// <summary>
	/// Becomes true once speed has stayed below the threshold past touchDownCheckTime; any faster
	/// frame clears it.
	/// </summary>
	private bool touchDownCheck;
	private bool touchDownChecking;
	private bool landedChecking;
	private bool landedChecking_2;
	private float act_time;
	public float timeThreshold;
	/// <summary>
	/// Last movement direction. The slow camera falls back to it when forwardBasedRot is off.
	/// </summary>
	private Vector3 lastVelDir;
	private bool tckt;
	public bool invertCameraRotAtLanding;
	public Transform default_offsetPos;
	public bool setConstantRigidbodyStartPosition;
	public bool debugAccelerometer;
	private bool _isLocalPl;
	public bool forceHandleCamera;
	private bool landed;
	/// <summary>
	/// Makes the level's landing report and pointless-launch count happen once per reset cycle.
	/// </summary>
	private bool firstValidLandingCheck;
	/// <summary>
	/// Blocks GetUp from running twice. ResetKnight and KnockDown clear it.
	/// </summary>
	private bool gettingUp;
	public Rigidbody[] rigidbodies;
	/// <summary>
	/// Local positions of the gathered rigidbodies, captured in FirstSetup.
	/// </summary>
	public Vector3[] rigidStartPositions;
	public Buoyancy[] buoyancies;
	/// <summary>
	/// Scaled time of the last Launch. Touchdown needs 0.5 s past it, and it also bounds the torque
	/// window.
	/// </summary>
	private float launchTime;
	private bool bipedCollisionCheck;
	/// <summary>
	/// Ragdoll root while the full-biped ragdoll is active. It is the source of velocity and the
	/// target that FixedUpdate follows.
	/// </summary>
	private Transform toSyncPos;
	public bool addCapsuleToRagdoll;
	public CapsuleCollider refCapsule;
	private CapsuleCollider addedCapsuleColl;
	public bool onFire;
	/// <summary>
	/// Parent the fire effect returns to whenever burning ends.
	/// </summary>
	private Transform onFireOriginalRoot;
	/// <summary>
	/// Update skips touchdown detection while this is set.
	/// </summary>
	private bool impaled;
	public float maxStamina = 100f;
	public bool inSoup;
	public bool breakWhenInWater;
	public bool inWater;
	/// <summary>
	/// Set by ForkHit; it suppresses touchdown until the delayed Die.
	/// </summary>
	private bool forkHit;
	public bool disableFloorTriggerDeath;
	private KnightSoundController knightSoundController;
	private HittableObject hitObj;
	/// <summary>
	/// Unscaled time of the last handled trigger. OnTriggerEnter handles at most one trigger per
	/// second, counted across all triggers.
	/// </summary>
	private float lastTriggerEnterTime;
	private List<BodyPartHitInfo> bpHitInfos;
	public float stamina;
	public float knockDownTime = 2f;
	/// <summary>
	/// x scales the hit force itself, and y scales an extra upward push equal to the hit's
	/// magnitude.
	/// </summary>
	public Vector2 knockDownForceMod = new Vector2(1f, 1.5f);
	/// <summary>
	/// Earliest realtimeSinceStartup at which a knocked-down knight may get up.
	/// </summary>
	private float knockDownUpTime;
	/// <summary>
	/// Keeps its value between frames, so when neither Update branch assigns it, the camera keeps
	/// easing toward the previous target.
	/// </summary>
	private Vector3 tgtCameraPosition = Vector3.zero;
	/// <summary>
	/// True while the accessories are attached. It keeps DetachAccessories and ResetAccessories
	/// from running twice in a row.
	/// </summary>
	private bool accessoriesStatus;
	
	#region Unity methods
	
	void Awake()
	{
		// FirstSetup caches the components and setup data the rest of the code relies on.
		FirstSetup();

		renderers = gameObject.GetComponentsInChildren<Renderer>();
		SetBPResistance();

		// Delayed with Invoke. A CancelInvoke from OnDisable or ResetKnight within that 0.1 s
		// drops the layer change.
		Invoke("SetLayers", 0.1f);
	}
	
	void SetLayers()
	{
		if (bipedRagdoll)
		{
			// GetComponentsInChildren includes the biped root itself, so the root is moved to the
			// layer too.
			Transform[] ragdollTransforms = bipedRagdoll.transform.GetComponentsInChildren<Transform>();
			for (int i = 0; i < ragdollTransforms.Length; i++)
			{
				ragdollTransforms[i].gameObject.layer = LayerMask.NameToLayer(ragdollCollidersLayer);
			}
		}
	}
	
	void SetBPResistance()
	{
		BodyPart[] parts = gameObject.GetComponentsInChildren<BodyPart>();
		if (parts != null)
		{
			for (int i = 0; i < parts.Length; i++)
			{
				parts[i].resistance = baseBPResistance;
			}
		}
	}

	private void ToggleRenderers(bool visible)
	{
		if (renderers != null)
		{
			for (int i = 0; i < renderers.Length; i++)
			{
				renderers[i].enabled = visible;
				SkinnedMeshRenderer skinnedRenderer = renderers[i] as SkinnedMeshRenderer;
				if (skinnedRenderer != null)
				{
					skinnedRenderer.updateWhenOffscreen = true;
					skinnedRenderer.updateWhenOffscreen = false;
				}
			}
		}
	}
	
	private void FirstSetup()
	{
		// ragdollChainRoot and the Animator are used without null checks below, so both must
		// exist.
		if (settedUP)
		{
			return;
		}
		settedUP = true;
		
		knightSoundController = gameObject.GetComponentInChildren<KnightSoundController>();
		
		ragdollChainRootStartRot = ragdollChainRoot.localRotation;
		ragdollChainRootStartPos = ragdollChainRoot.localPosition;
		
		if (thisRigidbody == null)
		{
			thisRigidbody = rigidbody;
		}
		
		if (thisAnimator == null)
		{
			thisAnimator = gameObject.GetComponent<Animator>();
		}
		
		if (thisTransform == null)
		{
			thisTransform = transform;
		}
		
		bodyParts = gameObject.GetComponentsInChildren<BodyPart>();

		if (bodyPhysicMaterial != null && applyBodyPhysicsMaterial)
		{
			for (int i = 0; i < bodyParts.Length; i++)
			{
				bodyParts[i].wantedPhysicMaterial = bodyPhysicMaterial;
			}
		}
		
		
		if (accessories != null)
		{
			for (int i = 0; i < accessories.Length; i++)
			{		
				// Each accessory records its local pose and parent here; Reset later restores
				// them.
				accessories[i].Setup();
			}
			accessoriesStatus = true;
		}
		
		SetupBuoyancy();
		if (rigidbodies != null)
		{
			rigidStartPositions = new Vector3[rigidbodies.Length];
			for (int i = 0; i < rigidbodies.Length; i++)
			{
				rigidStartPositions[i] = rigidbodies[i].transform.localPosition;
			}	
		}
		
		health = maxHealth;
		// Sets the animator's Health parameter to the full ratio of 1.
		thisAnimator.SetFloat("Health", health / maxHealth);
		
		if (ogreTalk == null)
		{
			ogreTalk = FindObjectOfType<OgreTalkController>();
		}
	}
	
	public void CameraSetup()
	{
		// Only the local player owns a camera target. Any earlier target object is destroyed
		// before a new one is made.
		if (IsLocalPlayer())
		{
			if (cameraTargetTr != null)
			{
				Destroy(cameraTargetTr.gameObject);
			}
			cameraTargetTr = new GameObject().transform;
			cameraTargetTr.gameObject.name = "tgt_Tr_" + gameObject.name;

			// Unlike Update, this places the target at the raw offset, not the direction-scaled
			// one.
			cameraTargetTr.position = thisTransform.position + cameraOffsetVector;
			cameraTargetTr.rotation = thisTransform.rotation;		
		}
	}
	
	void Start()
	{
		// Every knight reads the same effect objects from the scene's shared effects controller,
		// so the knights share these particle systems.
		deathEffect_1 = SceneEffectsController.instance.deathEffect_1;
		onFireEffect = SceneEffectsController.instance.onFireEffect;
		waterSplash = SceneEffectsController.instance.waterSplash;
		waterStaySplash = SceneEffectsController.instance.waterStaySplash;
		
		soupSplash = SceneEffectsController.instance.soupSplash;
		soupStaySplash = SceneEffectsController.instance.soupStaySplash;
	}
	
	void OnDisable()
	{
		// Stops any pending Die, GetUp_2, DisableRagdoll or SetLayers. This includes the
		// deactivation done inside Die.
		CancelInvoke();

		if (IsLocalPlayer())
		{
			if (waterStaySplash)
			{
				waterStaySplash.gameObject.SetActive(false);
			}
			if (soupStaySplash)
			{
				soupStaySplash.gameObject.SetActive(false);
			}		
		}		
	}
	
	void OnDestroy()
	{
		if ( accessories != null)
		{
			for (int i = 0; i < accessories.Length; i++)
			{
				// Detached accessories have no parent, so destroying the knight would leave them
				// behind; they are destroyed here. Connected ones go down with the hierarchy.
				if (!accessories[i].connected)
				{
					GameObject.Destroy(accessories[i].accessoryTransform.gameObject);
				}
			}
		}
		
		if (cameraTargetTr != null)
		{
			Destroy(cameraTargetTr.gameObject);
		}
		
		if (bipedRagdoll != null)
		{
			bipedRagdoll.onCollisionEnterEvent -= onBipedCollision;
		}
		onChangeState = null;
	}
	
	public void ResetKnight(Transform launchTransform, bool forLaunch = true)
	{
		// Cancels pending Die or GetUp_2 calls from the previous attempt so they cannot fire on
		// the fresh knight.
		CancelInvoke();
		
		if (!settedUP)
		{
			FirstSetup();
		}
		
		if (IsLocalPlayer())
		{
			GameGUIController.instance.bubbleGUI.HidePanel();
			GameController.instance.ForceTimeScale(1f);
			MainController.gameCamera.enabled = true;
			// The last launch is counted as pointless here only if nothing scored and GetUp_2 had
			// not already counted it.
			if (pointlessLaunch && launchedCheck)
			{
				MainController.actualGolfLevel.AddPointlessLaunch();
				pointlessLaunch = false;
			}
		}
		ToggleRenderers(true);
		ClearHitBodyParts();
		// Switches off the ragdoll before the own rigidbody is made kinematic, so the knight is
		// driven by animation again.
		ToggleRagdoll(false);
		if (thisRigidbody == null)
		{
			thisRigidbody = rigidbody;
		}
		thisRigidbody.isKinematic = true;
		
		if (onFire)
		{
			onFireEffect.transform.parent = onFireOriginalRoot;
			onFire = false;
			onFireEffect.Stop();
			onFireEffect.gameObject.SetActive(false);
		}
		
		if (waterStaySplash != null)
		{
			if (waterStaySplash.gameObject.activeInHierarchy)
			{
				waterStaySplash.gameObject.SetActive(false);
				waterStaySplash.transform.parent = null;
				waterStaySplash.Stop();
			}
		}	
		
		if (thisAnimator == null)
		{
			thisAnimator = gameObject.GetComponent<Animator>();
		}
		// The animator stays off while the transform is moved and the flags are cleared; it is
		// turned back on further down.
		thisAnimator.enabled = false;
		
		if (!thisTransform)
		{
			Debug.LogError("No Transform ", this);
			thisTransform = transform;
		}
		
		// A launch resets the knight as a child of the launch transform at its local origin.
		// Otherwise it is placed free in world space at the launch transform's pose.
		if (forLaunch)
		{
			thisTransform.parent = launchTransform;
			thisTransform.localPosition = Vector3.zero;
			thisTransform.localRotation = Quaternion.identity;
		}
		else
		{
			thisTransform.parent = null;
			thisTransform.position = launchTransform.position;
			thisTransform.rotation = launchTransform.rotation;		
		}
		
		tckt = false;
		forkHit = false;
		gettingUp = false;
		landed = false;
		dead = false;
		inWater = false;
		inSoup = false;
		landedChecking = false;
		touchDownChecking = false;
		landedChecking_2 = false;
		flying = false;
		impaled = false;
		launchedCheck = false;
		pointlessLaunch = false;
		firstValidLandingCheck = false;
		gameObject.SetActive(true);
		ResetAccessories();
		
		fingerHittable = false;
		
		thisAnimator.enabled = true;
		
		stamina = maxStamina;
		// Each animator flag is cleared only if it is set, then IsControlled is triggered. Launch
		// resets that trigger.
		if (thisAnimator.GetBool("Swimming"))
		{
			thisAnimator.SetBool("Swimming", false);
		}	
		if (thisAnimator.GetBool("IsRagdoll"))
		{
			thisAnimator.SetBool("IsRagdoll", false);
		}
		if (thisAnimator.GetBool("Flying"))
		{
			thisAnimator.SetBool("Flying", false);
		}
		if (thisAnimator.GetBool("Running"))
		{
			thisAnimator.SetBool("Running", false);
		}
		thisAnimator.SetTrigger("IsControlled");
		
		// onLaunchPadTime starts the idle phrase cycle in StateUpdate.
		if (forLaunch)
		{
			SetState(KnightState.OnLaunchPad);
			onLaunchPadTime = Time.time;
		}
		else
		{
			SetState(KnightState.Idle);
		}
		
		MimicBiped mimicBiped = gameObject.GetComponent<MimicBiped>();
		if (mimicBiped != null && mimicBiped.target != null)
		{
			mimicBiped.target = null;
		}
		
		// The local pose is zeroed a second time, after SetState and the MimicBiped cleanup.
		if (forLaunch)
		{
			thisTransform.localPosition = Vector3.zero;
			thisTransform.localRotation = Quaternion.identity;
		}
	}
	
	private void SetState(KnightState state)
	{
		// Setting the same state again does nothing, so listeners and camera settings react only
		// to real changes.
		if (currentState != state)
		{
			currentState = state;
			if (onChangeState != null)
			{
				onChangeState(currentState);
			}
			UpdateCamera();
		}
	}
	
	private void UpdateCamera()
	{
		if (!IsLocalPlayer() && !forceHandleCamera)
		{
			return;
		}
		if (cameraSettings != null)
		{
			// Each matching entry is applied in order, so with duplicate states the last one wins.
			// A state with no entry leaves the camera distance and height as they were.
			for (int i = 0; i < cameraSettings.Length; i++)
			{
				if (cameraSettings[i].knightState == currentState)
				{
					MainController.gameCamera.distance = cameraSettings[i].cameraDistance;
					MainController.gameCamera.height = cameraSettings[i].cameraHeight;
				}
			}
		}
	}
	
	void Update()
	{
		Debug.DrawRay(transform.position, Vector3.up);
		
		// Retries the rigidbody lookup and skips the rest of this frame.
		if (thisRigidbody == null)
		{
			thisRigidbody = rigidbody;
			return;
		}
		
		CheckHitBodyParts();
		if (!launchedCheck && thisTransform.parent != null)
		{
			// Before launch, any drift from the parent's origin larger than 1 mm is snapped back.
			if (thisTransform.localPosition.magnitude > 0.001f)
			{
				thisTransform.localPosition = Vector3.zero;
				thisTransform.localRotation = Quaternion.identity;
			}
		}
		
		if (toSyncPos != null)
		{
			currentVelocity = toSyncPos.rigidbody.velocity;
		}
		else
		{
			currentVelocity = thisRigidbody.velocity;
		}
		
		currentVelocityMagnitude = currentVelocity.magnitude;

		// Resets to identity each frame. If no branch below sets it, the camera rotation eases
		// toward identity for that frame.
		Quaternion tgtCameraRot = Quaternion.identity;
		
		// Cap collider
		if (addedCapsuleColl != null)
		{
			if (currentVelocityMagnitude > megaColliderSpeedThreshold)
			{
				addedCapsuleColl.enabled = true;
			}
			else
			{
				addedCapsuleColl.enabled = false;		
			}
		}
		
		if (currentVelocityMagnitude > movementVelocityMagnitudeThreshold)
		{
			lastVelDir = currentVelocity.normalized;
			if (IsLocalPlayer() && !GameController.gamePaused)
			{
				if (toSyncPos != null)
				{
					tgtCameraPosition = toSyncPos.position + Vector3.Scale(currentVelocity.normalized, cameraOffsetVector);
				}				
				else
				{
					tgtCameraPosition = thisTransform.position + Vector3.Scale(currentVelocity.normalized, cameraOffsetVector);
				}
				if (!invertCameraRotAtSpeed)
				{
					tgtCameraRot = Quaternion.LookRotation(currentVelocity.normalized);
				}				
				else
				{
					tgtCameraRot = Quaternion.Inverse(Quaternion.LookRotation(currentVelocity.normalized));
				}
				lastVelDir = currentVelocity.normalized;
			}
			
			// Any fast frame clears all touchdown progress, so landing needs one continuous second
			// of slow movement.
			landedChecking = false;
			touchDownChecking = false;
			landedChecking_2  = false;
			touchDownCheck = false;
		}
		else
		{
			// The None state set by Disappear skips touchdown and camera logic entirely.
			if (currentState != KnightState.None)
			{
				// Liquid, impalement and fork states keep the knight from being treated as landed.
				if (!inWater && !impaled && !forkHit)
				{
					if (!touchDownCheck)
					{
						// Works in two steps on scaled time. For example, if speed drops at t=3.0
						// the deadline becomes 4.0, and the first slow frame after 4.0 sets
						// touchDownCheck.
						if (!touchDownChecking)
						{
							touchDownChecking = true;
							touchDownCheckTime = Time.time + 1f;
						}
						else if (Time.time > touchDownCheckTime)
						{
							touchDownCheck = true;
						}
					}
					
					if (forkHit)
					{
						ToggleRagdoll(false);
					}	
					
					// Needs a real launch, a still-set flying flag and 0.5 s since launch.
					// Clearing flying means Landed runs only once.
					if (touchDownCheck && launchedCheck && flying && Time.time > launchTime + 0.5f)
					{
						flying = false;
						Landed();
					}	
					
				}
				if (IsLocalPlayer() && !GameController.gamePaused)
				{
					if (forwardBasedRot)
					{
						// The horizontal offset is rotated by the knight, and the height is added
						// on world up, so tilting the knight does not move the camera's height
						// offset.
						Vector3 originalPos = cameraPosOffset;
						originalPos.y = 0;
						Vector3 newPos = thisTransform.TransformPoint(originalPos);
						newPos.y = newPos.y + cameraPosOffset.y;
						
						tgtCameraPosition = newPos + Vector3.Scale(thisTransform.forward.normalized, cameraOffsetVector);
						
						if (invertCameraRotAtLanding && landed)
						{
							tgtCameraRot = Quaternion.Inverse(Quaternion.LookRotation(thisTransform.forward.normalized));	
						}
						else
						{
							tgtCameraRot = Quaternion.LookRotation(thisTransform.forward.normalized);		
						}
					}
					else
					{
						// Before any movement has been recorded, the knight's facing stands in for
						// the direction.
						if (lastVelDir == Vector3.zero)
						{
							lastVelDir = thisTransform.forward.normalized;
						}
						tgtCameraPosition = thisTransform.position + Vector3.Scale(lastVelDir, cameraOffsetVector);
						
						if (!invertCameraRotAtLanding)
						{
							tgtCameraRot = Quaternion.LookRotation(lastVelDir);	
						}				
						else
						{
							tgtCameraRot = Quaternion.Inverse(Quaternion.LookRotation(lastVelDir));
						}
					}
				}
			}
			else
			{
				tckt = false;
			}
		}
		
		if (IsLocalPlayer() && cameraTargetTr != null)
		{
			// Unscaled delta time keeps the camera target moving while time is slowed.
			cameraTargetTr.position = Vector3.Slerp(cameraTargetTr.position, tgtCameraPosition, Time.unscaledDeltaTime * cameraTgtLerpSpeed);
			cameraTargetTr.rotation = Quaternion.Slerp(cameraTargetTr.rotation, tgtCameraRot,  Time.unscaledDeltaTime * cameraTgtRotLerpSpeed);
		}

	
		// Runs after the landing check, so a knight that lands this frame is handled as
		// KnockedDown right away.
		StateUpdate();
	}
	
	public void LateUpdate()
	{
	}
	
	private void StandUp()
	{
		bipedRagdoll.GetUp(1f);
	}
	
	private void GetAccerometerInput()
	{
		if (AccellerometerController.instance != null)
		{
			// Reads only the x axis. If no controller exists, the previous input value is kept.
			inFlightMoveInput = AccellerometerController.instance.GetValue().x;	
		}
	}
	
	public bool IsLocalPlayer()
	{
		// Recomputed on every call by comparing with the knight MainController currently tracks.
		_isLocalPl = MainController.actualKnight == this;
		return _isLocalPl;
	}
	
	void FixedUpdate()
	{
		if (IsLocalPlayer() && (currentState == KnightState.Flying))
		{
			// Steering input applies only while flying is set; otherwise it is zeroed before the
			// force is added.
			if (flying)
			{
				GetAccerometerInput();
			}
			else
			{
				inFlightMoveInput = 0f;
			}
			Vector3 camRight = MainController.gameCamera.transform.right;
			thisRigidbody.AddForce(horizontalForce * inFlightMoveInput * camRight);
		}
		
		// Runs in the physics step, so the knight's own transform follows the active full ragdoll
		// at followObjectOffset, except in water.
		if (toSyncPos != null  && bipedRagdoll != null && bipedRagdoll.isRagdoll && launchedCheck && !inWater)
		{
			thisTransform.position = toSyncPos.TransformPoint(followObjectOffset);
			thisTransform.rotation = toSyncPos.rotation;
		}
	}
	
	private void StateUpdate()
	{
		switch(currentState)
		{
		case KnightState.KnockedDown:
			// Waits for both the knock-down time and a near-still ragdoll; if it keeps moving,
			// getting up waits too.
			// A knight without a biped waits on its own body.
			if ((bipedRagdoll == null || bipedRagdoll.ragdoll != null) && Time.realtimeSinceStartup > knockDownUpTime)
			{
				// For example, with knockDownTime 2, a knockdown at realtime 10 s cannot end
				// before 12 s, and after that only on a frame when speed is below 0.2.
				if ((bipedRagdoll != null ? bipedRagdoll.ragdoll.rigidbody : thisRigidbody).velocity.magnitude < 0.2f)
				{
					GetUp();
				}
			}
			break;
		case KnightState.GettinUp:
			// Moves on to OnGround once layer 0 of the animator is playing the Idle state.
			AnimatorStateInfo stateInfo = thisAnimator.GetCurrentAnimatorStateInfo(0);
			if (stateInfo.IsName("Idle"))
			{
				SetState(KnightState.OnGround);
			}
			break;
		case KnightState.OnLaunchPad:
			// Every 7 s of scaled time the timer restarts. A 5-second phrase bubble shows unless
			// the launch line is being drawn.
			if (Time.time > onLaunchPadTime + 7f)
			{
				onLaunchPadTime = Time.time;	
				if(bubbleOrigin != null && !MainController.launchController.drawLine)
				{
					GameGUIController.instance.bubbleGUI.ShowBubble(bubbleOrigin, idlePhrases.GetPhrase(), 5f);
				}
			}
			break;
			
		case KnightState.InWater:
			break;
		}	
	}
	
	
	#endregion
	
	#region Public Methods
	
	public void Die()
	{
		if (Debug.isDebugBuild)
		{
			Debug.Log("KnightController Die");
		}
		
		// The dead flag makes repeated calls harmless; ResetKnight clears it again.
		if (!dead)
		{
			if (deathEffect_1 != null)
			{
				deathEffect_1.transform.position = deathEffectHolder.position;
				deathEffect_1.gameObject.SetActive(true);
				deathEffect_1.Play();
				
				// The death sound plays only when the shared death effect exists.
				knightSoundController.DieSound();
			}
			
			if (slowDownTimeAtSpeed && Time.timeScale == minTimeScale)
			{
				GameController.instance.LerpTimeScale(1f, false, 1f);
			}
			
			thisAnimator.SetBool("Flying", false);
			// Deactivating the object triggers OnDisable, which cancels any other pending Invoke,
			// such as a second queued Die.
			gameObject.SetActive(false);
			MainController.PlayerKilled(this);
			dead = true;
			
			if (onFire)
			{
				onFireEffect.transform.parent = onFireOriginalRoot;
				onFire = false;
				onFireEffect.Stop();
				onFireEffect.gameObject.SetActive(false);
			}
	
			// Water and soup are torn down separately, with buoyancy off, Swimming cleared and the
			// splashes stopped and detached.
			if (inWater)
			{
				ToggleBuoyancy(false);
				inWater = false;
				thisAnimator.SetBool("Swimming", false);
				if (waterSplash != null)
				{
					waterSplash.gameObject.SetActive(false);
					waterSplash.Stop();
				}
				if (waterStaySplash != null)
				{
					waterStaySplash.gameObject.SetActive(false);
					waterStaySplash.transform.parent = null;
					waterStaySplash.Stop();
				}
			}
			
			if (inSoup)
			{
				ToggleBuoyancy(false);
				inSoup = false;
				thisAnimator.SetBool("Swimming", false);
				if (soupSplash != null)
				{
					soupSplash.gameObject.SetActive(false);
					soupSplash.Stop();
				}
				if (soupStaySplash != null)
				{
					soupStaySplash.gameObject.SetActive(false);
					soupStaySplash.transform.parent = null;
					soupStaySplash.Stop();
				}
			}
		}
		else if (Debug.isDebugBuild)
		{
			Debug.Log("KnightController Die BUT was already dead");
		}
	}
	
	private void Landed()
	{
		if (Debug.isDebugBuild)
		{
			Debug.Log("KnightController Landed");
		}
		
		thisAnimator.SetBool("Flying", false);
		flying = false;
		landed = true;
		// knockDownUpTime is not set here, so unless KnockDown set a later deadline, only the
		// stillness check in StateUpdate gates getting up.
		SetState(KnightState.KnockedDown);
		
		// From now on the slow camera uses the landed offset until something changes
		// cameraPosOffset again.
		if (setLandedCameraPosOffset)
		{
			cameraPosOffset = landedCameraPosOffset;
		}
		
	}
	
	public void GetUp()
	{
		if (gettingUp)
		{
			return;
		}
		
		thisAnimator.enabled = true;
		gettingUp = true;
		
		if (addCapsuleToRagdoll)
		{
			// The capsule exists only for ragdoll flight. Update's speed toggle checks it for
			// null, so it stops once the capsule is destroyed.
			Destroy(addedCapsuleColl);
		}
		
		// The real work runs 0.05 s later in GetUp_2. A CancelInvoke during that gap leaves
		// gettingUp set until ResetKnight or KnockDown clears it.
		Invoke("GetUp_2", 0.05f);
	}
	
	public void GetUp_2()
	{
		stamina = maxStamina;
		fingerHittable = true;
		
		Camera cam = null;
		if (MainController.gameCamera != null)
		{
			cam = MainController.gameCamera.camera;
		}
		if (cam == null)
		{
			cam = Camera.main;
		}
		
		Vector3 camForward = cam.transform.position;
		camForward.y = thisTransform.position.y;
		camForward -= thisTransform.position;

		// The ray starts 0.2 units above the feet and reaches 5 units down. A HittableObject on
		// the hit can keep the launch from counting as pointless, block auto-launch, or forbid
		// standing.
		Vector3 castPos = thisTransform.position;
		castPos.y += 0.2f;
		Ray ray = new Ray(castPos, Vector3.down);
		RaycastHit hit = new RaycastHit();
		HittableObject groundObject = null;
		if (Physics.Raycast(ray, out hit, 5f, groundCheckLayerMask))
		{
			groundObject = hit.collider.gameObject.GetComponent<HittableObject>();
		}
		
		
		// Looks up to 1 unit upward from a point 0.5 units above the knight's origin.
		Ray ceilingRay = new Ray(transform.TransformPoint(0f, 0.5f, 0f), Vector3.up);
		
		RaycastHit ceilingHit = new RaycastHit();
		
		bool autoLaunch = true;
		bool canStandUp = true;
		
		if (groundObject != null)
		{
			if (groundObject.overrideUseless)
			{
				pointlessLaunch = false;
			}
			if (groundObject.overrideAutoLaunch)
			{
				autoLaunch = false;
			}		
			canStandUp = !groundObject.cantStandUP;
		}

		if(bubbleOrigin != null && GameGUIController.instance != null)
		{
			GameGUIController.instance.bubbleGUI.ShowBubble(bubbleOrigin, getUpPhrases.GetPhrase(), 5f);
		}
		
		// Partial ragdolls turn off their parts and play a get-up clip. A full active ragdoll gets
		// the own rigidbody back, stops following and asks the biped to get up. Knights without a
		// biped play a crouch exit that differs when burning.
		if (bipedRagdoll && canStandUp)
		{
			ClearHitBodyParts();		
			if (bodyPartsToRagdoll != null && bodyPartsToRagdoll.Length > 0)
			{
				ToggleRagdoll(false);
				thisAnimator.Play("getup_supine_tired");
			}
			else if (bipedRagdoll.isRagdoll)
			{
				thisRigidbody = rigidbody;
				toSyncPos = null;
				
				
				if (onFire)
				{
					bipedRagdoll.GetUp(1f);
				}
				else
				{
					bipedRagdoll.GetUp(1f);
				}
			}
			
			
		}
		else if (canStandUp)
		{
			ToggleRagdoll(false);
			if (onFire)
			{
				thisAnimator.Play("DeCrouchFire");
			}
			else
			{
				thisAnimator.Play("DeCrouch");
			}
			
		}
		
		// Only the local knight after a real launch restores time scale. It reports the landing
		// and counts a pointless launch once per cycle.
		if (launchedCheck && MainController.actualKnight == this && GameController.instance != null && MainController.actualGolfLevel != null)
		{	
			GameController.instance.LerpTimeScale(1f, false, 1f);
			if (!firstValidLandingCheck)
			{
				firstValidLandingCheck = true;
				if (autoLaunch)
				{
					MainController.actualGolfLevel.PlayerLanded(thisTransform.position, groundObject);					
				}

				if (pointlessLaunch)
				{
					MainController.actualGolfLevel.AddPointlessLaunch();
					pointlessLaunch = false;
				}
			}
		}
		
		// If something is within 1 unit above, the ragdoll is switched off here as well.
		if (Physics.Raycast(ceilingRay, out ceilingHit, 1f, groundCheckLayerMask))
		{
			canStandUp = false;
			ToggleRagdoll(false);
		}
		
		// The state becomes GettinUp in every branch; StateUpdate then waits for the Idle
		// animation.
		SetState(KnightState.GettinUp);
	}
	
	public void PlaceOnGround()
	{
		// Casting from 0.5 units up over 5 units finds ground at most 4.5 units below. With no hit
		// the position stays.
		Vector3 castPos = thisTransform.position + new Vector3(0f, 0.5f, 0f);
		Ray ray = new Ray(castPos, Vector3.down);
		RaycastHit hit = new RaycastHit();
		if (Physics.Raycast(ray, out hit, 5f, groundCheckLayerMask))
		{
			thisTransform.position = hit.point;
		}
	}
	
	private void IdleAnim()
	{
		thisAnimator.Play("Idle");
	}
	
	public void Fall()
	{
		collider.enabled = true;
		thisAnimator.enabled = true;
		ToggleRenderers(true);
		// Zeroing velocities and launching with no force starts ragdoll flight without an impulse.
		thisRigidbody.velocity = Vector3.zero;
		thisRigidbody.angularVelocity = Vector3.zero;
		Launch(Vector3.zero);
	}
	
	public void Launch(Vector3 force)
	{
		if (IsLocalPlayer())
		{
			knightSoundController.Launch();
		}
		
		collider.enabled = true;
		// The ragdoll must be on before the swap below, so that ragdoll.rigidbody exists.
		ToggleRagdoll(true);
		flying = true;
		landedChecking = false;
		landedChecking_2 = false;
		// Still the knight's own rigidbody at this point, so this unparents the knight from the
		// launch pad.
		thisRigidbody.transform.parent = null;
		
		if (bipedRagdoll != null && bipedRagdoll.ragdoll != null)
		{
			// After this swap, the impulse, the launch torque and the in-flight steering all act
			// on the ragdoll root.
			thisRigidbody = bipedRagdoll.ragdoll.rigidbody;
		}
		
		bipedCollisionCheck = false;
		
		if (IsLocalPlayer())
		{
			GameGUIController.instance.bubbleGUI.HidePanel();
		}
		
		// The force is scaled by the fixed step. For example, (0,500,1000) with a 0.02 s step
		// becomes an impulse of (0,10,20).
		thisRigidbody.AddForce(force * Time.fixedDeltaTime, ForceMode.Impulse);

		launchedCheck = true;
		// Stays set until something that scores clears it.
		pointlessLaunch = true;
		launchTime = Time.time;
		thisAnimator.ResetTrigger("IsControlled");
		thisAnimator.SetBool("Flying", true);
		StartCoroutine(AddTorque());
		
		SetState(KnightState.Flying);
	}
	
	public void onBipedCollision()
	{
	}
		
	private IEnumerator AddTorque()
	{
		// Applied once per rendered frame, with a new random magnitude each time, until
		// addTorqueAtLaunchTime seconds after launch.
		while(Time.time < launchTime + addTorqueAtLaunchTime)
		{
			Vector3 totalTorque = launchTorqueVector * UnityEngine.Random.Range(minLaunchTorque, maxLaunchTorque);
			thisRigidbody.AddTorque(thisRigidbody.transform.TransformDirection(totalTorque));			
			yield return null;
		}
		yield break;
	}
	
	private void ActivateRagdoll()
	{
		ToggleRagdoll(true);
	}
	
	[ContextMenu("EnableRagdoll")]
	private void EnableRagdoll()
	{
		ToggleRagdoll(true);
	}
	
	[ContextMenu("DisableRagdoll")]
	private void DisableRagdoll()
	{
		ToggleRagdoll(false);
	}
	
	public void ToggleRagdoll(bool enable)
	{
		if (bipedRagdoll)
		{
			// Partial mode duplicates the listed parts into ragdolls when enabling and keeps their
			// colliders and rigidbodies when disabling.
			if (bodyPartsToRagdoll != null && bodyPartsToRagdoll.Length > 0)
			{
				for (int i = 0; i < bodyPartsToRagdoll.Length; i++)
				{
					if (enable)
					{
						bodyPartsToRagdoll[i].EnableRagdoll(EnableRagdollMode.Duplicate);
					}
					else
					{
						bodyPartsToRagdoll[i].DisableRagdoll(RemoveRagdollMode.RetainCollidersAndRigidbodies);
					}
				}
			}
			else if (enable)
			{
				// Full mode hands the body to physics: the animator stops, the knight follows the
				// ragdoll root, and the own rigidbody becomes kinematic.
				bipedRagdoll.EnableRagdoll();
				thisAnimator.enabled = false;
				if (bipedRagdoll.ragdoll != null)
				{
					toSyncPos = bipedRagdoll.ragdoll.transform;
					thisRigidbody.isKinematic = true;
				}
				
				if (addCapsuleToRagdoll)
				{
					// Copies refCapsule's height and radius onto the ragdoll root. Update turns it
					// on only at speed, and GetUp destroys it.
					addedCapsuleColl = bipedRagdoll.ragdoll.gameObject.AddComponent<CapsuleCollider>();
					addedCapsuleColl.height = refCapsule.height;
					addedCapsuleColl.radius = refCapsule.radius;
				}		
				
			}
			else if (bipedRagdoll.isRagdoll)
			{
				thisRigidbody = rigidbody;
				thisAnimator.SetBool("IsRagdoll", false);
				bipedRagdoll.DisableRagdoll(DisableRagdollMode.Kill);
				if (toSyncPos)
				{
					toSyncPos = null;
				}
			}
		}
		else
		{
			// Without a biped, the animator and the gathered rigidbodies swap control: ragdoll on
			// means animator off and bodies dynamic.
			thisAnimator.enabled = !enable;
			SetRigidbodiesKinematic(!enable);
		}
	}
	
	public void OnFire()
	{
		// A knight that is already burning ignores new fire.
		if (onFire)
		{
			return;
		}
		
		knightSoundController.OnFire();
		ogreTalk.Laugh();
		
		onFire = true;
		if (onFireEffect != null)
		{
			// The shared fire effect is moved under fireHolder; its old parent is stored so every
			// exit path can put it back.
			onFireOriginalRoot =  onFireEffect.transform.parent;
			onFireEffect.transform.parent = fireHolder;
			onFireEffect.transform.localPosition = Vector3.zero;
			onFireEffect.gameObject.SetActive(true);
			onFireEffect.Play();
		}
		// The knight dies after 1 s unless water or soup cancels this Invoke first.
		Invoke("Die", 1f);
	}
	
	public void Impaled()
	{
		impaled = true;
	}

	// Soup
	public void InSoup(GameObject other)
	{
		MainController.KnightInSoup(this);
		_InSoup(other);
	}
	
	private void _InSoup(GameObject waterObject)
	{
		if (Debug.isDebugBuild)
		{
			Debug.Log("KnightController InSoup  waterObject = " + waterObject.name, waterObject);
		}
		
		// The log above prints even on repeat calls; this guard stops the rest from running twice.
		if (inSoup)
		{
			return;
		}
		
		thisAnimator.SetBool("Flying", false);
		thisAnimator.SetBool("Swimming", true);
		
		WaterInfo waterInfo = waterObject.GetComponent<WaterInfo>();
		
		ToggleRagdoll(false);
		thisRigidbody.isKinematic = true;
		thisAnimator.enabled = true;
		
		if (waterInfo != null)
		{
			// The knight is moved to swim height and pulled toward the center to at most
			// minDistFromCenter. For example, at horizontal distance 10 with a limit of 4, it
			// moves 6 units inward.
			Vector3 newPos = thisTransform.position;
			newPos.y = waterInfo.swimHeightTransform.position.y;
			float dist = Vector3.Distance(newPos, waterInfo.swimHeightTransform.position);
			
			
			if (dist > waterInfo.minDistFromCenter)
			{
				Vector3 dirVec = newPos - waterInfo.swimHeightTransform.position;
				newPos -= dirVec.normalized * (dist - waterInfo.minDistFromCenter);
				
				if (Debug.isDebugBuild)
				{
					Debug.Log("InWater dist from center = " + dist + " TOO FAR, WE NEED TO MOVE KNIGHT");
				}
				Debug.DrawLine(thisTransform.position, newPos, Color.red, 2f);		
			}
			else
			{
				if (Debug.isDebugBuild)
				{
					Debug.Log("InWater dist from center = " + dist + " No NEED TO MOVE");
				}
			}
			
			thisTransform.position = newPos;
			// The transform and the rigidbody are both set so physics does not restore the old
			// position.
			thisRigidbody.position = newPos;	
		}
		else
		{
			Debug.LogError("KnightController InWater but no WaterInfos on object Sent");
		}
		
		
		inSoup = true;
		if (onFire)
		{
			onFireEffect.transform.parent = onFireOriginalRoot;
			onFire = false;
			onFireEffect.Stop();
			onFireEffect.gameObject.SetActive(false);
			
			// Entering liquid puts out the fire and cancels the Die that OnFire queued.
			CancelInvoke("Die");
		}
		
		if (soupSplash != null)
		{
			soupSplash.gameObject.SetActive(true);
			soupSplash.Clear();
			soupSplash.Simulate(soupSplash.duration);
			soupSplash.transform.position = thisTransform.position;
			soupSplash.Play();
		}	
		
		if (soupStaySplash != null)
		{
			soupStaySplash.gameObject.SetActive(true);
			soupStaySplash.transform.position = thisTransform.position;
			// The splash that lingers takes the knight's parent, not the knight, so it stays where
			// the knight entered.
			soupStaySplash.transform.parent = thisTransform.parent;
			soupStaySplash.Play();
		}	
		
		ToggleBuoyancy(true);
		
		if (IsLocalPlayer())
		{
			GameGUIController.instance.mainGameGUIPanel.inFlightGUI.HidePanel();
			GameController.instance.LerpTimeScale(1f, false, 1f);
			
			if (waterInfo != null && waterInfo.cameraPosition != null)
			{
				// The local camera switches to the liquid's own viewpoint with near-zero distance
				// and a locked orbit.
				MainController.gameCamera.SetTarget(waterInfo.cameraPosition);
				
				MainController.gameCamera.distance = 0.001f;
				MainController.gameCamera.height = 0f;
				MainController.gameCamera.RestoreOrit();
				MainController.gameCamera.ToggleSimpleLookAtMode(false);
				MainController.gameCamera.ToggleOrbitLock(true);
				MainController.gameCamera.ToggleYNeutralize(false);
			}
		}
		
		{
			// The knight is turned to face the game camera on the horizontal plane. This happens
			// for any knight, local or not.
			Vector3 camForward = MainController.gameCamera.transform.position;
			camForward.y = thisTransform.position.y;
			camForward -= thisTransform.position;

			thisTransform.rotation = Quaternion.LookRotation(camForward.normalized, Vector3.up);
			thisRigidbody.rotation = thisTransform.rotation;
		}
	}

	private void _InWater(GameObject waterObject)
	{
		if (inWater)
		{
			return;
		}
		
		thisAnimator.SetBool("Flying", false);
		thisAnimator.SetBool("Swimming", true);
		
		// Set before the position work, unlike the soup version, which sets its flag afterwards.
		inWater = true;
		
		WaterInfo waterInfo = waterObject.GetComponent<WaterInfo>();
		
		ToggleRagdoll(false);
		thisRigidbody.isKinematic = true;
		thisAnimator.enabled = true;
		
		if (waterInfo != null)
		{
			Vector3 newPos = thisTransform.position;
			newPos.y = waterInfo.swimHeightTransform.position.y;
			float dist = Vector3.Distance(newPos, waterInfo.swimHeightTransform.position);
			
			
			if (dist > waterInfo.minDistFromCenter)
			{
				Vector3 dirVec = newPos - waterInfo.swimHeightTransform.position;
				newPos -= dirVec.normalized * (dist - waterInfo.minDistFromCenter);
				
				if (Debug.isDebugBuild)
				{
					Debug.Log("InWater dist from center = " + dist + " TOO FAR, WE NEED TO MOVE KNIGHT");
				}
				Debug.DrawLine(thisTransform.position, newPos, Color.red, 2f);		
			}
			else
			{
				if (Debug.isDebugBuild)
				{
					Debug.Log("InWater dist from center = " + dist + " No NEED TO MOVE");
				}
			}
			
			thisTransform.position = newPos;
			thisRigidbody.position = newPos;	
		}
		else
		{
			Debug.LogError("KnightController InWater but no WaterInfos on object Sent");
		}
		
	
		if (onFire)
		{
			onFireEffect.transform.parent = onFireOriginalRoot;
			onFire = false;
			onFireEffect.Stop();
			onFireEffect.gameObject.SetActive(false);
			
			CancelInvoke("Die");
		}
		
		if (waterSplash != null)
		{
			// The entry splash is raised 0.3 units above the knight.
			waterSplash.transform.position = thisTransform.position + new Vector3(0f, 0.3f, 0f);
			waterSplash.gameObject.SetActive(true);
			waterSplash.Clear();
			waterSplash.Simulate(waterSplash.duration);
			waterSplash.Play();
		}	
		
		if (waterStaySplash != null)
		{
			waterStaySplash.gameObject.SetActive(true);
			waterStaySplash.transform.position = thisTransform.position;
			waterStaySplash.transform.parent = thisTransform.parent;
			waterStaySplash.Play();
		}	
		
		ToggleBuoyancy(true);
		
		if (IsLocalPlayer())
		{
			GameGUIController.instance.mainGameGUIPanel.inFlightGUI.HidePanel();
			GameController.instance.LerpTimeScale(1f, false, 1f);
			
			if (waterInfo != null && waterInfo.cameraPosition != null)
			{
				MainController.gameCamera.SetTarget(waterInfo.cameraPosition);
				
				MainController.gameCamera.distance = 0.001f;
				MainController.gameCamera.height = 0f;
				MainController.gameCamera.RestoreOrit();
				MainController.gameCamera.ToggleSimpleLookAtMode(false);
				MainController.gameCamera.ToggleOrbitLock(true);
				MainController.gameCamera.ToggleYNeutralize(false);
			}
		}
		
		{
			Vector3 camForward = MainController.gameCamera.transform.position;
			camForward.y = thisTransform.position.y;
			camForward -= thisTransform.position;

			thisTransform.rotation = Quaternion.LookRotation(camForward.normalized, Vector3.up);
			thisRigidbody.rotation = thisTransform.rotation;
		}
	}
	
	public void InWater(GameObject other)
	{
		// MainController is told first, then the shared water handling runs; InSharkWater below
		// differs only in that notice.
		MainController.KnightInWater(this);
		_InWater(other);
	}
	
	public void InSharkWater(GameObject other)
	{
		MainController.KnightInSharkWater(this);
		_InWater(other);
	}
	
	public void SharkAttack()
	{
		// Knights still on the launch pad are immune to sharks.
		if (currentState == KnightState.OnLaunchPad)
		{
			return;
		}
		if (IsLocalPlayer())
		{
			GameGUIController.instance.DisplayScore("OUCH...\nSHARK !!!!!", null, 0f);
		}
		ogreTalk.KnightDead();
		Die();
	}
	
	public void ForkHit()
	{
		if (IsLocalPlayer())
		{
			GameGUIController.instance.DisplayScore("OUCH...", null, 0f);
		}
		forkHit = true;	
		// The knight dies 3 s later. Meanwhile forkHit keeps Update from treating it as landed.
		Invoke("Die", 3f);
	}
	
	public void BladeHit()
	{
		
		if (IsLocalPlayer())
		{
			GameGUIController.instance.DisplayScore("OUCH...\nBLADE !!!!!", null, 0f);
		}
		ogreTalk.KnightDead();
		MainController.KnightHitBlade(this);
		Die();
	}
	
	public void FloorTrigger()
	{
		// When this flag is set the floor trigger is ignored completely.
		if (disableFloorTriggerDeath)
		{
			return;
		}
		
		if (IsLocalPlayer())
		{
			GameGUIController.instance.DisplayScore("OUCH...\nA GROUND !!!!!", null, 0f);
		}
		ogreTalk.KnightDead();
		Die();
	}

	public void SpiderHit()
	{
		// Shows the message and plays the sound for any knight, not only the local one.
		GameGUIController.instance.DisplayScore("MONSTER !!", null, 0f);
		GuiSoundController.PlayClip("SpiderHit");
		
		Die();
	}

	public void Disappear(Transform target)
	{
		// Plays the death effect at the holder without activating its object, then hides the
		// knight and parks it at target in the None state.
		if (deathEffect_1 != null)
		{
			deathEffect_1.transform.position = deathEffectHolder.position;
			deathEffect_1.Play();
		}
		
		collider.enabled = false;
		SetState(KnightState.None);
		ToggleRagdoll(false);

		thisAnimator.enabled = false;
		
		ToggleRenderers(false);
		
		thisRigidbody = rigidbody;
		if (thisRigidbody == null)
		{
			thisRigidbody = rigidbody;
		}
		// The knight's own rigidbody is made kinematic so the parked knight stays put.
		thisRigidbody.isKinematic = true;
		thisTransform.position = target.position;
		thisTransform.rotation = Quaternion.identity;
		
		thisAnimator.enabled = true;
		if (thisAnimator.GetBool("Swimming"))
		{
			thisAnimator.SetBool("Swimming", false);
		}	
		if (thisAnimator.GetBool("IsRagdoll"))
		{
			thisAnimator.SetBool("IsRagdoll", false);
		}
		if (thisAnimator.GetBool("Flying"))
		{
			thisAnimator.SetBool("Flying", false);
		}
		thisAnimator.SetTrigger("IsControlled");
	}
	
	
	
	private void DisableObj()
	{
		gameObject.SetActive(false);
	}
	
	public void TNTTrigger(float score)
	{
		// Reported to MainController the same way DrumTrigger does, but scored under TNT.
		MainController.KnightTnt(this);
		pointlessLaunch = false;
		if (MainController.actualGolfLevel != null)
		{
			MainController.actualGolfLevel.AddScore(GameLevel.ScoreType.TNT, score);
		}
	}
	
	
	public void DrumTrigger(float score)
	{
		MainController.KnightTnt(this);
		pointlessLaunch = false;
		if (MainController.actualGolfLevel != null)
		{
			MainController.actualGolfLevel.AddScore(GameLevel.ScoreType.Drums, score);
		}
	}
	
	public void FinishedLevel()
	{		
		pointlessLaunch = false;
		// Adds a flat 100 generic points. This needs a current level, since it is not checked for
		// null here.
		MainController.actualGolfLevel.AddScore(GameLevel.ScoreType.Generic, 100f);
		
		if (onFire)
		{
			onFireEffect.transform.parent = onFireOriginalRoot;
			onFire = false;
			onFireEffect.Stop();
			onFireEffect.gameObject.SetActive(false);
		}
	}

	public void ScoreTrigger(GameObject other)
	{
		// Any score trigger clears the pointless flag. The Apple case adds nothing further.
		pointlessLaunch = false;
		
		ScoreTrigger trigger = other.GetComponent<ScoreTrigger>();
		
		if (trigger != null)
		{
			switch(trigger.scoreType)
			{
			case GameLevel.ScoreType.Apple:
				break;
			}
		}
	}
	
	public void OnCollisionEnter(Collision other)
	{
		// Uses the relative speed of the two colliding bodies, so a fast object hitting a still
		// knight counts too.
		float impactSpeed = other.relativeVelocity.magnitude;
		
		hitObj = other.gameObject.GetComponent<HittableObject>();
		if (hitObj)
		{
			HandleHittableObject(hitObj, impactSpeed);
		}
		
		if (impactSpeed > accessoryDetachOnCollisionGreaterThan)
		{
			// Health is not clamped, so the animator's Health ratio can go below zero. After the
			// first detach, later big hits only lower health.
			health -= impactSpeed;
			thisAnimator.SetFloat("Health", health / maxHealth);
			DetachAccessories();
		}
	}
	
	private void OnTriggerEnter(Collider other)
	{
		if (Debug.isDebugBuild)
		{
			Debug.Log("Knight OnTriggerEnter other=" + other.gameObject.name, other);
		}
		
		HittableObject hittable = other.gameObject.GetComponent<HittableObject>();
		if (hittable != null)
		{
			// Only trigger colliders count. If there is no rigidbody, the speed defaults to 999.
			if (other.isTrigger && (Time.unscaledTime > (lastTriggerEnterTime + 1f)))
			{
				lastTriggerEnterTime = Time.unscaledTime;
				float speed = 999f;
				Rigidbody rig = thisRigidbody;
				if (rig)
				{
					speed = rig.velocity.magnitude;
				}
				HandleHittableObject(hittable, speed);
			}
		}
	}
	
	private void HandleHittableObject(HittableObject hittable, float speed)
	{
		if (knightSoundController)
		{
			knightSoundController.Hit(hittable.type, speed);
		}
		
		switch(hittable.type)
		{
		// A sticky surface switches the ragdoll off 0.2 s after contact, leaving the knight stuck
		// where it hit.
		case HittableObjectType.Sticky:
			Invoke("DisableRagdoll", 0.2f);
			break;
			
		// A web does the same, shows a message for any knight and kills it 2 s later. Other types
		// only play the hit sound.
		case HittableObjectType.Web:
			Invoke("DisableRagdoll", 0.2f);
			GameGUIController.instance.DisplayScore("Caught\n in a web!", null, 0f);
			Invoke("Die", 2f);
			break;
		}
	}
	
	public void AddForce(Vector3 force, Vector3 position)
	{
		thisTransform.parent = null;
		ToggleRagdoll(true);
		Vector3 hitPosition = thisRigidbody.position;
		// A zero position means the force acts at the rigidbody's position, so the world origin
		// itself cannot be passed as a hit point.
		if (position != Vector3.zero)
		{
			hitPosition = position;
		}
		thisRigidbody.AddForceAtPosition(force, hitPosition);
		// Marks the knight as launched but does not set flying or pointlessLaunch, so Landed never
		// runs for this push.
		launchedCheck = true;
	}
	
	/// <summary>
	/// Tracks one hit on a group of body parts and blends them from ragdoll back toward animation.
	/// Only the first part decides timing and removal.
	/// </summary>
	public class BodyPartHitInfo
	{
		public bool disabled;
		public BodyPart[] bodyPart;
		public float hitTime;
		public float hitDisableTime;
		private float blendTimer;
		private float blendToFKTime = 1f;
		private float blendLerpSpeed = 4f;
		
		public BodyPartHitInfo()
		{
			blendToFKTime = 1f;
			blendLerpSpeed = 4f;
		}
		
		public void CUpdate()
		{
			// A missing first part ends the entry at once.
			if (bodyPart == null || bodyPart[0] == null)
			{
				disabled = true;
				return;
			}
			// While the hit is still fresh or the first part moves faster than 0.4, every part is
			// held at blend weight 1.
			if (Time.realtimeSinceStartup < hitDisableTime || bodyPart[0].ragdoll.rigidbody.velocity.magnitude > 0.4f)
			{
				foreach(BodyPart bp in bodyPart)
				{
					if (bp != null)
					{
						bp.mimic.blendWeight = 1f;
					}
				}
				return;
			}
			blendTimer += Time.deltaTime;

			// The target falls linearly over blendToFKTime. For example, after 0.25 s it is 0.75,
			// and each weight closes 4×dt of its gap toward it per frame.
			float blend = 1f - blendTimer / blendToFKTime;
			foreach(BodyPart bp in bodyPart)
			{
				if (bp != null)
				{
					bp.mimic.blendWeight = Mathf.Lerp(bp.mimic.blendWeight, blend, Time.deltaTime * blendLerpSpeed);
				}
			}
			
			// Once the timer passes blendToFKTime, the first part's ragdoll is switched off and
			// the entry is flagged for removal.
			if (blendTimer > blendToFKTime)
			{
				bodyPart[0].DisableRagdoll(RemoveRagdollMode.RetainCollidersAndRigidbodies);
				disabled = true;
			}
		}
	}
	
	public void HitAtPart(BodyPart part, Vector3 force)
	{
		if (!fingerHittable || currentState == KnightState.KnockedDown || currentState == KnightState.GettinUp)
		{
			return;
		}
		
		// For the local player the level's Poke call decides whether the hit counts; if it returns
		// false, nothing happens.
		if (IsLocalPlayer() && !MainController.actualGolfLevel.Poke())
		{
			return;
		}
		
		if (UnityEngine.Random.value > 0.5f)
		{
			GuiSoundController.PlayClip("Punch1");
		}
		else
		{
			GuiSoundController.PlayClip("Punch2");
		}
		
		// A hit on a child part is redirected one level up to its parent part.
		if (part.parentPart != null)
		{
			part = part.parentPart;
		}
		
		// The force is doubled before KnockDown applies its modifiers.
		KnockDown(force * 2f, part);
	}
	
	private BodyPartHitInfo CheckBpHitInfo(BodyPart part)
	{
		if (bpHitInfos != null)
		{
			for (int i = 0; i < bpHitInfos.Count; i++)
			{
				// Entries match on their first body part only.
				if (bpHitInfos[i] != null && bpHitInfos[i].bodyPart[0] == part)
				{
					return bpHitInfos[i];
				}
			}
		}
		return null;
	}
	
	private void ClearHitBodyParts(bool disableRagdoll = true)
	{
		if (bpHitInfos != null)
		{
			for (int i = 0; i < bpHitInfos.Count; i++)
			{
				// With disableRagdoll true, any entry whose first part is still ragdolled is
				// switched back before removal. KnockDown passes false.
				if (disableRagdoll)
				{
					if (bpHitInfos[i] != null && bpHitInfos[i].bodyPart != null)
					{
						if (bpHitInfos[i].bodyPart[0].isRagdoll)
						{
							bpHitInfos[i].bodyPart[0].DisableRagdoll(RemoveRagdollMode.RetainCollidersAndRigidbodies);
						}
					}
				}
				bpHitInfos.Remove(bpHitInfos[i]);
			}
		}	
	}
	
	private void CheckHitBodyParts()
	{
		if (bpHitInfos != null)
		{
			for (int i = 0; i < bpHitInfos.Count; i++)
			{
				if (bpHitInfos[i] != null)
				{
					// Each entry advances one step and is removed as soon as it reports itself
					// done.
					bpHitInfos[i].CUpdate();
					if (bpHitInfos[i].disabled)
					{
						bpHitInfos.Remove(bpHitInfos[i]);
					}
				}
			}
		}
	}
	
	public void KnockDown(Vector3 force, BodyPart part = null)
	{
		if (Debug.isDebugBuild)
		{
			Debug.Log("KnightController KnockDown");
		}
		
		// Uses the full ragdoll and then bipedRagdoll.ragdoll directly, so a knight without a
		// biped ragdoll cannot be knocked down.
		ToggleRagdoll(true);
		ClearHitBodyParts(false);
		
		SetState(KnightState.KnockedDown);
		// Cleared so that the GetUp after this knockdown is allowed to run.
		gettingUp = false;
		// For example, a poke of (2,0,0) doubled to (4,0,0) with modifiers (1,1.5) pushes (4,6,0):
		// the hit itself plus 1.5 × its magnitude upward.
		bipedRagdoll.ragdoll.rigidbody.AddForce((force * knockDownForceMod.x) + (Vector3.up * force.magnitude) * knockDownForceMod.y);
		
		// Realtime is used, so slow motion does not lengthen the knockdown wait.
		knockDownUpTime = Time.realtimeSinceStartup + knockDownTime;
	}
	
	private void DetachAccessories()
	{
		// Detaching happens once per attachment cycle; ResetAccessories re-arms it.
		if (!accessoriesStatus)
		{
			return;
		}
		
		if (accessories != null)
		{
			for(int i = 0; i < accessories.Length; i++)
			{		
				accessories[i].Detach();
			}
		}
		accessoriesStatus = false;
	}
	
	private void ResetAccessories()
	{
		// Resetting does anything only after a detach.
		if (accessoriesStatus)
		{
			return;
		}

		if (accessories != null)
		{
			for(int i = 0; i < accessories.Length; i++)
			{		
				accessories[i].Reset();
			}
		}
		accessoriesStatus = true;
	}
	
	/// <summary>
	/// A prop that can fly off the knight on impact and be put back on reset.
	/// </summary>
	[Serializable]
	public class KnightAccessory
	{
		public Transform accessoryTransform;
		public enum DetachType
		{
			Simple,
			AddForce,
			AddExplosionForce,
		}
		public float wantedMass = 5f;
		public bool connected = true;
		
		private Quaternion startLocalRotation;
		private Vector3 startLocalPosition;
		private Transform originalParent;
		
		private Rigidbody tmpRigidbody;
		private Collider tmpCollider;
		public DetachType detachType;
		
		private GeneralObjectHitSound tmpHitSound;
		
		public void Setup()
		{
			if (accessoryTransform != null)
			{
				// Records the pose relative to the original parent; Reset puts it back there.
				startLocalRotation = accessoryTransform.localRotation;
				startLocalPosition = accessoryTransform.localPosition;
				originalParent = accessoryTransform.parent;
			}
			connected = true;
		}
		
		public void Detach()
		{
			Detach(Vector3.zero);
		}
		
		public void Detach(Vector3 force)
		{
			// The prop gets its own BoxCollider and Rigidbody, with mass set to wantedMass unless
			// that is 0.
			accessoryTransform.parent = null;
			
			tmpCollider = accessoryTransform.gameObject.AddComponent<BoxCollider>();
			tmpRigidbody = accessoryTransform.gameObject.AddComponent<Rigidbody>();
		
			tmpHitSound = accessoryTransform.gameObject.GetComponentInChildren<GeneralObjectHitSound>();
			
			if (wantedMass != 0f)
			{
				tmpRigidbody.mass = wantedMass;
			}	
			connected = false;
			switch(detachType)
			{
			case DetachType.Simple:
				break;
			case DetachType.AddExplosionForce:
				// The explosion is centered on the original parent's position with strength 60 and
				// radius 4. The force argument matters only for AddForce.
				tmpRigidbody.AddExplosionForce(60f, originalParent.position, 4f);
				break;
			case DetachType.AddForce:
				tmpRigidbody.AddForce(force);
				break;
			}
		}
		
		/// <summary>
		/// Needs Setup to have run first; otherwise the stored parent and pose are never recorded.
		/// </summary>
		public void Reset()
		{
			// The components added on Detach are destroyed so the next Detach can add them again.
			if (tmpCollider)
			{
				GameObject.Destroy(tmpCollider);
			}
			if (tmpRigidbody)
			{
				GameObject.Destroy(tmpRigidbody);
			}
			if (tmpHitSound)
			{
				tmpHitSound.Reset();
			}
			
			accessoryTransform.parent = originalParent;
			accessoryTransform.localRotation =  startLocalRotation;
			accessoryTransform.localPosition = startLocalPosition;
			
			connected = true;
		}

	}
	
	[ContextMenu("CreateConfigurableJoints")]
	private void ReplaceCharacterJoints()
	{
		// Editor tool. Each CharacterJoint is replaced by a ConfigurableJoint, reusing one already
		// on the object. It copies axis, body and swing axis, locks linear motion, and gives every
		// angular limit 20.
		CharacterJoint[] joints = gameObject.GetComponentsInChildren<CharacterJoint>();
		for (int i = 0; i < joints.Length; i++)
		{
			ConfigurableJoint cj = joints[i].gameObject.GetComponent<ConfigurableJoint>();
			if (cj == null)
			{
				cj = joints[i].gameObject.AddComponent<ConfigurableJoint>();
			}
			cj.axis = joints[i].axis;
			cj.connectedBody = joints[i].connectedBody;
			cj.secondaryAxis = joints[i].swingAxis;
			cj.xMotion = ConfigurableJointMotion.Locked;
			cj.yMotion = ConfigurableJointMotion.Locked;
			cj.zMotion = ConfigurableJointMotion.Locked;
			SoftJointLimit limit = new SoftJointLimit();
			limit.limit = 20f;
			cj.linearLimit = limit;
			cj.lowAngularXLimit = limit;
			cj.highAngularXLimit = limit;
			cj.angularYLimit = limit;
			cj.angularZLimit = limit;
			
			// DestroyImmediate is used because this runs from the editor context menu.
			DestroyImmediate(joints[i]);
		}
	}
		
	[ContextMenu("Gather Rigidbodies")]
	public void GatherRigidbodies()
	{
		// Collects every child rigidbody except the knight's own. AddBuoyancies and
		// SetRigidbodiesKinematic use this list.
		rigidbodies = gameObject.GetComponentsInChildren<Rigidbody>();
		List<Rigidbody> rigids = new List<Rigidbody>();
		
		for (int i = 0; i < rigidbodies.Length; i++)
		{
			if (rigidbodies[i] != rigidbody)
			{
				rigids.Add(rigidbodies[i]);
			}
		}
		rigidbodies = rigids.ToArray();
	}
	
	public void SetRigidbodiesKinematic(bool kinematic)
	{
		if (thisRigidbody != null)
		{
			// Sets the current thisRigidbody, which may be the ragdoll root after Launch, as well
			// as every gathered body.
			thisRigidbody.isKinematic = kinematic;
		}
		
		if (rigidbodies != null)
		{
			for (int i = 0; i < rigidbodies.Length; i++)
			{
				rigidbodies[i].isKinematic = kinematic;
			}
		}
	}
	
	public void SetWaterLevel(float level)
	{
		if (buoyancy != null)
		{
			// The same level is passed to the main buoyancy and to each part.
			buoyancy.currentWaterLevel = level;
		}
		
		if (buoyancies != null)
		{
			for (int i = 0; i < buoyancies.Length; i++)
			{
				buoyancies[i].currentWaterLevel = level;
			}
		}
	}
	
	[ContextMenu("AddBuoyancies")]
	public void AddBuoyancies()
	{
		// Needs GatherRigidbodies first. It gives each gathered body a Buoyancy, reusing an
		// existing one, in the same order.
		if (rigidbodies != null)
		{
			List<Buoyancy> gathered = new List<Buoyancy>();
			for (int i = 0; i < rigidbodies.Length; i++)
			{
				Buoyancy partBuoyancy = rigidbodies[i].gameObject.GetComponent<Buoyancy>();
				if (partBuoyancy == null)
				{
					partBuoyancy = rigidbodies[i].gameObject.AddComponent<Buoyancy>();
				}
				gathered.Add(partBuoyancy);
			}
			buoyancies = gathered.ToArray();
		}
	}
	
	/// <summary>
	/// Called with true on entering water or soup and with false in Die.
	/// </summary>
	public void ToggleBuoyancy(bool enable)
	{
		if (buoyancy != null)
		{
			buoyancy.enabled = enable;
		}
		if (buoyancies != null)
		{
			for (int i = 0; i < buoyancies.Length; i++)
			{
				buoyancies[i].enabled = enable;
			}
		}
	}
	
	public void SetupBuoyancy()
	{
		if (buoyancy != null)
		{
			// Buoyancy is set up once and stays disabled until the knight enters a liquid.
			buoyancy.Setup();
			buoyancy.enabled = false;
		}
		if (buoyancies != null)
		{
			for (int i = 0; i < buoyancies.Length; i++)
			{
				buoyancies[i].Setup();
				buoyancies[i].enabled = false;
			}
		}
	}
	
	[Serializable]
	public class KnightCameraInfo
	{
		public KnightState knightState;
		public float cameraDistance = 3f;
		public float cameraHeight = 1.3f;
	}
	
	[Serializable]
	public class Phrases
	{
		public string[] phrases;
		
		public string GetPhrase()
		{
			// Range with int bounds excludes the upper bound, so every index from 0 to Length-1
			// can come up. An empty array logs an error and returns null.
			if (phrases.Length > 0)
			{
				return phrases[UnityEngine.Random.Range(0, phrases.Length)];
			}
			Debug.LogError("No Phrases!!!");
			return null;
		}
	}
	
	#endregion

	/// <summary>
	/// Update treats None, set by Disappear, as inactive. KnockedDown, GettinUp and OnLaunchPad
	/// have per-frame logic in StateUpdate.
	/// </summary>
	public enum KnightState
	{
		None,
		Idle,
		Flying,
		OnGround,
		GettinUp,
		Locked,
		OnLaunchPad,
		KnockedDown,
		InWater,
		Running
	}
}
