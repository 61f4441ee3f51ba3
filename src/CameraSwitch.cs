/*
 * Switches the launch view between its default and view 2 through a KnightLaunchController, which
 * is found in the scene if unassigned.
 */
using UnityEngine;

public class CameraSwitch : MonoBehaviour
{

    public KnightLaunchController launchController;

	// Use this for initialization
	void Start () 
    {
        if (launchController == null)
            launchController = FindObjectOfType<KnightLaunchController>();
	}

    public void NormalHeight()
    {
        launchController.SelectView(launchController.defaultView);
    }

    public void HigherHeight()
    {
        launchController.SelectView(2);
    }
}
