/*
 * Teleports the active knight to dest_pos with a close-and-reopen effect on one portal graphic.
 * Activate starts the sequence: the graphic shrinks, the camera moves to the destination after 0.5
 * s, and the knight is teleported and falls after 1 s while the graphic reopens there. The graphic
 * closes again two seconds later. Each close ends by handing the camera back to the knight. A
 * level reset, or a player death when needsResetOnPlayerDeath is set, stops the sequence and
 * restores the graphic and the triggered flag.
 */
using UnityEngine;
using System.Collections;

public class Portal : MonoBehaviour 
{
	public string portalName = "portal";
	public	Transform dest_pos;
	public	KnightController cached_knight;
	private OgreTalkController ogreTalk;
	/// <summary>
	/// Makes Activate run only once until myReset or myReset2 clears it.
	/// </summary>
	private	bool triggered;
	public Transform dest_camTarget;
	public float destinationCameraDistance = 30;
	public float destinationCameraHeight = 10;
	public bool needsResetOnPlayerDeath = true;
	/// <summary>
	/// Captured once in Awake. OpenPortal grows back to orig_scale, and both resets restore all
	/// three values unless handleAnimator is set.
	/// </summary>
	private Vector3 orig_scale;
	private Vector3 orig_position;
	private Quaternion orig_rotation; 
	
	public GameObject portal_Gfx;
	public AudioClip openingSound;
	public AudioClip closingSound;
	public AudioSource source;
	
	/// <summary>
	/// Guards against adding or removing the MainController handlers twice.
	/// </summary>
	private bool eventsRegistered;
	public bool advanceInMissionStep;
	public Transform wantedMissionStep;

	
	public Transform portalScreenshotCameraPosition;
	public bool handleAnimator;
	public DoublePortalAnimator animator;
	public Vector3 destinationPortalRotation;
	private void Start()
	{
		ogreTalk = FindObjectOfType<OgreTalkController>();
		// Particle emission starts off.
		ParticleSystem ps = portal_Gfx.GetComponent<ParticleSystem>();
		if(ps)
			ps.enableEmission = false;
	}
    
	void RegisterEvents()
	{
		if(eventsRegistered)
			return;
		MainController.onGameLevelReset += myReset;
		MainController.onPlayerKilled += myReset2;
		eventsRegistered = true;
	}
	
	void DeRegisterEvents()
	{
		if(!eventsRegistered)
			return;
		MainController.onGameLevelReset -= myReset;
		MainController.onPlayerKilled -= myReset2;
		eventsRegistered = false;
	}
	
	void RegisterPositions()
	{
		orig_scale = portal_Gfx.transform.localScale;
		orig_position = portal_Gfx.transform.position;
		orig_rotation = portal_Gfx.transform.rotation;
	}
	
	public void Awake()
	{
		if(source==null)
			source = GetComponentInChildren<AudioSource>();
		RegisterEvents();
		RegisterPositions();
	}
    
	public void Activate(GameObject triggerer)
	{
		if(triggered)
			return;
		
		if(advanceInMissionStep)
		{
			// A knight on fire returns here before triggered is set, so a later contact can still
			// activate the portal.
			if(!MainController.actualKnight.onFire)
				MainController.actualGolfLevel.SetMissionStep(wantedMissionStep);
			else
				return;
		}
		
		triggered = true;
		
		cached_knight = MainController.actualKnight;
		if(cached_knight==null)
		{
			Debug.LogError("Portal - No knightController FOUND!!");
			return;
		}

		// Forces normal speed so the 0.5 s and 1 s Invoke delays run at real pace. ResetCamera
		// later lerps back to the in-flight time scale.
		Time.timeScale = 1;

		source.clip = closingSound;
		source.Play();
		
		MainController.gameCamera.SetTarget(null);
		cached_knight.Disappear(dest_pos);
		// Timing: the first close starts now, the camera move comes at 0.5 s, the teleport at 1 s,
		// and the final close at 3 s.
		StartCoroutine("ClosePortal");
		Invoke("CameraDestSet", 0.5f);
		Invoke("Teleport", 1);
	}

    
	void CameraDestSet()
	{
		MainController.gameCamera.SetTarget(dest_camTarget);
		MainController.gameCamera.ToggleOrbitLock(true);
		MainController.gameCamera.distance = destinationCameraDistance;
		MainController.gameCamera.height = destinationCameraHeight;
		MainController.gameCamera.SetImmediateFixedPosition(dest_camTarget, true);		
		MainController.gameCamera.ToggleYNeutralize(false);

	}
	
