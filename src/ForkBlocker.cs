/*
 * A falling fork that either sticks to the knight or freezes on scenery. On the first BodyPart hit
 * it attaches to the knight's root rigidbody with a FixedJoint and calls ForkHit. A HittableObject
 * hit releases that joint, disables the collider, stops the body, turns off its gravity, plays its
 * sound and marks it blocked. After that, further collisions are ignored. MySetup places it at a
 * random offset, deactivates it, and clears the flags and any joint.
 */
using UnityEngine;

public class ForkBlocker : MonoBehaviour
{
	public bool isBlocked = false;
	public bool knightHit = false;
	
	private Collider coll;
	private FixedJoint joint;
	private KnightController knight;
	
	void OnEnable()
	{
		coll = GetComponentInChildren<Collider>();
		coll.enabled = true;
	}
	
	void OnCollisionEnter(Collision other)
	{	
		if(isBlocked) return;
	
		HittableObject hit = other.gameObject.GetComponent<HittableObject>();
		if(hit != null)
		{	
			if(joint)
			{
				joint.connectedBody = null;
			}		
			
			coll.enabled = false;
			rigidbody.velocity = new Vector3(0,0,0);
			rigidbody.angularVelocity =  new Vector3(0,0,0);
			rigidbody.useGravity = false;
			audio.Play();
			isBlocked = true;
		}
		
		BodyPart bPart = other.gameObject.GetComponent<BodyPart>();
		
		// knightHit makes the fork attach to the knight only once per drop.
		if(bPart && !knightHit)
		{
			knightHit = true;
			Rigidbody rb = bPart.transform.root.GetComponent<Rigidbody>();
			if(rb)
			{
				knight = MainController.actualKnight;
			
				joint = gameObject.AddComponent<FixedJoint>();			
				joint.connectedBody = rb;
				
				knight.ForkHit();
			}
		}
	}
	
	public void MySetup(Quaternion original_rot,Vector3 min_pos_offset, Vector3 max_pos_offset,Transform start_pos)
	{
		rigidbody.useGravity = false;
		transform.rotation = original_rot;
		// Each axis is drawn independently between the min and max offsets.
		Vector3 rndPos = new Vector3(Random.Range(min_pos_offset.x,max_pos_offset.x),
									 Random.Range(min_pos_offset.y,max_pos_offset.y),
									 Random.Range(min_pos_offset.z,max_pos_offset.z));
		transform.position = start_pos.transform.position + rndPos;
		rigidbody.velocity = new Vector3(0,0,0);
		rigidbody.angularVelocity =  new Vector3(0,0,0);
		// Left inactive; the spawner activates it and turns gravity on to release it.
		gameObject.SetActive(false);
		isBlocked = false;
		knightHit = false;
		FixedJoint joint = gameObject.GetComponent<FixedJoint>();		
		
		if(joint)
		{
			Destroy(joint);
		}
	}
}
