/*
 * On a collision, a projectile damages and pushes the biped that owns the struck body part, then
 * spawns destructionPrefab and destroys itself. Damage is the relative collision speed times
 * damageScalar, so 20 units per second at 0.005 gives 0.1. A fatal hit sends the whole biped to
 * ragdoll and removes its RagdollTimers. A non-fatal leg or pelvis hit ragdolls the biped for 5
 * seconds, while any other hit ragdolls just that limb under a RagdollTimer.
 */
using UnityEngine;
using System.Collections.Generic;

public class Projectile : MonoBehaviour {
	public GameObject destructionPrefab;
	public float limbStrengthScalar;
	public float damageScalar = 0.005f;
	public float impactForceScalar = 500;

	void OnCollisionEnter (Collision collision) {
		BodyPart part = collision.gameObject.GetComponent<BodyPart>();
		HitBodyPart(part, collision);
		
		// This runs even when nothing was hit, because HitBodyPart returns early when part is
		// null.
		Instantiate(destructionPrefab, transform.position, Quaternion.identity);
		Destroy(gameObject);
	}
	
	void HitBodyPart (BodyPart part, Collision collision) {
		if (part == null) return;
		
		// See if we've hit a collision broadcaster
		CollisionBroadcaster broadcaster = part.GetComponent<CollisionBroadcaster>();
		// If we have, make sure we use the proper body part
		if (broadcaster != null) part = broadcaster.target.GetComponent<BodyPart>();
		
		// Find biped
		Biped biped = null;
		// The search starts at the root; if more than one biped lists the part in allParts, the
		// last one in the array is used.
		Biped[] bipeds = part.transform.root.GetComponentsInChildren<Biped>();
		for (int i = 0; i < bipeds.Length; i++) {
			if (new List<BodyPart>(bipeds[i].allParts).Contains(part)) biped = bipeds[i];
		}
		
		CharacterHealth health = biped.GetComponent<CharacterHealth>();
		health.ApplyDamage(collision.relativeVelocity.magnitude * damageScalar);
		if (health.isDead) {
			// Main character death
			biped.EnableRagdoll();
			if (biped.animator != null) biped.animator.enabled = false;
			RagdollTimer[] timers = biped.GetComponentsInChildren<RagdollTimer>();
			foreach (RagdollTimer timer in timers) Destroy(timer);
		}
		else {
			AddRagdollTimer(biped, part);
		}
		
		// Apply force from projectile to character ragdoll
		BodyPart ragdollPart = part.ragdoll;
		// The push is velocity times mass times impactForceScalar, so 10 units per second at mass
		// 1 and 500 gives 5000, applied to the ragdoll counterpart at the first contact point.
		ragdollPart.rigidbody.AddForceAtPosition(rigidbody.velocity * rigidbody.mass * impactForceScalar, collision.contacts[0].point);
	}
	
	void AddRagdollTimer (Biped biped, BodyPart part) {
		RagdollTimer timer;
		// Check if legs
		if (part == biped.pelvis || part == biped.leftHip || part == biped.rightHip 
			|| part == biped.leftLowerLeg || part == biped.rightLowerLeg || part == biped.leftFoot || part == biped.rightFoot) {
			biped.EnableRagdoll();
			// We're doing this so that we don't stack ragdolls on top of each other
			RagdollTimer[] timers = biped.GetComponentsInChildren<RagdollTimer>();
			foreach (RagdollTimer rt in timers) Destroy(rt);
		
			timer = biped.gameObject.AddComponent<RagdollTimer>();
			timer.SetBiped(biped);
			timer.timeToSpendRagdoll = 5.0f;
			return;
		}
		
		// Once the whole biped is ragdoll, hits to other limbs add no limb timer.
		if (biped.isRagdoll) return;
		
		// Enable limb ragdoll
		BodyPart[] limb = part.EnableRagdoll(EnableRagdollMode.Duplicate);
		foreach (BodyPart p in limb) {
			RagdollTimer existingTimer = p.GetComponent<RagdollTimer>();
			if (existingTimer != null) Destroy(existingTimer);
			p.SetRagdollPhysicalProperties(15.0f * limbStrengthScalar, 85.0f * limbStrengthScalar);
		}
		
		// No SetBiped call here, so this timer takes the limb blend-back path instead of making
		// the biped get up.
		timer = part.gameObject.AddComponent<RagdollTimer>();
		timer.SetLimb(limb);
	}
}
