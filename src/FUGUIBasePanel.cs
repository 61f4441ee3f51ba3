/*
 * Runs a panel's show and hide cycle around a set of open/close tweens. ShowPanel marks the panel
 * shown, activates it, opens any tweens that are closed and schedules FinalShow after the longest
 * of their durations. HidePanel sets hiding and closes the open tweens. It then finishes at once
 * through FinalHide, or waits for AddEndEvent to be called requiredHideEvents times. FinalHide
 * clears the flags and deactivates the object. Next and Prev hide this panel and show a linked
 * panel after a delay.
 */
using UnityEngine;
using System;

public class FUGUIBasePanel : MonoBehaviour {

    /// <summary>
    /// Each tween is toggled by OpenCloseObjectAnimation, so ShowPanel flips only the tweens that
    /// are closed and HidePanel flips only the ones that are open.
    /// </summary>
    public EasyTween [] inOutTweens;
    public FUGUIBasePanel[] subPanels;
    public RectTransform _rectTransform;

    public bool enableSubPanelsOnEnable = true;
    public bool disableSubPanelsOnHide;

    public GameObject[] toActivateGameObjects;
    public bool handleIsActive = true;

	/// <summary>
	/// shown is true from the start of ShowPanel until FinalHide, while shownCompletely turns true
	/// only when FinalShow runs after the open animations.
	/// </summary>
	public bool shown;
    public bool shownCompletely;
    public bool lockInputWhenShown;

    public String guiSoundName;
    public String guiSoundName_hide;
    public bool soundOnlyOnShow = true;

    public GameObject debugButtonsRoot;
    public float timeBeforeOtherPanel;

    public FUGUIBasePanel nextPanel;
    public FUGUIBasePanel prevPanel;

    public bool blockInputWhenShown;
    
    public GameObject[] developmentBuildGO;

    protected bool eventsRegistered;

	/// <summary>
	/// The number of AddEndEvent calls that must arrive during a hide before FinalHide runs. With
	/// 0, the hide finishes inside HidePanel.
	/// </summary>
	public int requiredHideEvents;
	int endEventsReceived;
	/// <summary>
	/// Set from HidePanel until FinalHide. It stops repeated HidePanel calls and tells ShowPanel
	/// that a hide is being interrupted.
	/// </summary>
	bool hiding;


    public virtual void Toggle()
    {
        if (!shown)
        {
            ShowPanel();
        }
        else
        {
            HidePanel();
        }
    }

    public virtual void Toggle(bool show)
    {
        if (show)
        {
            ShowPanel();
        }
        else
        {
            HidePanel();
        }
    }

    protected virtual void ToggleToActivateGameObjects(bool active)
    {
        if (toActivateGameObjects != null)
        {
            for (int i = 0; i < toActivateGameObjects.Length; i++)
            {
                if (toActivateGameObjects[i] != null)
                {
                    toActivateGameObjects[i].SetActive(active);
                }
            }
        }
    }

    protected virtual void ToggleSubPanels(bool show)
    {
        if (subPanels != null)
        {
            for (int i = 0; i < subPanels.Length; i++)
            {
                if (show)
                {
                    subPanels[i].ShowPanel();
                }
                else
                {
                    subPanels[i].HidePanel();
                }
            }
        }
    }


	virtual public void Awake(){
        RegisterEvents();
	
		if(_rectTransform == null){
			_rectTransform = GetComponent<RectTransform>();
		}

        // A panel that is already active at load counts as fully shown, so ShowPanel returns at
        // once until the panel has been hidden.
        if (handleIsActive)
        {
            if (gameObject.activeSelf)
            {
                shown = true;
                shownCompletely = true;
            }
        }
    }


    virtual public void Start()
    {

    }

	virtual public void OnDestroy() {
		DeRegisterEvents();
	}


    protected virtual void OnEnable()
    {

    }

    protected virtual void OnDisable()
    {
        // If the object is deactivated during a hide, the tweens jump to their end values and the
        // hide completes now instead of waiting for end events.
        if (hiding)
        {
            if (inOutTweens != null)
            {
                for (int i = 0; i < inOutTweens.Length; i++)
                {
                    inOutTweens[i].SetEndValues();
                }
            }
            FinalHide();
        }
    }

    /// <summary>
    /// This only flips the flag. It returns true just on the call that changes the state, so
    /// overrides can subscribe once.
    /// </summary>
    public virtual bool RegisterEvents()
    {
        if (!eventsRegistered)
        {
            eventsRegistered = true;
            return true;
        }
        return false;
    }

    public virtual bool DeRegisterEvents()
    {
        if (eventsRegistered)
        {
            eventsRegistered = false;
            return true;
        }
        return false;
    }

