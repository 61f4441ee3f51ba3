using UnityEngine;

/* Script used to show short notifications above the world characters */

public class BubbleDialogue : MonoBehaviour
{
    public TextMesh text_obj;
    public GameObject bubble;
    public string actual_text;
    public float time;

    private void Awake()
    {
        if (text_obj == null)
        {
            text_obj = GetComponentInChildren<TextMesh>();
        }
    }

    public void Bubble(string text, float showTime, float delay = 0f) // Just activate the Text prefab and deactivate it after some time, easy
    {
        if (delay == 0f)
        {
            time = showTime;
            text_obj.text = text;
            bubble.SetActive(true);
            // Invoke finds methods by name. Pending calls are not cancelled, so an earlier
            // BubbleOff can hide a newer bubble early.
            Invoke("BubbleOff", time);
        }
        else
        {
            time = showTime;
            // A second delayed call overwrites text and time for any pending one.
            actual_text = text;
            Invoke("Internal_Bubble", delay);
        }
    }

    private void BubbleOff()
    {
        bubble.SetActive(false);
    }

    private void Internal_Bubble()
    {
        text_obj.text = actual_text;
        bubble.SetActive(true);
        Invoke("BubbleOff", time);
    }
}
