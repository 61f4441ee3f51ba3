/*
 * Trigger component that filters physics contacts by tag and layer, then forwards the event to
 * message handlers and an onTriggered callback. Trigger and collision enter/exit callbacks first
 * work out which object made contact, optionally using the object that owns its rigidbody. The
 * collision callbacks act only with useCollisionEnter. That object must pass CheckTag and
 * CheckLayer before Triggered or TriggeredExit runs. With disableAfterTrigger, the first trigger
 * schedules TriggerDisable, which deactivates rootObject or this GameObject. With
 * resetsOnLevelReset, the level-reset event reactivates and rearms it; the subscription is made in
 * Awake and removed in OnDestroy.
 */
using UnityEngine;
using System.Collections;

public class FTrigger : MonoBehaviour
{
	public string layerName = string.Empty;
	
	[Header("Trigger Setup")]
	public GameObject rootObject;
	
	public FGeneralObjMessageHandler messages;
	public FGeneralObjMessageHandler onExitMessages;
	public FGeneralObjMessageHandler toTriggererMessages;
	
	public bool forceObjectLayer = false;
	

	[Header("Trigger Options")]
	public bool useCollisionEnter = false;
	public bool ignoreTriggerEnter = false;
	public bool useTriggererRootRigidbody = false;
	
	[Header("When Triggered")]
	public bool checkLayer;
	public LayerMask layerMask;
	public string[] tagsMask;
	
	public bool sendTriggererObject;
	public bool sendTriggerGO;
	
	public bool disableAfterTrigger = false;
	public float disableTime;
	
	[Header("Runtime")]
	public bool triggered;
	public Transform thisTransform;
	
	public System.Action onTriggered;
	public bool resetsOnLevelReset = false;
	
	public bool raycastCheck = false;
	public LayerMask raycastCheckMask;
	
	protected Collider lColl;
	protected GameObject rObj;
	
	/// <summary>
	/// Last object that passed the filters. It is not set by OnTriggerEnter or OnTriggerExit_co.
	/// </summary>
	protected GameObject validTriggererObject;
	
	/// <summary>
	/// Keeps the level-reset handler from being subscribed or removed twice.
	/// </summary>
	bool registered = false;
	
	public virtual void Start()
	{
		thisTransform = transform;
		
		if(messages != null) messages.Setup();
		if(toTriggererMessages != null) toTriggererMessages.Setup();
		
		if(onExitMessages != null) onExitMessages.Setup();
	
		// Moves this object onto the layer named by layerName.
		if(forceObjectLayer)
		{
			thisTransform.gameObject.layer = LayerMask.NameToLayer(layerName);
		}
	}
	
	void Awake()
	{
		RegisterEvents();
	}
	
	public virtual void ResetTrigger()
	{
		triggered = false;
		CancelInvoke("TriggerDisable");
		// Cancels every pending Invoke on this behaviour, including a scheduled TriggerDisable.
		CancelInvoke();
	}
	
	public virtual void TriggerEnable()
	{
		if(rootObject)
		{
			rootObject.SetActive(true);
		}
		else if(gameObject != null)
		{
			gameObject.SetActive(true);
		}
		
		// Reactivates first, then rearms, so triggered is false when the object is live again.
		ResetTrigger();
	}
	
	public virtual void ResetEvent()
	{
		if(resetsOnLevelReset)
		{
			TriggerEnable();
		}
	}
	
	public virtual void TriggerDisable()
	{
		ObjectDisable();
	}
	
	public virtual void OnTriggerStay(Collider other){}
	
