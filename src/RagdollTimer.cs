/*
 * The timer keeps the limb parts at full ragdoll blend until timeToSpendRagdoll has passed. After
 * that, a timer with a biped set makes the biped get up and removes itself. A limb timer instead
 * eases the blend back toward zero and then disables the ragdoll through the first limb part.
 */
using UnityEngine;

public class RagdollTimer : MonoBehaviour {
	
	float ragdollTimer;
	float blendTimer;
	public float timeToSpendRagdoll = 2.0f;
	public float blendToFKTime = 1.0f;
	public float blendLerpSpeed = 5.0f;
	BodyPart[] limb = new BodyPart[0];
	Biped biped = null;

	public void SetBiped (Biped biped) {
		this.biped = biped;
	}
	
	public void SetLimb (BodyPart[] limb) {
		this.limb = limb;
	}
	
	void Update () {
		ragdollTimer += Time.deltaTime;
		if (ragdollTimer < timeToSpendRagdoll) {
			foreach (BodyPart part in limb) {
				if (part != null) part.mimic.blendWeight = 1;
			}
			return;
		}
		
		if (biped != null) {
			MakeBipedGetUp();
			return;
		}
		
		// Smoothly blend limb back to FK
		blendTimer += Time.deltaTime;
		// The target falls from 1 to 0 over blendToFKTime, so at 0.5 of 1 second it is 0.5, and
		// Lerp lets each weight trail it smoothly.
		float newBlend = 1 - blendTimer / blendToFKTime;
		foreach (BodyPart part in limb) {
			if (part != null) part.mimic.blendWeight = Mathf.Lerp(part.mimic.blendWeight, newBlend, Time.deltaTime * blendLerpSpeed);
		}
		
		if (blendTimer > blendToFKTime) {
			limb[0].DisableRagdoll(RemoveRagdollMode.RetainCollidersAndRigidbodies);
			Destroy(this);
		}
	}
	
	void MakeBipedGetUp () {
		Destroy(this);
		if (biped.animator != null) {
			biped.GetUp(1.0f, string.Empty, null);
		}
		else if (biped.anim != null) {
			biped.GetUp(biped.anim.clip.name);
		}
	}
}
