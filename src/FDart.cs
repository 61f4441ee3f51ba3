/*
 * Drives one dart through flight, impact and reset. Launch sets inFlight. FixedUpdate then adds
 * lift, and if speed stays under velocityThresholdForHit it counts toward NullLaunch, which
 * reports a zero score and disables the object. On the first contact with a Wood HittableObject,
 * OnCollisionEnter asks any DartsTarget for a score, places a pooled hole, reports through
 * gameMode.DartHit, then parents and freezes the dart. A carried knight follows knightHolder each
 * physics step until DetachKnight launches it. ResetDart rebuilds both rigidbodies and the tip
 * joint before the next throw.
 */
using UnityEngine;

public class FDart : MonoBehaviour
{
	public bool inUse;
	public Transform thisTransform;
	public Rigidbody thisRigidbody;
	public float liftForce;
	
	public bool inFlight;
	
	public DartKnightController knight;
	public KnightController knightController;
	public Transform knightHolder;
	
	public float velocityThresholdForHit = 10.0f;//if the velocity is lower than this, the dart will count as a MISS
	public float onImpactKnightForce = 50.0f;
	
	public Transform tipTransform;
	
	public Vector3 centerOfMass;
	
	public DartsGameMode gameMode;
	
	public float rigidbody_mass;
	public float rigidbody_angularDrag;
	public float rigidbody_drag;
	public float rigidbody_tip_mass;
	public FixedJoint tipJoint;
	
	public float actualVelocityMagnitude;
	public LayerMask hitEffectLayerMask;
	public GameObject hitEffect;
	public Vector3 hitEffect_Offset = new Vector3(-0.1f,0,0);
	
	[ContextMenu("UpdateCenterOfMass")]
	void UpdateCenterOfMass()
	{
		thisRigidbody.centerOfMass = centerOfMass;
	}
	
	[ContextMenu("PrintCenterOfMass")]
	void PrintCenterOfMass()
	{
		Debug.Log("Actual Center Of Mass x="+thisRigidbody.centerOfMass.x+" y="+thisRigidbody.centerOfMass.y+" z= "+thisRigidbody.centerOfMass.z);
	}
	
	void Awake()
	{
		if(thisRigidbody==null)
			thisRigidbody = rigidbody;
		if(thisTransform==null)
			thisTransform = transform;
		
		// SceneEffectsController.instance must already be set when a dart awakes, or this
		// dereference throws.
		dartDeathEffect_1 = SceneEffectsController.instance.dartDeathEffect_1;
	}
	
	public void OnCollisionEnter(Collision other)
	{
		// Contacts before Launch, or after the dart has stuck or been nulled, are ignored.
		if(!inFlight)//launched
			return;
		
		HittableObject hittableObject = other.collider.gameObject.GetComponent<HittableObject>();
		
		// Falls back to the HittableObject on the collider's rigidbody object, so compound objects
		// whose child colliders lack the component still count.
		if(hittableObject == null)
		if(other.collider.attachedRigidbody != null)
			hittableObject = other.collider.attachedRigidbody.gameObject.GetComponent<HittableObject>();
		
		if(hittableObject == null)
			return;
		
		if(Debug.isDebugBuild)
			Debug.Log("FDart OnCollisionEnter "+other.gameObject.name+" ",other.collider);
		
		//dart hit (if is not knight)
		if(!firstContact)
		if(hittableObject.type == HittableObjectType.Wood)
		{
			DartsTarget target = other.collider.gameObject.GetComponent<DartsTarget>();
			float score = 0;
			
			if(target!=null)
			{
				score = target.ProcessScoreForPosition(tipTransform.position);
				
				//instanciate asset
				GameObject dartHole = gameMode.dartHoles.GetInstance();
				// The hole goes at the first contact point shifted by hitEffect_Offset, which
				// defaults to (-0.1, 0, 0) in world space. It is parented to the hit collider so
				// it moves with the board.
				dartHole.transform.position = other.contacts[0].point+hitEffect_Offset;
				dartHole.transform.parent = other.collider.transform;
			}
			
			// The score stays 0 when the wood has no DartsTarget, so hitting plain wood still ends
			// the throw, scoring zero.
			gameMode.DartHit(score,tipTransform.position);//concat score
			
			//dart lost parent
			if(other.collider.attachedRigidbody!=null)//attached
				transform.SetParent(other.collider.attachedRigidbody.transform);
			else
				transform.SetParent(other.gameObject.transform);
			
			//dart physics
			thisRigidbody.velocity = Vector3.zero;
			thisRigidbody.angularVelocity = Vector3.zero;
			// Zeroing velocity and going kinematic pins the dart where it struck, after it has
			// been parented to the hit object.
			thisRigidbody.isKinematic = true;
			
			inFlight = false;
		}
		
		//knight animation trigger
		if(knight)//general knight behaviour
		{
			// This runs on every hittable contact in flight, including later ones, unlike the
			// scoring and detach branches that are gated by firstContact.
			knight.rigidbody.isKinematic = false;
			knight.ToggleRagdoll(true);
		}
		
		if(!firstContact)
		if(knightController != null)
		{
			// Worked example: with onImpactKnightForce 50 and the dart pointing level, the knight
			// gets 50 along the dart's forward axis plus 10 upward.
			Vector3 dir = thisTransform.forward * onImpactKnightForce;
			dir.y += onImpactKnightForce*0.2f;
			
			DetachKnight(dir);
		}
		
		// This is set for any hittable hit, even non-wood, so a second impact cannot score or
		// detach the knight again. ResetDart and NullLaunch clear it.
		firstContact = true;
	}
	