	public virtual void OnTriggerEnter(Collider other)
	{
		if(ignoreTriggerEnter) return;
		
		// A contact is ignored if something in raycastCheckMask lies between this trigger and the
		// triggerer's rigidbody, or the collider's own transform when it has none. Debug builds
		// log the hit and draw the blocked line for 20 s.
		if(raycastCheck)
		{
			RaycastHit hit;
			Rigidbody rb = other.attachedRigidbody;
			if(rb != null)
			{
				if(Physics.Linecast(transform.position,rb.transform.position,out hit, raycastCheckMask))
				{
					if(Debug.isDebugBuild) Debug.Log("Trigger "+gameObject.name+" didn't pass raycast check"+" "+" HIT :"+hit.collider.gameObject.name+" Triggerer =" +other.gameObject.name);
					if(Debug.isDebugBuild)
					{
						 Debug.DrawLine(transform.position,hit.point,Color.red,20);
						 Debug.DrawLine(hit.point, other.transform.position, Color.green,20f);
					}
					return;
				}
			}
			else
			{
				if(Physics.Linecast(transform.position,other.transform.position,out hit, raycastCheckMask))
				{
					if(Debug.isDebugBuild) Debug.Log("Trigger "+gameObject.name+" didn't pass raycast check"+" "+" HIT :"+hit.collider.gameObject.name+" Triggerer = " +other.gameObject.name);
					if(Debug.isDebugBuild)
					{
						 Debug.DrawLine(transform.position,hit.point,Color.red,20);
						 Debug.DrawLine(hit.point, other.transform.position, Color.green,20f);
					}
					return;
				}
			}
		}
	
		lColl = other;
		rObj = other.gameObject;
		
		// A child collider then counts as the object carrying its rigidbody, so tag and layer are
		// tested on that object.
		if(useTriggererRootRigidbody && other.attachedRigidbody != null)
		{
			rObj = other.attachedRigidbody.gameObject;
		}
		
		if(CheckTag(rObj) && CheckLayer(rObj))
			Triggered(rObj);
	}
	
	public virtual IEnumerator OnTriggerEnter_co(Collider other)
	{
		rObj = other.gameObject;
		
		if(useTriggererRootRigidbody && other.attachedRigidbody != null)
		{
			rObj = other.attachedRigidbody.gameObject;
		}
		
		if(CheckTag(rObj) && CheckLayer(rObj))
		{
			validTriggererObject = rObj;
			Triggered(rObj);
		}
		yield break;
	}
	
	public virtual void OnCollisionEnter(Collision other)
	{
		if(!useCollisionEnter) return;
	
		rObj = other.collider.gameObject;
		
		if(useTriggererRootRigidbody && other.collider.attachedRigidbody != null)
		{
			rObj = other.collider.attachedRigidbody.gameObject;
		}
		
		if(CheckTag(rObj) && CheckLayer(rObj))
		{
			validTriggererObject = rObj;
			Triggered(rObj);
		}
	}
	
	public virtual IEnumerator OnCollisionEnter_co(Collision other)
	{
		rObj = other.collider.gameObject;
		
		if(useTriggererRootRigidbody && other.collider.attachedRigidbody != null)
		{
			rObj = other.collider.attachedRigidbody.gameObject;
		}
		
		if(CheckTag(rObj) && CheckLayer(rObj))
		{
			validTriggererObject = rObj;
			Triggered(rObj);
		}
		yield break;
	}
	
	
	
	public virtual void OnTriggerExit(Collider other)
	{
		if(ignoreTriggerEnter) return;
	
		rObj = other.gameObject;
		
		if(useTriggererRootRigidbody && other.attachedRigidbody != null)
		{
			rObj = other.attachedRigidbody.gameObject;
		}
		
		if(CheckTag(rObj) && CheckLayer(rObj))
		{
			validTriggererObject = rObj;
			TriggeredExit(rObj);
		}
	}
	
	public virtual IEnumerator OnTriggerExit_co(Collider other)
	{
		rObj = other.gameObject;
		
		if(useTriggererRootRigidbody && other.attachedRigidbody != null)
		{
			rObj = other.attachedRigidbody.gameObject;
		}
		
		if(CheckTag(rObj) && CheckLayer(rObj))
		{
			TriggeredExit(rObj);
		}
		yield break;
	}
	
	public virtual void OnCollisionExit(Collision other)
	{
		if(!useCollisionEnter) return;
		
		rObj = other.collider.gameObject;
		
		if(useTriggererRootRigidbody && other.collider.attachedRigidbody != null)
		{
			rObj = other.collider.attachedRigidbody.gameObject;
		}
		
		if(CheckTag(rObj) && CheckLayer(rObj))
		{
			validTriggererObject = rObj;
			TriggeredExit(rObj);
		}
	}
	
	public virtual IEnumerator OnCollisionExit_co(Collision other)
	{
		rObj = other.collider.gameObject;
		
		if(useTriggererRootRigidbody && other.collider.attachedRigidbody != null)
		{
			rObj = other.collider.attachedRigidbody.gameObject;
		}
		
		if(CheckTag(rObj) && CheckLayer(rObj))
		{
			validTriggererObject = rObj;
			TriggeredExit(rObj);
		}
		yield break;
	}
	
