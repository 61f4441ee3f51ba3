/*
 * Turns a mouse click or a single-finger tap on a hittable collider into a hit on the knight that
 * owns it. A strike needs two raycasts, each 10 units long and limited to clickHittableMask. The
 * press sets InputBegunOnPlayer. The release, if that flag is set, casts again at the release
 * point and calls HitAtPart with the view-ray direction times hitForce. The mouse and touch paths
 * share the one flag, and each clears it under its own conditions. HitBodyPart and AddRagdollTimer
 * form a separate path: they find the biped that owns a part, then ragdoll either the whole body
 * or only the struck limb.
 */
using UnityEngine;

public class KnightHitController : MonoBehaviour {
	public Camera mainCamera;
	public bool pcInput = true;
	public bool touchInput = true;
	public LayerMask clickHittableMask;
	public float hitForce;
	/// <summary>
	/// Shared by PcInput and TouchInput. It is set by a press on a hittable target and is required
	/// for the release to strike.
	/// </summary>
	bool InputBegunOnPlayer = false;
	public float limbStrengthScalar;
	


	void Start() {
		if(mainCamera == null){
			// Falls back to MainController's game camera when none is assigned in the inspector.
			mainCamera = MainController.gameCamera.camera;
		}
	}
	
	void Update() {
		if (pcInput){
			PcInput();
		}
		if (touchInput){
			TouchInput();
		}
	}
	
	void PcInput() {
		if (Input.GetMouseButtonDown(0))
		{
						
			Ray ray = mainCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit = new RaycastHit();
			// The mouse press accepts any collider in the mask, while the touch press also needs a
			// BodyPart on the hit object.
			if (Physics.Raycast(ray, out hit, 10, clickHittableMask))
			{
				InputBegunOnPlayer = true;
			}
		}else if (Input.GetMouseButtonUp(0) && InputBegunOnPlayer) {
			// One strike a press, also where touches drive the mouse as well.
			InputBegunOnPlayer = false;

			
			Ray ray = mainCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit = new RaycastHit();
			// Casts again at the release point, so the part struck is the one under the cursor on
			// release, not on press.
			if (Physics.Raycast(ray, out hit, 10, clickHittableMask)){
				BodyPart part = hit.collider.gameObject.GetComponent<BodyPart>();
				if(part != null){
					KnightController knight = hit.collider.gameObject.GetComponentInParent<KnightController>();
					if(knight != null){
						// ray.direction is a unit vector, so the force magnitude equals hitForce.
						// For example, hitForce 500 pushes with 500 along the view ray.
						knight.HitAtPart(part,ray.direction * hitForce);
					}
				}
			}
		}else if (InputBegunOnPlayer && !Input.GetMouseButton(0)){
			// A held button keeps the press.
			InputBegunOnPlayer = false;
		} 
	}
	
	
	void TouchInput() {
		// Only a single touch counts. Two or more touches fall through to the last branch, which
		// clears the flag.
		if (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Began) {
				Ray ray = mainCamera.ScreenPointToRay(Input.GetTouch(0).position);
				RaycastHit hit = new RaycastHit();
			if (Physics.Raycast(ray, out hit, 10, clickHittableMask)){
				BodyPart part = hit.collider.gameObject.GetComponent<BodyPart>();
				if(part != null){
					InputBegunOnPlayer = true;
				}
			}
		}else if (Input.touchCount == 1 &&  (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(0).phase == TouchPhase.Stationary)) {
		}else if (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Ended && InputBegunOnPlayer) {
				// The flag is not cleared here. On a later frame with no touch and no held mouse
				// button, the final branch clears it.
				Ray ray = mainCamera.ScreenPointToRay(Input.GetTouch(0).position);
				RaycastHit hit = new RaycastHit();
				if (Physics.Raycast(ray, out hit, 10, clickHittableMask))
				{
				BodyPart part = hit.collider.gameObject.GetComponent<BodyPart>();
				if(part != null){
					KnightController knight = hit.collider.gameObject.GetComponentInParent<KnightController>();
					if(knight != null){
						knight.HitAtPart(part,ray.direction * hitForce);
					}
				}
				}
		}else if (Input.touchCount > 0 || !Input.GetMouseButton(0)){
			// With no touch, a held mouse press keeps the flag.
			InputBegunOnPlayer = false;
		}
	
	}

	
	/// <summary>
	/// If the part carries a CollisionBroadcaster, the hit is moved to the BodyPart on that
	/// broadcaster's target. The owning biped is then searched among all Bipeds under the part's
	/// root, and the force is applied at pos on the resulting part's ragdoll rigidbody.
	/// </summary>
	void HitBodyPart(BodyPart part, Vector3 force, Vector3 pos){

		if(part == null){
			return;
		}

		CollisionBroadcaster  communicator = part.GetComponent<CollisionBroadcaster>();
		
		if(communicator != null){
			part = communicator.target.GetComponent<BodyPart>();
		}
		Biped tgtBiped = null;
		var creature = part.transform.root;
		var bipeds = creature.GetComponentsInChildren<Biped>();
		foreach(var candidate in bipeds){
			
			// allParts is copied into a List only to use Contains. The loop does not break, so the
			// last matching biped wins.
			if(new System.Collections.Generic.List<BodyPart>(candidate.allParts).Contains(part)){
				
				tgtBiped = candidate;
			}
			}

		AddRagdollTimer(tgtBiped, part);
		part.ragdoll.rigidbody.AddForceAtPosition(force, pos);
	}


	void  AddRagdollTimer (Biped biped, BodyPart part){

			// A hit on the pelvis, a hip, a lower leg or a foot ragdolls the whole body. Any other
			// part ragdolls only that limb, and only when the biped is not already in ragdoll;
			// otherwise nothing happens.
			if(part == biped.pelvis
			   || part == biped.leftHip
			   || part == biped.rightHip
			   || part == biped.leftLowerLeg
			   || part == biped.rightLowerLeg
			   || part == biped.leftFoot
			   || part == biped.rightFoot){
				
				
				biped.EnableRagdoll();
				// Existing timers are destroyed first, so the newly added 5-second timer is the
				// only one left.
				foreach(var timer in biped.GetComponentsInChildren<RagdollTimer>()){
					
					Destroy(timer);
				}
				
				RagdollTimer ragTimer = biped.gameObject.AddComponent<RagdollTimer>();
				ragTimer.SetBiped(biped);
				ragTimer.timeToSpendRagdoll = 5.0f;
				
				
			}else if(!biped.isRagdoll){
				// Duplicate mode returns the parts it creates. Any RagdollTimer on them is
				// destroyed, so only the timer added below is bound to them.
				var newParts = part.EnableRagdoll(EnableRagdollMode.Duplicate);
				
				foreach(var newPart in newParts)
				{
					var oldTimer = newPart.GetComponent<RagdollTimer>();
					if(oldTimer != null) Destroy(oldTimer);
				}

				RagdollTimer ragTimer = part.gameObject.AddComponent<RagdollTimer>();
				ragTimer.SetLimb(newParts);
			}
	}	
}