	public void DetachKnight(Vector3 force)
	{
		if(ropeRenderer)
			ropeRenderer.SetActive(false);
		
		// Stops FixedUpdate from snapping the knight back to knightHolder once it flies on its
		// own.
		updateKnightPosition = false;
		knightController.Launch(force);
	}
	
	void OnDestroy()
	{
		if(knightController != null)
		{
			Destroy(knightController.gameObject);
		}
	}
	
	public void ResetLaunch(){}//future implementations, passive abilities
	
	void RestorePhysics()
	{
		// DestroyImmediate is used so the old components are already gone when AddComponent adds
		// replacements on the same objects later in this call.
		if(tipJoint)
			DestroyImmediate(tipJoint);
		
		if(thisRigidbody)
			DestroyImmediate(thisRigidbody);
		
		thisRigidbody = gameObject.AddComponent<Rigidbody>();
		thisRigidbody.mass = rigidbody_mass;
		thisRigidbody.angularDrag = rigidbody_angularDrag;
		thisRigidbody.drag = rigidbody_drag;
		
		Rigidbody tipRigidbody = tipTransform.rigidbody;
		
		if(tipRigidbody)
			DestroyImmediate(tipRigidbody);
		
		tipRigidbody = tipTransform.gameObject.AddComponent<Rigidbody>();
		tipRigidbody.mass = rigidbody_tip_mass;
		
		// The joint binds the tip body to the main body, so tipTransform, whose position is
		// scored, travels with the dart.
		tipJoint = tipTransform.gameObject.AddComponent<FixedJoint>();
		tipJoint.connectedBody = thisRigidbody;
	}
	
	float velTimer=0;
	public bool updateKnightPosition;
	void FixedUpdate()
	{
		if(knight != null)
		if(updateKnightPosition)
		{
			knight.transform.position = knightHolder.position;
			knight.transform.rotation = knightHolder.rotation;
		}
		
		if(knightController != null)
		if(updateKnightPosition)
		{
			knightController.transform.position = knightHolder.position;
			knightController.transform.rotation = knightHolder.rotation;
		}
		
		if(inFlight)
		{
			Vector3 force = Vector3.zero;
			// Lift scales with how far the nose points up. Pointing straight up gives dot 1,
			// pointing level gives 0, and pointing down makes the force pull downward. For
			// example, speed 20, liftForce 0.1, mass 1 and dot 0.5 give force.y = 1.
			float dot = Vector3.Dot(thisTransform.forward.normalized, Vector3.up);
			
			force.y = thisRigidbody.velocity.magnitude*liftForce * thisRigidbody.mass * dot;
			thisRigidbody.AddForce(force);//add lift force
			
			actualVelocityMagnitude = thisRigidbody.velocity.magnitude;
			
			//null launch
			if(actualVelocityMagnitude < velocityThresholdForHit)//miss! 
			{
				// velTimer is only cleared by ResetDart, so separate slow spells within one flight
				// add up toward the 2-second limit.
				velTimer+=1*Time.deltaTime;
				
				if(velTimer>2)
					NullLaunch();
			}
		}
	}
	
	private bool firstContact;
	public GameObject ropeRenderer;
	public void ResetDart()
	{
		if(ropeRenderer)
			ropeRenderer.SetActive(true);
		
		RestorePhysics();
		
		// The dart is left kinematic, and Launch only sets inFlight, so whatever fires it must
		// turn isKinematic off, as FSwipeLauncher.DartLaunch does.
		thisRigidbody.isKinematic = true;
		inFlight = false;
		firstContact = false;
		
		velTimer = 0;
	}
	
	void OnDisable()
	{
		if(knightController)
		{
			knightController.ToggleRagdoll(false);
		}
	}
	
	public void Launch()
	{
		inFlight = true;
	}
	
	void NullLaunch()
	{
		// This guard keeps a floor or blade hit on a dart that already stuck or was nulled from
		// reporting a second zero score.
		if(!inFlight)
			return;
		
		if(dartDeathEffect_1!=null)
		{
			dartDeathEffect_1.transform.position = transform.position;
			dartDeathEffect_1.Play();
		}
		
		gameMode.DartHit(0f,tipTransform.position);//concat score
		
		thisRigidbody.velocity = Vector3.zero;
		thisRigidbody.angularVelocity = Vector3.zero;
		thisRigidbody.isKinematic = true;
		inFlight = false;
		firstContact = false;
		// Deactivating triggers OnDisable, which switches the knight's ragdoll off.
		gameObject.SetActive(false);
	}
	
	public ParticleSystem dartDeathEffect_1;
	
	public void FloorTrigger()
	{
		NullLaunch();
	}
	
	public void BladeHit()
	{
		GameGUIController.instance.DisplayScore_ViewPortPos("BLADE! NULL LAUNCH",Color.green,new Vector2(0.5f,0.5f));
		NullLaunch();
	}
}
