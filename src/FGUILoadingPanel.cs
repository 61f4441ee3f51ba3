/*
 * Loading overlay whose show and hide just defer to the base panel; UpdateLoadingText replaces the
 * message shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class FGUILoadingPanel : FUGUIBasePanel {

	public Text loadingText;

	public override  void ShowPanel ()
	{
		base.ShowPanel ();
	}
	
	public override void HidePanel ()
	{
		base.HidePanel ();
	}

	public void UpdateLoadingText(string txt)
	{
		loadingText.text = txt;
	}
}
