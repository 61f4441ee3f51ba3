/*
 * Finishes the level once the player has stayed in this trigger for endStayTime seconds with a
 * clear line of sight. Entering with a collider whose root is tagged Player caches that root and
 * starts the timer. After the delay, and unless the knight is on fire, OnTriggerStay checks that
 * nothing in playerCheckMask lies between customTransform (or this transform) and the player root.
 * If the line is clear, it hides the skip button, sends FinishedLevel to the player and calls
 * LevelFinished.
 */
using UnityEngine;

public class FinishTrigger : MonoBehaviour
{ 	
	private float endStayTime_r;
	public float endStayTime =2.0f;
	
	private bool ready = false;
	
	public LayerMask playerCheckMask;
	public Transform customTransform;
	
	private RaycastHit info;
	private Transform cachedRoot;
	
	/// <summary>
	/// Stops the finish from running again until a player reset clears it.
	/// </summary>
	private bool victoryTriggered;
	
	void Start()
	{
		MainController.onActualPlayerReset += PlayerReset;
	}
	
	void OnDestroy()
	{
		MainController.onActualPlayerReset -= PlayerReset;
	}

	private void PlayerReset()
	{
		victoryTriggered = false;
		ready = false;
		cachedRoot = null;
	}

	public void OnTriggerEnter(Collider other)
	{
		if(other.transform.root.gameObject.CompareTag("Player"))
		{
			cachedRoot = other.transform.root;
			// Each new player entry restarts the wait.
			endStayTime_r = Time.time + endStayTime;
			ready = true;
		}
	}
	
	public void OnTriggerStay(Collider other)
	{		
		if(victoryTriggered || cachedRoot == null) return;

		if(MainController.actualGolfLevel.actualKnight.onFire)
		{
			Debug.Log("Knight is on Fire can't let him complete level!!!");
			return;
		}
		if(Time.time > endStayTime_r && cachedRoot != null)
		{
			
			if(customTransform != null)
			{
				if(other.transform.root == cachedRoot && !Physics.Linecast(customTransform.position,other.transform.root.position, out info, playerCheckMask))
				{
					GameGUIController.instance.skipButton.SetActive(false);
					victoryTriggered = true;
					cachedRoot.gameObject.SendMessage("FinishedLevel",SendMessageOptions.DontRequireReceiver);
					MainController.actualGolfLevel.LevelFinished();
				}
			}
			
			if(customTransform == null)
			{
				if(other.transform.root == cachedRoot && !Physics.Linecast(transform.position,other.transform.root.position, out info, playerCheckMask))
				{
					GameGUIController.instance.skipButton.SetActive(false);
					victoryTriggered = true;
					cachedRoot.gameObject.SendMessage("FinishedLevel",SendMessageOptions.DontRequireReceiver);
					MainController.actualGolfLevel.LevelFinished();
				}
			}
		}
	}
}
