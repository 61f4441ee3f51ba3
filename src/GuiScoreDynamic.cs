/*
 * Shows a floating status or score message on a UI Text and animates it through four phases:
 * fade-in, show, fade-out and final. After the last phase it hides the message and hands the score
 * to a callback. The Show overloads fill in defaults and funnel into one method that sets text,
 * colour and position and starts HideCo. ShowChain places the text at the chain holder and starts
 * HideCo2, which runs only once until Hide clears the shared done flag. A phase either plays a
 * reusable GoTween built in Awake, copying its values into the text and transform each frame until
 * its completion handler clears the phase flag, or just waits that phase's duration in real time.
 */
using UnityEngine;
using System.Collections;
using System;
using ch.sycoforge.Decal;

public class GuiScoreDynamic : MonoBehaviour {

	/// <summary>
	/// Set true by Show and ShowChain and false by Hide, so it tells a caller whether this display
	/// is currently running a sequence.
	/// </summary>
	public bool inUse = false;
	
	/// <summary>
	/// Receives the message and its colour; the fade phases write alpha into it through tmpColor
	/// every frame.
	/// </summary>
	public UnityEngine.UI.Text text;
	/// <summary>
	/// Used by the overloads that take no time, and substituted when the full Show gets -1; it only
	/// feeds endTime, while the phase durations decide how long the message actually stays.
	/// </summary>
	public float surviveTime = 1.0f;
	/// <summary>
	/// Optional; when set, opening and closing go through its open/close animation instead of plain
	/// SetActive calls.
	/// </summary>
	public EasyTween tween;
	float endTime;
	/// <summary>
	/// Used by the overloads without a position; if this is left at zero, Show falls back to the
	/// screen-centre target.
	/// </summary>
	public Vector3 defaultPosition;

	public Vector3 finalScale = new Vector3(0.6f, 0.6f, 0.6f);
	public float startZ = 0;
	public float actualOpacity = 0;
	/// <summary>
	/// Its position is read once, in Awake, as the fade-out destination, so it must be assigned
	/// before Awake; moving this transform later does not change the tween.
	/// </summary>
	public Transform endPosTarget;
	/// <summary>
	/// Supplies the z used for every shown message, and the position when none is given.
	/// </summary>
	public Transform centerOfScreenTarget;
	/// <summary>
	/// Anchor position for chain combo messages shown by ShowChain.
	/// </summary>
	public Transform chainHolder;
	/// <summary>
	/// Stored on each Show call and invoked by Hide with lastScore.
	/// </summary>
	System.Action<float> doneCallback;

	/// <summary>
	/// Working colour: the phases change only its alpha and write it back to the text, keeping the
	/// RGB chosen in Show.
	/// </summary>
	Color tmpColor;

	TweenInfoHolder currentTweenInfo;
	Vector3 tgtPos;
	/// <summary>
	/// Score passed to Show, handed back unchanged through the done callback.
	/// </summary>
	float lastScore;
	
	public bool useGoTween = false;
	GoTween cGoTween;

	// fade in relate
	private GoTween fadeInTween;
	/// <summary>
	/// Tween target objects: GoKit animates their alpha, scale and position fields by name, and the
	/// Update methods copy those fields to the text and transform.
	/// </summary>
	[SerializeField]
	private TweenInfoHolder fadeInTweenInfo;
	public bool enableFadeInTween = true;
	public float fadeinTime = 0.6f;
	public GoEaseType fadeInEase = GoEaseType.BounceIn;

	// show tween relate
	private GoTween showTween;
	private TweenInfoHolder showTweenInfo;
	public bool enableShowTween = true;
	public float showTime = 1.0f;
	public Vector3 showTargetScale;
	public GoEaseType showEaseType;

	// fade out relate
	private GoTween fadeOutTween;
	[SerializeField]
	private TweenInfoHolder fadeOutTweenInfo;
	public bool enableFadeOutTween = true;
	public float fadeOutTime = 1.0f;
	public GoEaseType fadeOutEase = GoEaseType.BounceOut;
	/// <summary>
	/// Defaults to 1, so by default the fade-out moves and shrinks the text without making it
	/// transparent.
	/// </summary>
	public float fadeOutTargetAlpha = 1.0f;
	public Vector3 fadeOutTargetScale = Vector3.zero;
	/// <summary>
	/// Phase flags: each Play method sets one, its completion handler clears it, and the coroutines
	/// poll it to know when to move on to the next phase.
	/// </summary>
	private bool fadingIn = false;
	private bool showing = false;
	private bool fadingOut = false;
	private bool showingFinal = false;

