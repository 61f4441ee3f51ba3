/*
 * Switches a set of FObjectRotator components on or off together. The on field holds the state,
 * Start applies its initial value, and ToggleEngine ignores calls that match the current state.
 */
using UnityEngine;

public class RecordPlayer : MonoBehaviour {

	public FObjectRotator[] rotators;
	public bool on;
	public AudioSource thisAudioSource;
	// Use this for initialization
	public void Start ()
	{
		for(int i=0; i<rotators.Length; i++)
		{
			rotators[i].enabled = on;
		}
	}
	
	/// <summary>
	/// The early return skips the loop when the requested state is already set.
	/// </summary>
	public void ToggleEngine(bool turnOn)	
	{
		if(turnOn == on)
			return;
		on = turnOn;
		for(int i=0; i<rotators.Length; i++)
		{
			rotators[i].enabled = turnOn;
		}
	}

	public void EnableEngine()
	{
		ToggleEngine(true);
	}

	public void DisableEngine()
	{
		ToggleEngine(false);
	}

}
