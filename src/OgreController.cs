/*
 * Places the ogre and plays its table-hit animation for a knight launch. Awake registers the
 * component as MainController.ogre, and OnDestroy clears that only if it still points here.
 * HitTable fires the HandHit animator trigger. HandHit then tells the launch controller the
 * animation is done and plays the hit sound. StopHandHitAnimation can abort the animation before
 * that happens.
 */
using UnityEngine;

public class OgreController : MonoBehaviour 
{
	public Animator thisAnimator;
	public KnightLaunchController klc;
	public OgreTalkController talkController;
	public Transform thisTransform;
	
	private	Vector3 restPosition;
	private	Quaternion restRotation;
	/// <summary>
	/// Set by HitTable and cleared by HandHit or StopHandHitAnimation, so the abort trigger is sent
	/// only while a hit is still pending.
	/// </summary>
	private bool handHitAnimationRunning;
	
    private void Awake()
    {
		if(thisTransform == null)
			thisTransform = transform;
        MainController.ogre = this;
    }
    
    public void Start()
    {
		if(thisAnimator==null)
       	 	thisAnimator = gameObject.GetComponent<Animator>();
        if(talkController == null)
            talkController = FindObjectOfType<OgreTalkController>();
    }
    
    public void OnDestroy () 
	{
	    if(MainController.ogre==this)
        {
	        MainController.ogre=null;
        }
    }
	
	
	public void GoToLaunchPosition(Vector3 pos, Quaternion rot)
	{
		thisTransform.position = pos;
		thisTransform.rotation = rot;	
	}
	
	public void GoToRestPosition()
	{
		thisTransform.position = restPosition;
		thisTransform.rotation = restRotation;	
	}
	
	/// <summary>
	/// Call this before GoToRestPosition; until then the rest fields hold their default values.
	/// </summary>
	public void SetRestPosition(Vector3 pos, Quaternion rot)
	{
		restPosition = pos;
		restRotation = rot;
	}
	
	
	public void HitTable(float force = 1)
	{
		if(Debug.isDebugBuild)
			Debug.Log("Ogre Controller HitTable "+Time.time);
		handHitAnimationRunning = true;
		thisAnimator.SetTrigger("HandHit");
	}
	
	public void StopHandHitAnimation()
	{
		if(handHitAnimationRunning)
			thisAnimator.SetTrigger("HandHitAbort");
		handHitAnimationRunning = false;
	}
	
	public void HandHit()
	{
		if(Debug.isDebugBuild)
			Debug.Log("Ogre Controller HandHit "+Time.time);
		handHitAnimationRunning = false;
		// Without a launch controller, the flag is still cleared but neither the completion call
		// nor the sound happens.
		if(klc!=null)
		{
			klc.OgreLaunchAnimComplete();
			GuiSoundController.PlayClip("HandHitFx");
		}
	}
}