	// final tween relate
	private GoTween finalTween;
	private TweenInfoHolder finalTweenInfo;
	public bool enableFinalTween = true;
	public float finalTime = 0.3f;
	public Vector3 finalTargetScale;
	public GoEaseType finalEaseType;
	/// <summary>
	/// Alpha the final phase animates to, starting from whatever alpha the text has when that phase
	/// begins.
	/// </summary>
	public float finalOpacity = 0.3f;
	/// <summary>
	/// When set, each Show pauses the editor via Debug.Break right after the message is placed.
	/// </summary>
	public bool breakOnShow = false;

	// chain combo display relate
	private bool done = false;

	// Use this for initialization
	public void Awake () {
		// Tweens are built once here from the current inspector values, so later changes to
		// durations, eases or target scales take effect only after CreateTweens runs again; it is
		// also on the context menu.
		CreateTweens();
	}


	public void Start(){
		startZ = this.transform.position.z;
	}

	// Show different status effect string
	public void Show(string message, System.Action<float> dCbk = null, float rScore = 0){
		// The overloads fill in red, surviveTime and defaultPosition for whatever the caller
		// leaves out.
		Show(message, Color.red, surviveTime, defaultPosition, dCbk, rScore);
	}

	public void Show(string message, Vector3 wPos, System.Action<float> dCbk = null, float rScore = 0){
		Show (message, Color.red, surviveTime, wPos, dCbk, rScore);
	}

	public void Show(string message, Color color,  System.Action<float> dCbk = null, float rScore = 0){
		Show (message, color, surviveTime, defaultPosition, dCbk, rScore);
	}

	public void Show(string message, Color color, Vector3 wPos, System.Action<float> dCbk = null, float rScore = 0){
		Show (message, color, surviveTime, wPos, dCbk, rScore);
	}

	public void Show(string message, Color color, float wTime, System.Action<float> dCbk = null, float rScore = 0){
		Show (message, color, wTime, defaultPosition, dCbk, rScore);
	}

	public void Show(string message, Color color, float wTime, Vector3 wPos, System.Action<float> dCbk = null, float rScore = 0){
		inUse = true;
		// Clearing done lets a later ShowChain start its own sequence.
		done = false;
		doneCallback = dCbk;
		
		tmpColor = color;

		lastScore = rScore;
		actualOpacity = 0;

		
		// -1 means use surviveTime.
		if(wTime == -1){
			wTime = surviveTime;
		}
		
		text.text = message;
		text.color = color;

		// Vector3.zero means no position was given; for example, a defaultPosition left at zero
		// places the message at centerOfScreenTarget.
		if(wPos != Vector3.zero){
			tgtPos = wPos;
		} else {
			tgtPos = centerOfScreenTarget.position;
		}
		// The z always comes from the centre target, whatever position was passed.
		tgtPos.z = centerOfScreenTarget.position.z;
		endTime = Time.realtimeSinceStartup + wTime;
		
		this.transform.position = tgtPos;
		
		// Opens through the EasyTween only when it is not already open; with no tween, or an
		// already open one, the object is just activated.
		if(tween && !tween.IsObjectOpened()){
			tween.OpenCloseObjectAnimation();
		} else {
			this.gameObject.SetActive(true);
		}
		
		tmpColor = color;
		
		if(breakOnShow){
			Debug.Break();
		}
		// The object is activated above first, because a coroutine cannot be started on an
		// inactive GameObject.
		StartCoroutine(HideCo());
	}

	// Show chain combo
    public void ShowChain(string message, Color color, System.Action<float> dCbk, float rScore = 0){
		// Unlike Show, this does not reset done, so while a chain sequence runs a new call only
		// replaces the text and colour.
		inUse = true;
		doneCallback = dCbk;
		
		tmpColor = color;
		
		lastScore = rScore;
		actualOpacity = 0;
		text.text = message;
		text.color = color;

		tgtPos = chainHolder.position;
		tgtPos.z = centerOfScreenTarget.position.z;
		endTime = Time.realtimeSinceStartup + surviveTime;
		
		this.transform.position = tgtPos;
		// Scale is reset to one because the previous sequence may have left it at the fade-out or
		// final scale.
		this.transform.localScale = Vector3.one;

		if(tween && !tween.IsObjectOpened()){
			tween.OpenCloseObjectAnimation();
		} else {
            this.gameObject.SetActive(true);
		}
		
		tmpColor = color;
		
		if(breakOnShow){
			Debug.Break();
		}
		StartCoroutine(HideCo2());
	}

