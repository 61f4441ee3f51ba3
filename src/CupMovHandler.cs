/*
 * Plays a water spill once the object spins fast enough around its x axis, ignoring the first
 * second after Awake, and hides it again after maxTime seconds. myReset, hooked to the level reset
 * event from Awake, restores the starting pose and re-arms the spill.
 */
using UnityEngine;

public class CupMovHandler : MonoBehaviour 
{
	public GameObject waterPlane;
	public ParticleSystem waterEffect;
	public float maxTime;
	public GameObject waterTrigger;
	private float act_time;
	private bool started;
	private Vector3 start_pos;
	private Quaternion start_rot;
	public GameObject toDisableOnHit;
	/// <summary>
	/// Set to one second after Awake; Update ignores rotation until then, so motion while the scene
	/// settles cannot start the spill.
	/// </summary>
	private float startEndTime;
	private bool registered;
	
	// Use this for initialization
	void Start () 
	{
		if(!waterEffect)
			waterEffect = GetComponent<ParticleSystem>();
		
		waterEffect.gameObject.SetActive(false);
	}

	private void Awake()
	{
		RegisterEvents();
		start_pos = transform.position;
		start_rot = transform.rotation;
		startEndTime = Time.time + 1;
	}
	// Update is called once per frame
	void Update () 
	{	
		if (Time.time < startEndTime)
			return;
		
		// Only positive x angular velocity counts, so spinning the other way never spills.
		if(rigidbody.angularVelocity.x > 0.1f)
		{
			DoGFX();	
		}
		else
		{
			// Because started stays true, spinning again after the effect is hidden here does not
			// bring it back before myReset.
			waterEffect.gameObject.SetActive(false);	
		}
	
	}
	
	void DoGFX()
	{
		if(started)
			return;
	
		started = true;
		waterPlane.gameObject.SetActive(true);
		waterEffect.gameObject.SetActive(true);
		
		if(toDisableOnHit != null)
			toDisableOnHit.SetActive(false);
		
		Invoke("StopGFX",maxTime);
	}

	void StopGFX()
	{
			waterEffect.gameObject.SetActive(false);
			waterPlane.gameObject.SetActive(false);

		if(waterTrigger)
			waterTrigger.SetActive(false);
	}

	/// <summary>
	/// Clearing started, the pending stop and the spent trigger lets the spill play again after a reset.
	/// </summary>
	public void myReset()
	{
		started = false;
		CancelInvoke("StopGFX");
		if(waterTrigger)
			waterTrigger.SetActive(true);
		transform.position = start_pos;
		transform.rotation = start_rot;	
		
		waterPlane.gameObject.SetActive(true);
		
		if(toDisableOnHit != null)
			toDisableOnHit.SetActive(true);
	}

	private void RegisterEvents()
	{
		MainController.onGameLevelReset+=myReset;	
		
		if(registered)
			return;
		
		
	}
	
	
	private void DeRegisterEvents()
	{
		MainController.onGameLevelReset-=myReset;	
		
		if(!registered)
			return;
		
	}

	private void OnDestroy()
	{
		DeRegisterEvents();
	}
	
}
