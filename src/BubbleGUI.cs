/*
 * Shows a speech bubble that follows a world-space target for a set time. ShowBubble stores the
 * target, text and end time, then shows and places the panel. Each frame, LateUpdate hides the
 * bubble when the time runs out or the target is gone. With bubbleRayCheck it also hides it when
 * something in bubbleCheckLM lies between the target and the game camera. Otherwise it moves the
 * bubble to follow the target.
 */
using UnityEngine;
using UnityEngine.UI;

public class BubbleGUI : FUGUIBasePanel
{
	public Text bubbleText;
	public RectTransform bubbleOrigin;
	private Transform thisTransform;
	private Transform tgtTransform;
	public Camera guiCamera;
	private float endTime;

	public bool moveOrigin;
	public bool allowLateralMov;
	public bool bubbleRayCheck = true;
	
	public LayerMask bubbleCheckLM;
	
	void Awake()
	{
		thisTransform = transform;
	}
	
	void Start ()
	{
	}
	
	/// <summary>
	/// When the line check fails, the call returns with no bubble shown.
	/// </summary>
	public void ShowBubble(Transform target, string text, float showTime)
	{
		if(bubbleRayCheck)
		{
			if(!LinecastCheck(target.position))
			{
				if(Debug.isDebugBuild) Debug.Log("BubbleGUI stopped bubble due to linecast check !!");
				return;
			}
		}
		
		endTime = Time.time + showTime;
		shown = true;
		tgtTransform = target;
		bubbleText.text = text;
		ShowPanel();	
		UpdatePosition();
	}
	
	/// <summary>
	/// Projects the target through the game camera's viewport into GUI-camera world space. The
	/// point is clamped to x 0.35–0.65 and y 0.1–0.9, so the bubble stays near the screen centre.
	/// The bubble itself moves sideways only with allowLateralMov; moveOrigin puts bubbleOrigin at
	/// the clamped x.
	/// </summary>
	void UpdatePosition()
	{
		Vector3 viewportPos = MainController.gameCamera.camera.WorldToViewportPoint(tgtTransform.position); 	
		viewportPos.x = Mathf.Clamp(viewportPos.x,0.35f,0.65f);
		viewportPos.y = Mathf.Clamp(viewportPos.y,0.1f,0.9f);
		Vector3 wPos = guiCamera.ViewportToWorldPoint(viewportPos);
		Vector3 lPos = thisTransform.position;
		lPos.y = wPos.y;
		if(allowLateralMov)
		{
			lPos.x = wPos.x;
		}
		thisTransform.position = lPos;
		
		if(moveOrigin)
		{
			lPos.x = wPos.x;
			
			if(bubbleOrigin != null)
			{
				bubbleOrigin.transform.position = lPos;
			}
		}
	}
	
	bool LinecastCheck(Vector3 pos)
	{
		// Any hit on bubbleCheckLM between the target and the camera counts as blocked.
		if(Physics.Linecast(pos,MainController.gameCamera.transform.position,bubbleCheckLM))
		{
			return false;
		}
		
		return true;
	}
	
	public override void HidePanel()
	{
		if(!shown) return;
		
		base.HidePanel();
		// Also cleared here after the base hide, so a later ShowBubble is needed to show it again.
		shown = false;
	}
	
	void LateUpdate()
	{
		if(tgtTransform != null && shown)
		{
			if(Time.time > endTime)
			{
				HidePanel();
			}
			else if (bubbleRayCheck)
			{
				if(!LinecastCheck(tgtTransform.position))
				{
					HidePanel();
				}
				else
				{
					UpdatePosition();
				}
			}
			else
			{
				UpdatePosition();
			}			
		}
		else if(shown)
		{
			HidePanel();
		}
	}
}