	void OpacityShow(AbstractGoTween completedTween){
	}

	// run the show sequence, then hide
	IEnumerator HideCo(){

		// When a tween is disabled, the phase waits the same duration in real time, so the overall
		// timing stays the same.
		if(enableFadeInTween){
			this.PlayFadeIn();
			while(fadingIn){
				this.UpdateFadeIn();
				yield return 0;
			}
		} else {
			// Real time is used so the wait, like the tweens, ignores Time.timeScale.
			float eTime = Time.realtimeSinceStartup + fadeinTime;
			while(Time.realtimeSinceStartup < eTime){
				yield return 0;
			}
		}
		if(enableShowTween){
			this.PlayShow();
			while(showing){
				this.UpdateShow();
				yield return 0;
			}
		} else {
			float eTime = Time.realtimeSinceStartup + showTime;
			while(Time.realtimeSinceStartup < eTime){
				yield return 0;
			}
		}

		if(enableFadeOutTween){
			this.PlayFadeOut();
			while(fadingOut){
				this.UpdateFadeOut();
				yield return 0;
			}
		} else {
			float eTime = Time.realtimeSinceStartup + fadeOutTime;
			while(Time.realtimeSinceStartup < eTime){
				yield return 0;
			}
		}

		if(enableFinalTween){
			this.PlayFinal();
			while(showingFinal){
				this.UpdateFinal();
				yield return 0;
			}
		} else {
			float eTime = Time.realtimeSinceStartup + finalTime;
			while(Time.realtimeSinceStartup < eTime){
				yield return 0;
			}
		}

		// Hide runs the done callback and closes the display only after all four phases have
		// finished.
		this.Hide();
	}

	// handle show scoreChain combo
	IEnumerator HideCo2(){
		
		// done stays true until Hide, so of several overlapping ShowChain calls only the first
		// runs a sequence; the later coroutines return at once.
		if(done){
			yield break;
		}
		done = true;

		// The fade-in tween is used only when the object is still inactive at this point;
		// otherwise the chain just waits fadeinTime.
		if(enableFadeInTween == true && !this.gameObject.activeSelf){
			this.PlayFadeIn();
			while(fadingIn){
				this.UpdateFadeIn();
				yield return 0;
			}
		} else {
			float eTime = Time.realtimeSinceStartup + fadeinTime;
			while(Time.realtimeSinceStartup < eTime){
				yield return 0;
			}
		}
		if(enableShowTween){
			this.PlayShow();
			while(showing){
				this.UpdateShow();
				yield return 0;
			}
		} else {
			float eTime = Time.realtimeSinceStartup + showTime;
			while(Time.realtimeSinceStartup < eTime){
				yield return 0;
			}
		}
		
		if(enableFadeOutTween){
			this.PlayFadeOut();
			while(fadingOut){
				this.UpdateFadeOut();
				yield return 0;
			}
		} else {
			float eTime = Time.realtimeSinceStartup + fadeOutTime;
			while(Time.realtimeSinceStartup < eTime){
				yield return 0;
			}
		}
		
		if(enableFinalTween){
			this.PlayFinal();
			while(showingFinal){
				this.UpdateFinal();
				yield return 0;
			}
		} else {
			float eTime = Time.realtimeSinceStartup + finalTime;
			while(Time.realtimeSinceStartup < eTime){
				yield return 0;
			}
		}
		
		this.Hide();
	}

	/// <summary>
	/// The callback runs before closing, with inUse already false; done is cleared in both branches
	/// so the next ShowChain can run.
	/// </summary>
	public void Hide(){
		inUse = false;
		if(doneCallback != null){
			doneCallback(lastScore);
		}
		if(tween){
			if(tween.IsObjectOpened()){
				tween.OpenCloseObjectAnimation();
			}
			done = false;
		} else {
			this.gameObject.SetActive(false);
			done = false;
		}
		Debug.Log("Hide() ");
	}

    //************G0 Tween BEGIN

    [ContextMenu("CreateTweens")]
    private void CreateTweens()
    {
        this.fadeInTween = this.CreateFadeInTween();
        this.fadeOutTween = this.CreateFadeOutTween();
        this.showTween = this.CreateShowTween();
        this.finalTween = this.CreateFinalTween();
    }