    public void TogglePanel()
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("FUGUIBasePabel " + gameObject.name + " TOGGLE   shown =" + shown);
        }
        if (shown)
        {
            HidePanel();
        }
        else
        {
            ShowPanel();
        }
    }

    virtual public void ShowPanel()
    {
        

        // Only a panel that has fully shown ignores the call. A call made during the open
        // animation goes ahead and runs the show again.
        if (shownCompletely)
        {
            return;
        }


        if (!string.IsNullOrEmpty(guiSoundName))
        {
            GuiSoundController.PlayClip(guiSoundName);
        }


        shown = true;
        shownCompletely = false;

        if (handleIsActive)
        {
            gameObject.SetActive(true);
        }

        float maxDuration = 0;
        // When a hide is interrupted, the tweens are reset to their start values so that they open
        // from the beginning.
        if (hiding)
        {
            if (inOutTweens != null)
            {
                for (int i = 0; i < inOutTweens.Length; i++)
                {
                    inOutTweens[i].SetStartValues();
                }
            }
            hiding = false;
        }

        if (inOutTweens != null)
        {

            for (int i = 0; i < inOutTweens.Length; i++)
            {
                // Only tweens that are started here add to the delay. Example: new tweens of 0.3 s
                // and 0.5 s schedule FinalShow at 0.5 s, and if none start it runs with a 0 delay.
                if (!inOutTweens[i].IsObjectOpened())
                {
                    inOutTweens[i].OpenCloseObjectAnimation();
                    float animDuration = inOutTweens[i].GetAnimationDuration();
                    if (animDuration > maxDuration)
                    {
                        maxDuration = animDuration;
                    }
                }
            }
        }
		hiding = false;
        ToggleToActivateGameObjects(true);
		// The counter starts again at zero on each show, so end events from an earlier hide are
		// not counted.
		endEventsReceived = 0;
        if (debugButtonsRoot != null)
        {
            if (Debug.isDebugBuild)
            {
                debugButtonsRoot.SetActive(true);
            }
            else
            {
                debugButtonsRoot.SetActive(false);
            }
        }

        if (developmentBuildGO != null)
        {
            for (int i = 0; i < developmentBuildGO.Length; i++)
            {
                if (developmentBuildGO[i] != null)
                {
                    developmentBuildGO[i].SetActive(Debug.isDebugBuild);
                }
            }
        }

        if (enableSubPanelsOnEnable)
        {
            ToggleSubPanels(true);
        }

        Invoke("FinalShow", maxDuration);
    }

    protected virtual void FinalShow()
    {
        shownCompletely = true;
    }

    virtual public void HidePanel()
    {
        // A panel that is already hidden or already hiding ignores the call.
        if (!shown || hiding)
        {
            return;
        }

        // guiSoundName_hide plays on hide. guiSoundName plays here only when soundOnlyOnShow is
        // false.
        if (!string.IsNullOrEmpty(guiSoundName_hide))
        {
            GuiSoundController.PlayClip(guiSoundName_hide);
        }
        else if (!string.IsNullOrEmpty(guiSoundName) && !soundOnlyOnShow)
        {
            GuiSoundController.PlayClip(guiSoundName);
        }
		hiding = true;
        shownCompletely = false;
        // Cancels a FinalShow that is still pending, so it cannot mark the panel fully shown after
        // the hide has begun.
        CancelInvoke("FinalShow");
        if (disableSubPanelsOnHide)
        {
            ToggleSubPanels(false);
        }

        if (inOutTweens != null)
        {
            for (int i = 0; i < inOutTweens.Length; i++)
            {
                if (inOutTweens[i].IsObjectOpened())
                {
                    inOutTweens[i].OpenCloseObjectAnimation();
                }
            }
        }

		// A nonzero requiredHideEvents with no tweens can never finish through tween end events,
		// so that case is only logged.
		if (requiredHideEvents == 0) {
			FinalHide();
		} else if(inOutTweens == null || inOutTweens.Length == 0) {
			Debug.LogError (this + ": <b>requiredEvents != 0 but no outTweens! (will not hide probably)</b>");
		}
    }

    virtual public void FinalHide()
    {
		shown = false;
		shownCompletely = false;
		hiding = false;

		if (handleIsActive) {
			gameObject.SetActive (false);
		}
		ToggleToActivateGameObjects(false);
    }
	
	/// <summary>
	/// Calls made outside a hide are ignored. Example: with requiredHideEvents 2, the second call
	/// made during a hide runs FinalHide, provided inOutTweens is not null.
	/// </summary>
	public void AddEndEvent() {
		if (hiding) {
			endEventsReceived++;
		}

		if (hiding && inOutTweens != null && endEventsReceived >= requiredHideEvents) {
			FinalHide();
		}
	}


    virtual public void Next()
    {
        if (!shown)
        {
            return;
        }

        // The other panel is shown on this fixed delay, whether or not this panel's hide has
        // finished by then.
        Invoke("ShowNextPanel", timeBeforeOtherPanel);

        HidePanel();
    }

    virtual public void Prev()
    {
        if (!shown)
        {
            return;
        }

        Invoke("ShowPrevPanel", timeBeforeOtherPanel);
        HidePanel();
    }

    public void ShowNextPanel()
    {
        if (nextPanel != null)
        {
            nextPanel.ShowPanel();
        }
    }

    public void ShowPrevPanel()
    {
        Debug.Log("FGUIBasePanel ShowPrevPanel", this);
        if (prevPanel != null)
        {
            prevPanel.ShowPanel();
        }
    }

}
