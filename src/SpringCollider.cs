using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class SpringCollider:MonoBehaviour{
	
	public FSound drumSound;
	
	float time_to_wait;
	
	public float springPower=100;
	
	bool playing;

	void OnCollisionEnter(Collision other){
		if(other.transform.root!=null){
			Rigidbody rb=other.transform.root.rigidbody;
			Debug.Log("SpringCollider OnCollisionEnter "+other.gameObject.name);
			if(rb!=null){
				// Pushes along the velocity reflected off the contact normal, with only the
				// direction kept. Both are in world space, so it is applied as a world force.
				Vector3 externalForceVector=Vector3.Reflect(rb.velocity, other.contacts[0].normal);
				rb.AddForce(externalForceVector.normalized*springPower);
				Debug.Log("SpringCollider OnCollisionEnter POWER VECTOR = "+externalForceVector.normalized*springPower );
				
				
				StartCoroutine("PlaySound");
				
			}
		}
	}
	
	IEnumerator PlaySound()
	{
		// While a drum clip is still playing, new hits produce no sound, so bounces cannot stack
		// sounds.
		if(playing)yield break;
		
		
		FMainAudioController.PlayClipAtPositionWithCustomProperties(new AudioSourceProps(drumSound, transform.position, FAudioLayer.Effects, 0f, 1f));
		
		// The flag stays set for the clip's length from the time the sound started.
		time_to_wait=Time.time+drumSound.clip.length;
		while(Time.time<time_to_wait){
			playing=true;
			yield return null;
		}
		
		playing=false;
	}
}
