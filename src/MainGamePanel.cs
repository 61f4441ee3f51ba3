/*
 * Panel that exposes scene references to the in-game HUD controls.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainGamePanel : FUGUIBasePanel
{
	public GameObject viewButton;
	public GameObject directionButtons;
	public GameObject powerBar;
	public GameObject topbar;
}