    private GoTween CreateFadeInTween()
    {
        this.fadeInTweenInfo = new TweenInfoHolder();
        this.fadeInTweenInfo.scale = Vector3.zero;

        // Absolute targets (last argument false): alpha 0 and scale zero, set in PlayFadeIn, rise
        // to alpha 1 and scale one, for example over the default 0.6 s with BounceIn.
        FloatTweenProperty alphaProperty = new FloatTweenProperty("alpha", 1, false);
        Vector3TweenProperty scaleProperty = new Vector3TweenProperty("scale", Vector3.one, false);

        GoTweenConfig goTweenConfig = new GoTweenConfig();
        goTweenConfig.addTweenProperty(alphaProperty);
        // The timescale-independent update keeps the messages animating at normal speed while the
        // game time scale is slowed.
        goTweenConfig.setUpdateType(GoUpdateType.TimeScaleIndependentUpdate);
        goTweenConfig.addTweenProperty(scaleProperty);
        goTweenConfig.easeType = this.fadeInEase;

        GoTween goTween = new GoTween(this.fadeInTweenInfo, this.fadeinTime, goTweenConfig, new Action<AbstractGoTween>(this.FadeInComplete));
        // Kept alive after completion so the Play methods can rewind and replay the same tween for
        // every message.
        goTween.dontAutoDestroyOnComplete = true;
        return goTween;
    }

    /// <summary>
    /// Resets the target object and the text to transparent and zero-sized before rewinding, so
    /// each message fades in from nothing; Go.addTween registers the tween for updates again.
    /// </summary>
    private void PlayFadeIn()
    {
        this.tmpColor.a = 0;
        this.text.color = this.tmpColor;
        this.fadeInTweenInfo.alpha = 0;
        this.fadeInTweenInfo.scale = Vector3.zero;
        this.fadingIn = true;
        this.fadeInTween.goToAndPlay(0.0f, true);
        this.fadeInTween.setOnCompleteHandler(new Action<AbstractGoTween>(this.FadeInComplete));
        Go.addTween(this.fadeInTween);
    }

    private void UpdateFadeIn()
    {
        this.tmpColor.a = this.fadeInTweenInfo.alpha;
        this.text.color = this.tmpColor;
        this.transform.localScale = this.fadeInTweenInfo.scale;
    }

    private void FadeInComplete(AbstractGoTween completedTween)
    {
        this.fadingIn = false;
    }

    // show tween functions
    private GoTween CreateShowTween()
    {
        this.showTweenInfo = new TweenInfoHolder();
        this.showTweenInfo.scale = this.transform.localScale;

        FloatTweenProperty alphaProperty = new FloatTweenProperty("alpha", 1, false);
        // The target scale is fixed at creation, while the start scale is refreshed from the
        // transform in PlayShow.
        Vector3TweenProperty scaleProperty = new Vector3TweenProperty("scale", this.showTargetScale, false);

        GoTweenConfig goTweenConfig = new GoTweenConfig();
        goTweenConfig.addTweenProperty(alphaProperty);
        goTweenConfig.setUpdateType(GoUpdateType.TimeScaleIndependentUpdate);
        goTweenConfig.addTweenProperty(scaleProperty);
        goTweenConfig.easeType = this.showEaseType;
        
        GoTween goTween = new GoTween(this.showTweenInfo, this.showTime, goTweenConfig, new Action<AbstractGoTween>(this.ShowComplete));
        goTween.dontAutoDestroyOnComplete = true;
        return goTween;
    }

    private void PlayShow()
    {
        this.showTweenInfo.scale = this.transform.localScale;
        this.showing = true;
        this.showTween.goToAndPlay(0.0f, true);
        this.showTween.setOnCompleteHandler(new Action<AbstractGoTween>(this.ShowComplete));
        Go.addTween(this.showTween);
    }

    /// <summary>
    /// Copies only scale, so the alpha the show tween also drives never reaches the text.
    /// </summary>
    private void UpdateShow()
    {
        this.transform.localScale = this.showTweenInfo.scale;
    }

    private void ShowComplete(AbstractGoTween completedTween)
    {
        this.showing = false;
    }

