/*
 * Base panel that handles the show sound, active state, open/close tweens and an optional global
 * input lock. Hiding has two phases: HidePanel starts the close tweens, and FinalHide runs once
 * AddEndEvent has counted requiredHideEvents. With no tweens, or a required count of 0, HidePanel
 * finishes immediately.
 */
using UnityEngine;

public class FGUIBasePanel : MonoBehaviour {

	public EasyTween[] inOutTweens;
	public bool shown= false;
	public bool lockInputWhenShown;
	public string guiSoundName;

	protected bool eventsRegistered = false;
	public int requiredHideEvents;
	/// <summary>
	/// Reset to 0 on every show, so counts from an earlier hide never carry over.
	/// </summary>
	int endEventsReceived = 0;
	bool hiding = false;
	public bool handleIsActive = true;

	public virtual void Awake ()
	{
		RegisterEvents ();
	}

	public virtual void Start () {
	
	}

	public virtual void OnDestroy()
	{
		DeRegisterEvents ();
	}

	/// <summary>
	/// Returns true only on the first call, so overrides can subscribe to events exactly once and
	/// unsubscribe exactly once.
	/// </summary>
	public virtual bool RegisterEvents ()
	{
		if(!eventsRegistered)
		{
			eventsRegistered = true;
			return true;
		}
		return false;
	}
	public virtual bool DeRegisterEvents()
	{
		if(eventsRegistered)
		{
			eventsRegistered = false;
			return true;
		}
		return false;
	}

	public void TogglePanel()
	{
		if (shown) 
		{
			HidePanel();
		}
		else{
			ShowPanel();
		}
	}

	public virtual void ShowPanel()
	{
		Debug.Log ("ShowPanel " + gameObject.name + " shown " + shown);
		// A second show while shown does nothing, so sounds and tweens are not repeated; a show
		// during a hide reopens the panel.
		if (shown && !hiding)
			return;

		if(!string.IsNullOrEmpty(guiSoundName))
		{
			GuiSoundController.PlayClip(guiSoundName);
		}
		shown = true;
		if (handleIsActive) 
		{
			gameObject.SetActive (true);
		}
		if(inOutTweens!=null)
		{
			for(int i=0;i<inOutTweens.Length;i++)
			{
				if(!inOutTweens[i].IsObjectOpened())
					inOutTweens[i].OpenCloseObjectAnimation();
			}
		}
		if (lockInputWhenShown) 
		{
			GameController.inputLock = true;
		}
		hiding = false;
		endEventsReceived = 0;
	}

	public virtual void HidePanel()
	{
		if (!shown)
			return;
		if(!string.IsNullOrEmpty(guiSoundName))
		{
			GuiSoundController.PlayClip(guiSoundName);
		}
		hiding = true;
		// Only tweens that are currently open are toggled, so a tween that is already closed is
		// not reopened.
		if(inOutTweens!=null&&requiredHideEvents>0)
		{
			for(int i=0;i<inOutTweens.Length;i++)
			{
				if(inOutTweens[i].IsObjectOpened())
					inOutTweens[i].OpenCloseObjectAnimation();
			}
		}
		else{
			FinalHide();
		}
	}
	public virtual void FinalHide()
	{
		if (handleIsActive) 
		{
			gameObject.SetActive (false);
		}
		shown = false;
		if (lockInputWhenShown) 
		{
			GameController.inputLock = false;
		}
	}

	/// <summary>
	/// Counts only while hiding. For example, with requiredHideEvents 2 the second call during a
	/// hide runs FinalHide.
	/// </summary>
	public void AddEndEvent()
	{
		if(hiding)
		endEventsReceived++;
		if(hiding&&inOutTweens!=null&&endEventsReceived>=requiredHideEvents)
		{
			FinalHide();
		}
	}
}
