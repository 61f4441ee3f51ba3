/*
 * Hint popup panel: ComposeWindow fills the title and body texts, Show activates the panel, and
 * Hide deactivates it and plays the close sound.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class HintWindow : MonoBehaviour
{
    public Text title;
    public Text text;
    public Image hintImage;

    public void ComposeWindow(string inc_title,string inc_text) {
        title.text = inc_title;
        text.text = inc_text;
    }

    public void Show() {
        gameObject.SetActive(true);
    }

    public void Hide() {
        gameObject.SetActive(false);
        GuiSoundController.PlayClip("HintClose");
    }

}
