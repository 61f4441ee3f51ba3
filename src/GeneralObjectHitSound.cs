/*
 * Plays its sound once at this object when a collision's relative speed exceeds minMag, and the
 * played latch blocks repeats until Reset or Reset2 clears it. Reset2 is subscribed to
 * MainController.onPlayerReset in Awake only if resetsOnPlayerResets is set, and OnDestroy
 * unsubscribes it.
 */
using UnityEngine;


public class GeneralObjectHitSound : MonoBehaviour 
{
	public FSound sound;
	public bool resetsOnPlayerResets = false;
	private bool eventsRegistered;
	
	public float minMag;	
	float volume;
	float time_to_wait;
	bool played = false;
	
	void Awake() {
		RegisterEvents();
	}
	
	void OnDestroy() {
		DeRegisterEvents();
	}
		
	void RegisterEvents() {
		if (eventsRegistered) return; // prevent double registration
		
		if (resetsOnPlayerResets)	MainController.onPlayerReset += Reset2;
		
		eventsRegistered = true;
	}
	
	void DeRegisterEvents() {
		if (!eventsRegistered) return;
		
		if (resetsOnPlayerResets)	MainController.onPlayerReset -= Reset2;
	
		eventsRegistered = false;	
	}


	void OnCollisionEnter(Collision other)
	{
		if (other.transform.root == null)
		return;
		

			Rigidbody body = other.transform.root.rigidbody;
			
			// The comparison is strict, so a hit at exactly minMag plays nothing.
			if (other.relativeVelocity.magnitude > minMag)
			{
				PlaySound();
			}
		
	}

	public void PlaySound()
	{
		if (played)
			return;
			
		FMainAudioController.PlayClipAtPositionWithCustomProperties(new AudioSourceProps(sound, transform.position, FAudioLayer.Effects, 0, 1));
		played = true;
	}

	public void Reset()
	{
		played = false;
	}
	
	public void Reset2(KnightController knight)
	{
		played = false;
	}
}
