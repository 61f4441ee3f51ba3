/*
 * Lets the mouse pick up a knight under the cursor, carry it, and throw it when the button is
 * released. Update starts a grab only when the screen ray hits an object with a KnightController.
 * It then turns on ragdoll, holds the ragdoll rigidbody kinematic, and records the body's screen
 * depth and grab offset. While dragging is true, Update hands each frame to Drag, which moves the
 * body to follow the cursor at that depth. Drag calls Toss on release, which clears dragging and
 * passes the last frame's mouse movement, scaled per axis, to KnightController.Launch.
 */
using UnityEngine;

public class KnightGrabber : MonoBehaviour
{
	
	
	/// <summary>
	/// True from a successful grab until Toss, and chooses between Update's grab path and Drag.
	/// </summary>
	bool dragging = false;

	public Rigidbody tgtRigidbody = null;
	public KnightController tgtKnight = null;
	
	RaycastHit hit;
	Ray ray;

	public Camera aCamera;
	/// <summary>
	/// Scales the release mouse delta per axis, in pixels. The delta's z is always 0 because
	/// Input.mousePosition has z 0, so the z multiplier has no effect.
	/// </summary>
	public Vector3 launchForceMultipliers;
	
	Vector3 oldMouse;
	 Vector3 offset ;
	Vector3 screenPoint ;

	public float dragDamper = 10f;
	public float limbStrengthScalar;

	float launchV;

	Vector3 previousMousePosition;
	Vector3 releaseMousePosition;

	Vector3 tgtVel;
	Vector3 tgtPos;
	Vector3 mPos;
	

	public void Update( ){

		if(aCamera == null){
			aCamera = Camera.main;
			}

		// Read each frame, so no press or release falls between physics steps. Once a grab
		// starts, clicks are ignored until Toss clears dragging.
		if(!dragging){
		
		if(Input.GetMouseButtonDown(0))
			{
				ray = aCamera.ScreenPointToRay(Input.mousePosition);
			
				if (Physics.Raycast(ray, out hit))
				{

					tgtKnight = hit.collider.gameObject.GetComponent<KnightController>();
					if(tgtKnight != null){

						tgtKnight.ToggleRagdoll(true);
						tgtRigidbody = tgtKnight.bipedRagdoll.ragdoll.rigidbody;
						// Kinematic, so physics does not pull the body while MovePosition drives
						// it.
						tgtRigidbody.isKinematic = true;
						dragging = true;
						oldMouse = Input.mousePosition;
						
							// Only z is kept, as the camera depth at which later cursor positions
							// are turned back into world points.
							screenPoint = aCamera.WorldToScreenPoint(tgtRigidbody.transform.position);

						// Keeps the grabbed point under the cursor instead of snapping the body's
						// origin to it. For example, a body at (0,1,5) with the cursor mapping to
						// (0.2,1,5) gives offset (-0.2,0,0).
						offset = tgtRigidbody.transform.position - aCamera.ScreenToWorldPoint(
							new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z));
					}
				}
			}
	}else{
		Drag();
		}
}

	void Drag(){
		Debug.Log("DRAG");

		// Fetches the ragdoll rigidbody again if the reference was cleared while the knight is
		// still in ragdoll.
		if(tgtRigidbody == null && tgtKnight != null && tgtKnight.bipedRagdoll.isRagdoll ){

			tgtRigidbody = tgtKnight.bipedRagdoll.ragdoll.rigidbody;
			tgtRigidbody.isKinematic = true;
		}

		Vector3 curScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);

		Vector3 curPosition = aCamera.ScreenToWorldPoint(curScreenPoint) + offset;
		
		if(tgtRigidbody != null){
			tgtRigidbody.MovePosition(curPosition );

			
		}else{
			return;
		}

		// While held, previousMousePosition tracks the previous mouse position, so the throw comes
		// from the last frame's mouse movement only.
		if(Input.GetMouseButtonUp(0)){

			releaseMousePosition = Input.mousePosition;
			Toss();
		}else{
			previousMousePosition = Input.mousePosition;
		}

	}
	void Toss(){
		Debug.Log("TOSS");
		// For example, previous (100,200,0) and release (130,260,0) give (30,60,0). With
		// multipliers (0.5,0.5,1) that becomes (15,30,0).
		Vector3 launchNormal = releaseMousePosition - previousMousePosition;
		launchNormal = Vector3.Scale(launchNormal, launchForceMultipliers);
		dragging = false;
		tgtRigidbody.isKinematic = false;
		tgtKnight.Launch(launchNormal);
	}

	/// <summary>
	/// Turns the biped's ragdoll on and then destroys every RagdollTimer on it and its children.
	/// </summary>
	void  AddRagdollTimer (Biped biped, BodyPart part){
		
		biped.EnableRagdoll();
		foreach(var timer in biped.GetComponentsInChildren<RagdollTimer>()){
			
			Destroy(timer);
		}
	}	

}
