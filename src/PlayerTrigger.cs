/*
 * Fires the base trigger once an object whose root is tagged Player has stayed inside for
 * endStayTime seconds. It also needs a linecast from this trigger to that root to hit nothing on
 * playerCheckMask. Entering arms the trigger and records the root. Staying does the timed and
 * visibility checks. Exiting with the triggered object disarms it. Each firing also hides the skip
 * button for two seconds, and can re-parent the object first.
 */
using UnityEngine;
using System.Collections;

public class PlayerTrigger : FTrigger
{
	private float endStayTime_r;
	private bool ready;

	private Transform cachedRoot;

	public Transform customTransform;
	public LayerMask playerCheckMask;

	public bool parentIncomingObj;
	public Transform parentTransform;

    private bool running;
    private float act_time;
	public float endStayTime = 2;
    public override void OnTriggerEnter(Collider other)
    {
    
        if ( other.transform.root.gameObject.CompareTag("Player") )
		{
       		cachedRoot = other.transform.root;
       		// The wait is counted from entry. With the default 2, an entry at t=10 can fire only
       		// once Time.time passes 12.
       		endStayTime_r = Time.time + endStayTime;
			ready = true;
		}
	}
    
	public override void OnTriggerStay(Collider other)
	{
		if(!ready)
			return;
		
		// When customTransform is set, this trigger never fires from stays.
		if(cachedRoot!=null && Time.time > endStayTime_r && customTransform==null)
		{
			//test for visibility might be important in things like firewheel triggers
			RaycastHit hit;
			
			//this allows us to prevent explosives or other obstacles from triggering this
			if(other.transform.root==cachedRoot && !Physics.Linecast(transform.position, other.transform.root.position, out hit, playerCheckMask.value))
			{
                // The collider's own object, not its root, is passed on and compared on exit.
                rObj = other.collider.gameObject;
                StartCoroutine("SkipButtonTimer", 2f);

                if (parentIncomingObj)
					rObj.transform.parent = parentTransform;

				Triggered(rObj);
			}
		}
	}
    
	public override void OnTriggerExit(Collider other)
	{
		if(other.collider.gameObject == rObj)
		{
			ready = false;
		}
	}

    /// <summary>
    /// Hides the skip button every frame until `time` seconds have passed. If a run is already
    /// active, a new start waits one frame and then moves the shared start time to now, which
    /// extends both loops to the new end.
    /// </summary>
    private IEnumerator SkipButtonTimer(float time)
    {
        if (running)
            yield return null;

        act_time = Time.time;

        running = true;
        while (Time.time < act_time + time)
        {
            GameGUIController.instance.skipButton.SetActive(false);
            yield return null;
        }

        running = false;
        yield break;
    }

}
