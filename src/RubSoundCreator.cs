///############################
///	RubSoundCreator 
///----------------------
///
/// This class controls the playing state of rubbing sounds between objects.
/// #############################


using UnityEngine;

public class RubSoundCreator : MonoBehaviour
{
	bool colliding;
	float magnitude;
	float exittime;
	public bool plays_once;
	bool played;
	
	void Start()
	{

	}
	
	void Update()
	{

		// After the first play with plays_once, Update returns at once. The source is then never
		// stopped or adjusted here again.
		if(plays_once && played)
		{
			return;
		}
		
	    // colliding clears once more than 0.2 s have passed since the last exit.
	    if (exittime + 0.2f < Time.time)
		{
			colliding = false;
		}
		if (colliding)
		{
			if (!audio.isPlaying)
			{
				audio.Play();
			}
			played = true;
	        // Relative speed maps directly to volume. Speeds of 1 or more play at full volume.
	        audio.volume = Mathf.Clamp01(magnitude);
		}
	    else 
	    {
	    	audio.Stop();
		}
	}
	
	
	
    void OnCollisionEnter(Collision other) 
	{	
		colliding = true;
		exittime = Mathf.Infinity; // no exit since this contact began
		magnitude = other.relativeVelocity.magnitude;
	}
		
	
	
	void OnCollisionExit(Collision other)
	{
		exittime = Time.time;
	}
}