	/// <summary>
	/// Undoes CameraDestSet using the knight's landed camera values. It runs at the end of every
	/// ClosePortal, so once after the first close and again after FinalClosing.
	/// </summary>
	void ResetCamera()
	{
		MainController.gameCamera.SetTarget(MainController.actualKnight.cameraTargetTr);
		MainController.gameCamera.distance = MainController.actualKnight.cameraDistance_landed;
		MainController.gameCamera.height = MainController.actualKnight.cameraHeight_landed;
		MainController.gameCamera.SetImmediateFixedPosition(MainController.actualKnight.cameraTargetTr, false);
		MainController.gameCamera.ToggleYNeutralize(true);
		MainController.gameCamera.ToggleOrbitLock(false);
		GameController.instance.LerpTimeScale(GameController.instance.inFlightTimeScale, false);
	}
	
	
	/// <summary>
	/// The same graphic serves as the exit portal: it is moved to dest_pos, turned to
	/// destinationPortalRotation and grown back from its shrunken scale.
	/// </summary>
	void Teleport()
	{
		portal_Gfx.gameObject.SetActive(true);
		portal_Gfx.transform.position = dest_pos.position;
		portal_Gfx.transform.localEulerAngles = destinationPortalRotation;
		source.clip = openingSound;
		source.Play();
		
		StartCoroutine("OpenPortal");
		
		cached_knight.Fall();
		
		Invoke("FinalClosing", 2f);
	}
	
	void FinalClosing()
	{
		StartCoroutine("ClosePortal");
		
	}

	/// <summary>
	/// Stops coroutines and the pending camera move, teleport and close first, otherwise they would
	/// move the camera and the knight, or keep shrinking the restored graphic.
	/// </summary>
	void myReset() //reset when GameLevel reset
	{
		StopAllCoroutines();
		CancelInvoke();
		
		// With handleAnimator set, the graphic's transform is not restored; only the flag and the
		// active state are.
		if(!handleAnimator)
		{
			portal_Gfx.transform.position 		= orig_position;
			portal_Gfx.transform.rotation 		= orig_rotation;
			portal_Gfx.transform.localScale 	= orig_scale;
		}
		triggered				 			= false;
		portal_Gfx.SetActive(true);
	}
	
	/// <summary>
	/// MoveTowards moves the scale vector at most 9 units of length per second. Growing from zero
	/// to (1,1,1), a length of about 1.73, takes about 0.19 s.
	/// </summary>
	IEnumerator OpenPortal()
	{
		if(handleAnimator)
			animator.RemoteStop();
		while(portal_Gfx.transform.localScale != orig_scale)
		{
			portal_Gfx.transform.localScale = Vector3.MoveTowards(portal_Gfx.transform.localScale, orig_scale, 9 * Time.deltaTime);
            yield return null;
		}
	}
	
	IEnumerator ClosePortal()
	{
		
		while(portal_Gfx.transform.localScale != Vector3.zero)
		{
			portal_Gfx.transform.localScale = Vector3.MoveTowards(portal_Gfx.transform.localScale, Vector3.zero, 9 * Time.deltaTime);
			yield return null;
		}
		
		// Waits for the clip playing on source to finish before the camera returns to the knight.
		while(source.isPlaying)
			yield return null;
		
		ResetCamera();
		
		if(handleAnimator)
		animator.RemoteStart();
	}
	
	/// <summary>
	/// Same restore as myReset, but skipped entirely when needsResetOnPlayerDeath is false.
	/// </summary>
	void myReset2(KnightController knight) //reset when the player is killed
	{
		if(!needsResetOnPlayerDeath)
			return;
		CancelInvoke();
		StopAllCoroutines();
		
		if(!handleAnimator)
		{
			portal_Gfx.transform.position 		= orig_position;
			portal_Gfx.transform.rotation 		= orig_rotation;
			portal_Gfx.transform.localScale 	= orig_scale;
		}
		triggered				 			= false;
		portal_Gfx.SetActive(true);
	}
	
    
    void OnDestroy()
	{
		DeRegisterEvents();
	}
	
	/// <summary>
	/// Forwards to the OgreTalkController found in Start.
	/// </summary>
	void OgreTalk ()
	{
		ogreTalk.Magic();
	}
	
}
