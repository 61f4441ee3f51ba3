/*
 * Tilts the beam of a balance scale toward one side while the dishes keep their starting world
 * rotations. LeftDish and RightDish start a timed beam rotation toward one end of harmRotRange,
 * and keep resetting the dish rotations for one second longer than the rotation lasts. When the
 * rotation finishes, the side's message handler is notified. A level reset restores the beam and
 * the dishes.
 */
using UnityEngine;
using System.Collections;

public class ScaleController : MonoBehaviour
{
	public Transform[] dishes;
	public Vector2 harmRotRange = new Vector2(-15,15);
	/// <summary>
	/// World rotations of the dishes, captured in Initialize and reapplied by SetRots and Reset.
	/// </summary>
	private Quaternion[] startRots;
	
    public FGeneralObjMessageHandler onLeftDishDownMessage;
    public FGeneralObjMessageHandler onRightDishDownMessage;
	
	public float animationTime;
	public Transform harm;
	private Quaternion harmStartRot;
	
	private bool updating;
	private float updateEndTime;
	
	private bool animating;
	
	private float animEndTime;
	private float animStartTime;

	private bool eventsRegistered;
    
    private bool initialized;
	
    
	private void Start()
	{
	}
	
	/// <summary>
	/// A call during a run extends the end by secs instead of restarting. A run ending at t=5 moves
	/// to t=7 after UpdateFor(2).
	/// </summary>
	public void UpdateFor(float secs)
	{
		if(updating)
		{
			updateEndTime += secs;
			return;
		}
		
		updateEndTime = Time.time + secs;
		updating = true;
		StartCoroutine(CUpdate());
	}

	IEnumerator CUpdate()
	{
		while(Time.time < updateEndTime)
		{
            // Resetting every frame undoes whatever rotation the moving beam passes to the dishes.
            SetRots();
			yield return null;
		}
		updating = false;
	}
	
    public void SetRots()
    {
        for(int i=0; i<dishes.Length; i++)
		{
			dishes[i].rotation = startRots[i];
		}
    }
    
	/// <summary>
	/// Calls made while a rotation runs are ignored, including their done message.
	/// </summary>
	public void AnimateTowards(float tgt, FGeneralObjMessageHandler doneMessage = null)
	{
		if(animating)
			return;
		animating = true;
		
		animEndTime = Time.time + animationTime;
		animStartTime = Time.time;
		StartCoroutine(AnimateTowardsCo(tgt, doneMessage));
	}
	
	IEnumerator AnimateTowardsCo(float tgt, FGeneralObjMessageHandler doneMessage = null)
	{
		while(Time.time < animEndTime)
		{
			Vector3 oRot = harm.localRotation.eulerAngles;
			float progress = (Time.time - animStartTime) / animationTime;
            // progress goes from 0 to 1 and scales the target, while LerpAngle with Time.deltaTime
            // covers only that fraction of the remaining gap each frame. At 0.02 s per frame that
            // is 2%, so the beam trails the target and may not reach it.
            oRot.z = Mathf.LerpAngle(oRot.z, tgt * progress, Time.deltaTime);
			harm.localRotation = Quaternion.Euler(oRot);
 
            yield return null;
		}

        // The message is sent after the timed run ends, whatever angle the beam reached.
        if (doneMessage != null)
            doneMessage.Communicate();
        animating = false;
	}
	
	public void LeftDish()
	{
		AnimateTowards(harmRotRange.y, onLeftDishDownMessage);
		UpdateFor(animationTime + 1);
	}
	
	public void RightDish()
	{
		AnimateTowards(harmRotRange.x, onRightDishDownMessage);
		UpdateFor(animationTime + 1);
	}
	
	/// <summary>
	/// The flag keeps a repeat call from overwriting the starting rotations with later ones.
	/// </summary>
	private void Initialize()
	{
		if(initialized)
            return;
        
		startRots = new Quaternion[dishes.Length];
		for(int i=0; i<dishes.Length; i++)
		{
			startRots[i] = dishes[i].rotation;
		}
        
		harmStartRot = harm.localRotation;
		
        initialized = true;
	}
	
	private void Awake()
	{
		Initialize();
		RegisterEvents();
	}
	
	
	void OnDestroy()
	{
		DeRegisterEvents();
	}
	
	void RegisterEvents()
	{
		if(eventsRegistered)
			return;
		MainController.onGameLevelReset += Reset;
		eventsRegistered = true;
	}
	
	void DeRegisterEvents()
	{
		if(!eventsRegistered)
			return;
		MainController.onGameLevelReset -= Reset;
		eventsRegistered = false;
	}
	
	/// <summary>
	/// Restores the harm rotation, then the dishes' world rotations captured in Initialize, when the level resets.
	/// </summary>
	void Reset()
	{
		harm.localRotation = harmStartRot;
		for(int i=0; i<dishes.Length; i++)
		{
			dishes[i].rotation = startRots[i];
		}
	}
}
