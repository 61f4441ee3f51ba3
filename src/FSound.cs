/*
 * Serializable data for one sound: a clip with its volume and pitch (both default to 1), looping,
 * a random pitch range, rolloff and Doppler settings. It has only public fields and no methods.
 */
using UnityEngine;

[System.Serializable]
public class FSound {
	
	public string name;
	public AudioClip clip;
	
	public float volume = 1.0f;
	public float pitch = 1.0f;
	public bool loop;
	
	public bool needs_random_pitch;
	public float minpitch;
	public float maxpitch;
	
	public rolloff rolloffType;
	public float rolloffmindistance;
	public float rolloffmaxdistance;
	
	public bool customDoppler;
	public float dopplerLevel;
	
	public bool needs_FResLoad;
	public bool single_play_at_once;
	public int refCount;
	
	public enum rolloff
	{
		Logarithmic,
		Linear
	}
}