    // fade out tween functions
    private GoTween CreateFadeOutTween()
    {
        this.fadeOutTweenInfo = new TweenInfoHolder();
        this.fadeOutTweenInfo.alpha = 1;
        this.fadeOutTweenInfo.position = this.transform.position;
        this.fadeOutTweenInfo.scale = this.transform.localScale;

        FloatTweenProperty alphaProperty = new FloatTweenProperty("alpha", this.fadeOutTargetAlpha, false);
        // The destination is endPosTarget's world position at creation time.
        Vector3TweenProperty positionProperty = new Vector3TweenProperty("position", this.endPosTarget.position, false);
        Vector3TweenProperty scaleProperty = new Vector3TweenProperty("scale", this.fadeOutTargetScale, false);

        GoTweenConfig goTweenConfig = new GoTweenConfig();
        goTweenConfig.addTweenProperty(alphaProperty);
        goTweenConfig.addTweenProperty(positionProperty);
        goTweenConfig.addTweenProperty(scaleProperty);
        goTweenConfig.easeType = this.fadeOutEase;
        goTweenConfig.setUpdateType(GoUpdateType.TimeScaleIndependentUpdate);
        GoTween goTween = new GoTween(this.fadeOutTweenInfo, this.fadeOutTime, goTweenConfig, new Action<AbstractGoTween>(this.FadeOutComplete));
        goTween.dontAutoDestroyOnComplete = true;
        return goTween;
    }

    /// <summary>
    /// Forces the text fully opaque and starts from the current position and scale, so the fade-out
    /// begins where the show phase ended.
    /// </summary>
    private void PlayFadeOut()
    {
        this.fadeOutTweenInfo.alpha = 1;
        tmpColor.a = 1;
        text.color = tmpColor;
        this.fadeOutTweenInfo.position = this.transform.position;
        this.fadeOutTweenInfo.scale = this.transform.localScale;
        this.fadingOut = true;
        this.fadeOutTween.goToAndPlay(0.0f, true);
        this.fadeOutTween.setOnCompleteHandler(new Action<AbstractGoTween>(this.FadeOutComplete));
        Go.addTween(this.fadeOutTween);
    }

    private void UpdateFadeOut()
    {
        this.tmpColor.a = this.fadeOutTweenInfo.alpha;
        this.text.color = this.tmpColor;
        this.transform.position = this.fadeOutTweenInfo.position;
        this.transform.localScale = this.fadeOutTweenInfo.scale;
    }

    private void FadeOutComplete(AbstractGoTween completedTween)
    {
        this.fadingOut = false;
    }

    // final tween functions
    private GoTween CreateFinalTween()
    {
        this.finalTweenInfo = new TweenInfoHolder();
        this.finalTweenInfo.scale = this.transform.localScale;

        FloatTweenProperty alphaProperty = new FloatTweenProperty("alpha", this.finalOpacity, false);
        Vector3TweenProperty scaleProperty = new Vector3TweenProperty("scale", this.finalTargetScale, false);

        GoTweenConfig goTweenConfig = new GoTweenConfig();
        goTweenConfig.addTweenProperty(alphaProperty);
        goTweenConfig.setUpdateType(GoUpdateType.TimeScaleIndependentUpdate);
        goTweenConfig.addTweenProperty(scaleProperty);
        goTweenConfig.easeType = this.finalEaseType;
        GoTween goTween = new GoTween(this.finalTweenInfo, this.finalTime, goTweenConfig, new Action<AbstractGoTween>(this.FinalComplete));
        goTween.dontAutoDestroyOnComplete = true;
        return goTween;
    }

    /// <summary>
    /// Starts from the text's current alpha and scale; with the defaults, fade-out ends at scale
    /// zero and alpha 1, so this phase goes from alpha 1 to 0.3 while growing from zero to
    /// finalTargetScale.
    /// </summary>
    private void PlayFinal()
    {
        this.finalTweenInfo.alpha = this.text.color.a;
        this.tmpColor = this.text.color;
        this.text.color = this.tmpColor;
        this.finalTweenInfo.scale = this.transform.localScale;
        this.showingFinal = true;
        this.finalTween.goToAndPlay(0.0f, true);
        this.finalTween.setOnCompleteHandler(new Action<AbstractGoTween>(this.FinalComplete));
        Go.addTween(this.finalTween);
    }

    private void UpdateFinal()
    {
        this.tmpColor.a = this.finalTweenInfo.alpha;
        this.text.color = this.tmpColor;
        this.transform.localScale = this.finalTweenInfo.scale;
    }

    private void FinalComplete(AbstractGoTween completedTween)
    {
        this.showingFinal = false;
    }

}
