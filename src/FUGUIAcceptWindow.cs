/*
 * Runs a dialog on top of the base panel's show and hide flow. Show fills the labels, picks the
 * visible buttons and stores a callback. The button handlers record a result code and start
 * hiding, and FinalHide passes that code to the callback once the hide completes. A status mode
 * shows the same window with no buttons and no callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class FUGUIAcceptWindow : FUGUIBasePanel {

	public GameObject[] buttons;
	public GameObject cancelButton, okButton;
	public Text[] buttonsTexts;
	public string[] defaultButtonTexts;
	public GameObject thirdOptionButton;

	public Text descriptionDisplay, mainLabel;
	System.Action<int> wCallback;
	public bool isStatusPanel;
    /// <summary>
    /// Value passed to the callback: 0 for cancel, 1 for accept, 2 for the third option, and -1
    /// when the hide was started by anything else.
    /// </summary>
    int result;

    public void ShowAsStatusPanel(string title, string description = null)
    {
        mainLabel.text = title;
        result = -1;
        wCallback = null;

        thirdOptionButton.SetActive(false);
        cancelButton.SetActive(true);
        okButton.SetActive(true);

        descriptionDisplay.text = description;

        cancelButton.SetActive(false);
        okButton.SetActive(false);

        thirdOptionButton.SetActive(false);
        isStatusPanel = true;

        ShowPanel();
    }

    public void HideStatusPanel()
    {
        if (isStatusPanel)
        {
            HidePanel();
        }
    }

	public void Show(string title, string description = null, System.Action<int> callback = null, string[] bTexts = null) {
        isStatusPanel = false;

		mainLabel.text = title;
		result = -1;
		wCallback = callback;

		thirdOptionButton.SetActive(false);
		cancelButton.SetActive(true);
		okButton.SetActive(true);

		descriptionDisplay.text = description;

		if (bTexts != null) {


			// Visibility is read only when at least three texts are given, and an empty entry
			// hides its button: index 0 is cancel, 1 is ok and 2 is the third option. Example:
			// {"", "OK", "Later"} hides cancel and shows ok and the third button.
			if (bTexts.Length > 2) {
				if (string.IsNullOrEmpty(bTexts[0])) {
					cancelButton.SetActive(false);
				} else {
					cancelButton.SetActive(true);
				}

				if (string.IsNullOrEmpty(bTexts[1])) {
					okButton.SetActive(false);
				} else {
					okButton.SetActive(true);
				}

				if (string.IsNullOrEmpty(bTexts[2])) {
					thirdOptionButton.SetActive(false);
				} else {
					thirdOptionButton.SetActive(true);
				}
			}

			for (int i = 0; i < bTexts.Length; i++) {
				buttonsTexts[i].text = bTexts[i];
			}
		} else {
			for (int i = 0; i < buttonsTexts.Length; i++) {
				buttonsTexts[i].text = defaultButtonTexts[i];
			}
		}
		// With no callback, cancel is hidden even when bTexts gave it a label.
		if (wCallback == null) {
			cancelButton.SetActive(false);
		}
		ShowPanel();
	}

	public void Accept() {
		result = 1;
		HidePanel();
	}

	public void ThirdOption() {

		result = 2;
		HidePanel();
	}

	


		
	public void Cancel() {
		result = 0;
		HidePanel();
	}

	override public void HidePanel(){
		// Because this flag is cleared on every hide, HideStatusPanel does nothing once any hide
		// has started.
		isStatusPanel = false;
		base.HidePanel();
	}


	override public void FinalHide(){
		base.FinalHide();
		if (wCallback != null) {
			wCallback(result);
		}
	}
		
}
