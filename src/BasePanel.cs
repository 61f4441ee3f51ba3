/*
 * Base behaviour for UI panels. It shows a panel by activating its GameObject and hides it two
 * frames later, and it offers coroutines that type text or count numbers into a Text label.
 * HidePanel sets coroutineHalt, which ends any running animation loop on its next frame, and
 * ShowPanel clears it. FinalHide gives up if the panel was shown again during its wait.
 * AnimateScoreText uses the instance-wide sndStarted flag, so the counter sound is started only
 * while that flag is clear.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class BasePanel : MonoBehaviour
{
	public bool shown;
	/// <summary>
	/// Checked by every animation loop each frame. When set, the loop exits but still writes its
	/// final text (the score counters) and still runs its completion callback.
	/// </summary>
	private bool coroutineHalt = false;
	private bool sndStarted = false;

	public virtual void ShowPanel()
	{
		coroutineHalt = false;
		gameObject.SetActive(true);
		shown = true;
	}
	
	public virtual void HidePanel()
	{
		// Hiding an already hidden panel does nothing, so no extra FinalHide is started.
		if(!shown) return;
		shown = false;
		coroutineHalt = true;
		StartCoroutine(FinalHide());
	}
	
	protected IEnumerator FinalHide()
	{
		coroutineHalt = true;
		yield return null;
		yield return null;
		// A show since the hide keeps the panel up.
		if (shown)
			yield break;
		// Stops any animation coroutines still running on this panel before it is deactivated.
		StopAllCoroutines();
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Uses real time, so it keeps running while Time.timeScale is zero. By default time is the
	/// whole duration spread evenly (10 characters over 1 s gives 0.1 s each); with
	/// timeIsPerCharacter it is the gap between characters.
	/// </summary>
	public IEnumerator AnimateText(string txt, Text label, float time, bool timeIsPerCharacter = false, System.Action onComplete = null)
	{
		float tC = 0.05f;
		if(!timeIsPerCharacter)
		{
			tC = time / txt.Length;
		}
		else
		{
			tC = time;
		}
		
		bool animating = true;
		string aText = string.Empty;
		int cId = 0;
		// Starting at 0 makes the first character appear on the first frame.
		float nTime = 0;
		
		while(animating && !coroutineHalt)
		{
			if(Time.realtimeSinceStartup > nTime)
			{
				// This branch is reached one gap after the last character is shown, so onComplete
				// fires tC seconds after the text is complete.
				if(cId >= txt.Length)
				{
					animating = false;	
				}
				else
				{
					aText += txt[cId];
					nTime = Time.realtimeSinceStartup + tC;
					label.text = aText;
					cId ++;
				}
			}
			yield return null;
		}

		if(onComplete != null)
		{
			onComplete();
		}
	}
	
	public IEnumerator AnimateScoreTextStep(int endValue, int step, Text label, float time, bool timeIsPerStep = false, int startValue = 0, System.Action onComplete = null)
	{	
		float tC = 0.0f;
		int toAnimateValue = endValue - startValue; 
		if(!timeIsPerStep)
		{	
			// Integer division: endValue 100, startValue 0 and step 10 give 10 steps, so a 1 s time
			// means 0.1 s per step. A difference below step is one step.
			tC = time / Mathf.Max(1, toAnimateValue / step);
		}
		else
		{
			tC = time;
		}
		
		bool animating = true;
		string aText = string.Empty;
		int stepId = 0;
		int rValue = startValue;
		float nTime = 0;
		
		while(animating && !coroutineHalt)
		{
			if(Time.realtimeSinceStartup > nTime)
			{
				// If startValue is already at or above endValue, the loop ends at once and only
				// the final text is written.
				if(rValue >= endValue)
				{
					animating = false;	
				}
				else
				{
					// The last step is shortened so the count lands exactly on endValue.
					if(rValue + step > endValue) step = endValue - rValue;
					
					rValue += step;
					nTime = Time.realtimeSinceStartup + tC;
					label.text = string.Empty + rValue;
				}
			}
			yield return null;
		}
		// Written even after a halt, so the label always ends on endValue.
		label.text = string.Empty+endValue;
		if(onComplete != null)
		{
			onComplete();
		}

	}
	
	/// <summary>
	/// Counts linearly from startValue to endValue over time real seconds with a counter sound, then
	/// passes id to onComplete.
	/// </summary>
	public IEnumerator AnimateScoreText(int endValue, Text label, float time, int startValue = 0, System.Action<int> onComplete = null,int id = -1)
	{
		float tC = 0.0f;
		int toAnimateValue = endValue - startValue; 
		bool animating = true;
		string aText = string.Empty;
		int stepId = 0;
		float rValue = startValue;
		// Here nTime is the end of the count, not the time of the next step.
		float nTime = Time.realtimeSinceStartup + time;
		label.text = string.Empty+startValue;

		float startTime = Time.realtimeSinceStartup;
		float rDelta = 0.0f;
		
		int soundId = -1;
		
		while(Time.realtimeSinceStartup < nTime && !coroutineHalt)
		{
			rDelta = (Time.realtimeSinceStartup - startTime) / time;
			
			// Example: with startValue 0, endValue 200 and time 2, at 0.5 s rDelta is 0.25 and the
			// label shows 50.
			rValue = startValue + (toAnimateValue*rDelta);
			label.text = string.Empty + Mathf.RoundToInt(rValue);

			if(!sndStarted)
			{
				soundId = GuiSoundController.PlayClip("CounterFX");
				sndStarted = true;
			}
			yield return null;
		}
		
		// Runs after a halt too, so the counter sound does not outlive the animation.
		GuiSoundController.StopClip("CounterFX",soundId);
		sndStarted = false;
		label.text = string.Empty + endValue;
		
		if(onComplete != null)
		{
			onComplete(id);
		}
			
	}
}