	/// <summary>
	/// Sends the messages with no triggerer and skips the once-only check in Triggered, so it sends
	/// on every call.
	/// </summary>
	public virtual void Triggered_Network()
	{
		triggered = true;
		Communicate_Network();
		
		if(disableAfterTrigger)
		{
			Invoke("TriggerDisable",disableTime);
		}
	}
	
	public virtual void Triggered(GameObject triggerer)
	{
		// With disableAfterTrigger, later contacts are ignored until ResetTrigger clears
		// triggered. Without it, every contact that passes the filters fires.
		if(disableAfterTrigger && triggered) return;
		
		triggered = true;
		Communicate(triggerer);
		
		if(disableAfterTrigger)
		{
			Invoke("TriggerDisable",disableTime);
		}
	}
	
	public virtual void TriggeredExit(GameObject triggerer)
	{
		// The same guard also drops exits that come after a once-only trigger.
		if(disableAfterTrigger && triggered) return;
		CommunicateExit(triggerer);
	}
	
	public virtual bool CheckTag(GameObject triggerer)
	{
		// A null or empty tag list accepts any object; otherwise any one matching tag is enough.
		if(tagsMask == null || tagsMask.Length == 0) return true;
	
		for(int i = 0; i < tagsMask.Length; i++)
		{
			if(triggerer.CompareTag(tagsMask[i])) return true;
		}
		
		return false;
	}
	
	public virtual bool CheckLayer(GameObject triggerer)
	{
		if(checkLayer)
		{
			return FTools.IsInLayerMask(triggerer,layerMask);		
		}
		else
		{
			return true;
		}
	}
	
	/// <summary>
	/// messages gets the triggerer, this GameObject, or nothing, and sendTriggererObject takes
	/// priority. toTriggererMessages is aimed at the triggerer and receives this GameObject only
	/// with sendTriggerGO.
	/// </summary>
	public virtual void Communicate(GameObject triggerer)
	{
		if(messages != null)
		{
			if(sendTriggererObject)
			{
				messages.Communicate(triggerer);
			}
			else if(sendTriggerGO)
			{
				messages.Communicate(gameObject);
			}
			else
			{
				messages.Communicate();
			}
		}
		
		if(toTriggererMessages != null)
		{
			toTriggererMessages.SetTarget(triggerer);
			
			if(sendTriggerGO)
			{
				toTriggererMessages.Communicate(gameObject);
			}
			else
			{
				toTriggererMessages.Communicate();
			}
		}
		
		if(onTriggered != null)
		{
			onTriggered();
		}
	}
	
	public virtual void Communicate_Network()
	{
		if(messages != null)
		{
			messages.Communicate();
		}
		
		if(toTriggererMessages != null)
		{
			toTriggererMessages.Communicate();
		}
		
		if(onTriggered != null)
		{
			onTriggered();
		}
	}
	
	public virtual void CommunicateExit(GameObject triggerer)
	{
		if(onExitMessages != null)
		{
			if(sendTriggererObject)
			{
				onExitMessages.Communicate(triggerer);
			}
			else
			{
				onExitMessages.Communicate();
			}
		}
	}
	
	public virtual void ObjectDisable()
	{
		// rootObject, when set, is the object switched off, so the whole hierarchy it heads
		// disappears together.
		if(rootObject)
		{
			rootObject.SetActive(false);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Drops stored references and the callback, then unsubscribes from level reset.
	/// </summary>
	public virtual void OnDestroy()
	{
		lColl = null;
		rObj = null;
		onTriggered = null;
		
		DeRegisterEvents();
	}

	/// <summary>
	/// Returns false when already registered, true when this call registered.
	/// </summary>
	public virtual bool RegisterEvents()
	{
		if(registered) return false;
		
		if(resetsOnLevelReset)
		{
			MainController.onGameLevelReset += ResetEvent;
		}
		
		registered = true;
		
		return true;
	}
	
	public virtual bool DeRegisterEvents()
	{
		if(!registered) return false;
	
		if(resetsOnLevelReset)
		{
			MainController.onGameLevelReset -= ResetEvent;
		}
		
		registered = false;
		
		return true;
	}
}
