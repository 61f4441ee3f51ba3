/*
 * Cycles a fire hazard. StartFire plays the particles, audio and light and enables the damage
 * trigger for fireTime seconds. FireEnd then turns them off and, when loopTime is above zero,
 * schedules the next StartFire loopTime seconds later.
 */
using UnityEngine;

public class Flamethrower : MonoBehaviour
{
	public ParticleSystem fireParticles;
	public AudioSource fireAudio;
	public FTrigger fireTrigger;
	
	public float fireTime = 3.0f;
	public float loopTime = 6.0f;
	
	public bool autoStart = false;
	public float startTime;
	
	public TwinklingLight light;
		
	public void Start()
	{
		if(autoStart)
		{
			Invoke("StartFire",startTime);
		}
	}
	
	public void StartFire()
	{
		fireParticles.Clear();
		// Pre-simulating 3 s makes the flame appear fully formed instead of growing from nothing.
		fireParticles.Simulate(3);
		
		fireTrigger.enabled = true;
		fireTrigger.gameObject.SetActive(true);
		fireParticles.Play();
		Invoke("FireEnd",fireTime);
		
		if(light)
		{
			light.Toggle(true);
		}
		
		fireAudio.Play();
	}
	
	public void FireEnd()
	{
		fireAudio.Stop();
		fireParticles.Stop();
		fireTrigger.enabled = false;
		fireTrigger.gameObject.SetActive(false);
		
		if(loopTime > 0.0f)
		{
			Invoke("StartFire",loopTime);
		}
		
		if(light)
		{
			light.Toggle(false);
		}
	}
	
	void OnDestroy()
	{
		// Drops the pending StartFire or FireEnd so neither runs on a destroyed object.
		CancelInvoke();
	}
}
