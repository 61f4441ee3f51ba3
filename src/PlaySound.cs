using UnityEngine;

public class PlaySound : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void Play()
	{
		// Uses the audio shortcut, so an AudioSource must be on this object.
		audio.Play();
	}
}
