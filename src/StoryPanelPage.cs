/*
 * One story page with two tweens. Moving forward, it enters with inTween and leaves with outTween;
 * moving backward, the roles swap. The other tween is marked OPEN so that the matching exit can
 * close it. A non-empty pageSoundName plays half a second after the page enters.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class StoryPanelPage : MonoBehaviour
{
	public EasyTween inTween;
	public EasyTween outTween;
	public int pageId;
	public string pageSoundName;
	
	/// <summary>
	/// Inspector menu entries preview the page at its start or its displayed position.
	/// </summary>
	[ContextMenu("ResetPosition")]
	public void ResetPosition()
	{
		inTween.SetStartValues();
	}
	
	[ContextMenu("SetToDisplayPosition")]
	public void SetToDisplayPosition()
	{
		inTween.SetEndValues();
	}
	
	public void PageIn( float dir = 1 )
	{
		if( dir > 0f )
		{
			inTween.SetStartValues();
			inTween.OpenObject();	
			
			// Marks the exit tween as open so a later PageOut can close it from the displayed
			// state.
			outTween.animationParts.ObjectState = UITween.AnimationParts.State.OPEN;
		}
		else
		{
			outTween.SetStartValues();
			outTween.OpenObject();
			
			inTween.animationParts.ObjectState = UITween.AnimationParts.State.OPEN;
		}
		
		// PlaySound is called by name string, so renaming it breaks this delayed call.
		if( pageSoundName.Length > 0 )
		{
			Invoke("PlaySound",0.5f);
		}
	}
	
	public void PageOut( float dir = 1 )
	{
		if( dir > 0 )
		{
			outTween.SetEndValues();
			outTween.CloseObject();
		}
		else
		{
			inTween.SetEndValues();
			inTween.CloseObject();
		}
	}
	
	public void PlaySound()
	{
		GuiSoundController.PlayClip(pageSoundName);
	}
}
