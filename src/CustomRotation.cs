/*
 * Once triggered, eases objectTransform's world rotation toward the Euler angles in rotationDir,
 * moving ropeAndChestObj to the pivot position each frame it turns. MyReset, run on level reset or
 * when the reset flag is set, restores the start rotation and position.
 */
using UnityEngine;

public class CustomRotation : MonoBehaviour 
{
	public Vector3 rotationDir;
	public Transform objectTransform;
	public bool triggered;
	public bool reset;
	public float rotRatio;
	private Quaternion target;
	private Quaternion startRot;
	public GameObject pivot;
	public GameObject ropeAndChestObj;
	private Vector3 startPos;
	private bool registered;


	void RegisterEvents()
	{
		if(registered)
			return;
		
		MainController.onGameLevelReset+=MyReset;
		registered = true;
	}

	void DeRegisterEvents()
	{
		if(!registered)
			return;
		
		MainController.onGameLevelReset-=MyReset;
		registered = false;
	}
	
	// Use this for initialization
	void Start () 
	{
		
		if(objectTransform == null)
			Debug.LogError("Custom Rotator, NO TRANSFORM!!!");           
			
		startRot = objectTransform.transform.rotation;
		if(ropeAndChestObj!=null)
			startPos = ropeAndChestObj.transform.position;
		RegisterEvents();
	}	
	
	// Update is called once per frame
	void Update () 
	{
		// Recomputed every frame, so changing rotationDir while running retargets the rotation.
		target = Quaternion.Euler(rotationDir);
		if(!triggered)
		return;
		
		
		if(objectTransform.transform.rotation != target)
		{
			// Slerp by Time.deltaTime * rotRatio covers that fraction of the remaining angle each
			// frame; for example, rotRatio 3 at 60 fps closes 5% per frame, so the motion slows as
			// it nears the target.
			objectTransform.transform.rotation = Quaternion.Slerp(objectTransform.rotation,target,Time.deltaTime * rotRatio);
		
			if(ropeAndChestObj!=null && pivot!=null)
			{
				ropeAndChestObj.transform.position = pivot.transform.position;
		    }
		}
		
		
		if(reset)
        MyReset();		
	}
	
	
	void MyReset()
	{
		reset = false;	
		triggered = false;
		objectTransform.transform.rotation = startRot;	
		if(ropeAndChestObj!=null)
			ropeAndChestObj.transform.position = startPos;
	}

	void Triggered()
	{
		triggered = true;
	}

	void OnDestroy()
	{
		DeRegisterEvents();
	}
}
