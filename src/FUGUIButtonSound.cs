/*
 * Plays the sound named by soundName through the GuiSoundController singleton whenever the Button
 * on the same object is clicked. The listener is added in Awake and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class FUGUIButtonSound : MonoBehaviour {
    public string soundName = "GeneralClick";

    Button aButton;

    private void Awake()
    {
        aButton = GetComponent<Button>();
        if (aButton != null)
        {
            aButton.onClick.AddListener(OnCClick);
        }
    }

    void OnCClick()
    {
        // No sound plays while the controller instance is absent.
        if (GuiSoundController._instance)
        {
            GuiSoundController._instance.PlayClipRuntime(soundName);
        }
    }

    void OnDestroy()
    {
        if (aButton != null)
        {
            aButton.onClick.RemoveListener(OnCClick);
        }
    }
}
