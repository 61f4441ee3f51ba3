/*
 * A panel that adds only a mainText label to FUGUIBasePanel.
 */
using UnityEngine;
using UnityEngine.UI;

public class BirdEyeGUI : FUGUIBasePanel
{
	public Text mainText;
}
