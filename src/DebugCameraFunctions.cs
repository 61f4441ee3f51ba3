/*
 * Debug controls: G toggles the launch panel, arrow keys and WASD fly gameCamera, and DetachCamera
 * toggles whether the main game camera follows the current knight.
 */
using UnityEngine;

public class DebugCameraFunctions : MonoBehaviour 
{
	public Camera gameCamera;
	private Quaternion target;
	private Vector3 rotationDir;
	private bool detached,hidden;
	
	
	// Use this for initialization
	void Start () 
	{
		
	}

	public void DetachCamera()
	{
		target = Quaternion.Euler(rotationDir);
		if(!detached)
		{
			MainController.gameCamera.target = null;
				detached = true;
		}
		else
		{
			detached = false;
			// Reattaching uses whichever knight is current at the time of the call, not the one
			// followed before detaching.
			MainController.gameCamera.target = MainController.actualKnight.cameraTargetTr;
		}
	}
	
		public void HideGUI()
		{
			if(!hidden)
			{
			GameGUIController.instance.launchPanel.SetActive(false);
				hidden = true;
			}
			else
			{
				hidden = false;
				GameGUIController.instance.ShowGui(true);	
			}
			
		}
	
	// Update is called once per frame
	void Update () 
	{
	   
		if(Input.GetKeyDown("g"))
	    HideGUI();



			// Unscaled delta time keeps the camera moving even when Time.timeScale is zero.
			// Movement is 20 units per second along the camera's own axes, while left and right
			// turn it 20 degrees per second around the world up axis.
			if(Input.GetKey(KeyCode.UpArrow)) gameCamera.transform.Translate(Vector3.up*20* Time.unscaledDeltaTime,Space.Self);
			if(Input.GetKey(KeyCode.DownArrow)) gameCamera.transform.Translate(Vector3.down*20* Time.unscaledDeltaTime,Space.Self);
			if(Input.GetKey(KeyCode.LeftArrow)) gameCamera.transform.Rotate(Vector3.down*20* Time.unscaledDeltaTime,Space.World);
			if(Input.GetKey(KeyCode.RightArrow)) gameCamera.transform.Rotate(Vector3.up*20* Time.unscaledDeltaTime,Space.World);
			
			if(Input.GetKey("a")) gameCamera.transform.Translate(Vector3.left*20* Time.unscaledDeltaTime,Space.Self);
			if(Input.GetKey("d")) gameCamera.transform.Translate(Vector3.right*20* Time.unscaledDeltaTime,Space.Self);
			if(Input.GetKey("s")) gameCamera.transform.Translate(Vector3.back*20* Time.unscaledDeltaTime,Space.Self);
			if(Input.GetKey("w")) gameCamera.transform.Translate(Vector3.forward*20* Time.unscaledDeltaTime,Space.Self);
	
	}
}
