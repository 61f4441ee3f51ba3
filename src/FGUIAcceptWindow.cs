/*
 * Confirmation dialog. The callback receives 1 for accept and 0 for cancel; without a callback the
 * cancel button is hidden and Accept just closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class FGUIAcceptWindow : FGUIBasePanel {
	public GameObject cancelButton;
	public Text mainLabel;

	System.Action<int> wCallback;

	public void Show(string title, System.Action<int> callback = null)
	{
		mainLabel.text = title;
		wCallback = callback;
		if(wCallback==null)
		{
			cancelButton.SetActive (false);
		}
		else{
			cancelButton.SetActive (true);
		}
		ShowPanel ();
	}

	public void Accept()
	{
		if(wCallback!=null)
			wCallback.Invoke (1);
		HidePanel ();
	}

	public void Cancel()
	{
		if(wCallback!=null)
			wCallback.Invoke (0);
		HidePanel ();
	}
}
