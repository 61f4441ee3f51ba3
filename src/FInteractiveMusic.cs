/*
 * Plays a set of tracks one at a time and moves up or down a track only on the current track's
 * beat boundary. Start turns each track's bpm and beat count into a length in seconds, and Update
 * marks a track as changeable for the frame in which that length has passed since its start time.
 * PaceUp and PaceDown start coroutines that wait for that frame before swapping the clip. The
 * start, paceup and pacedown fields act as one-shot triggers, cleared once handled.
 */
using UnityEngine;
using System.Collections;

public class FInteractiveMusic : MonoBehaviour {

	public FInteractiveTrack[] clips;
	public int actualClip = 0;
	public bool paceup, pacedown;
	[HideInInspector]
	public bool started;
	public bool start;

	void Start () 
	{
		for(int i=0; i<clips.Length; i++)
		{
			// Seconds per phrase: 60/bpm × beats; at 120 bpm and 4 beats this gives 2 s.
			clips[i].timing = 1/(clips[i].bpm/60f)*clips[i].beats;
		}
	}
	
	void Play () 
	{
		started = true;
		if(clips.Length>0)
		{
			// Playback always restarts from the first track.
			audio.clip = clips[0].audio;
			actualClip = 0;
			audio.Play();
			// Starting the phrase clock here lines the boundaries up with the moment playback
			// began.
			clips[actualClip].startTime = Time.time;
		}
	}
	
	void PaceUp()
	{
		if((actualClip+1)<clips.Length)
			StartCoroutine("TimingCheckUp");
	}
	
	IEnumerator TimingCheckUp()
	{
		// Waits for the current track's boundary so the switch lands on the beat.
		while(!clips[actualClip].changeable)
			yield return null;
		// An earlier request may have reached the last track meanwhile.
		if((actualClip+1)>=clips.Length)
			yield break;
		actualClip++;	
		audio.Stop();
		audio.clip = clips[actualClip].audio;
		clips[actualClip].startTime = Time.time;
		audio.Play();
	}
	
	IEnumerator TimingCheckDown()
	{
		if(actualClip!=0)
		{
			while(!clips[actualClip].changeable)
				yield return null;
			// An earlier request may have reached the first track meanwhile.
			if(actualClip==0)
				yield break;
			actualClip--;
			audio.Stop();
			audio.clip = clips[actualClip].audio;
			clips[actualClip].startTime = Time.time;
			audio.Play();
		}
	}
	
	void PaceDown()
	{
		if((actualClip-1)>=0)
			StartCoroutine("TimingCheckDown");
	}
	
	void Stop()
	{
		audio.Stop();
	}
	
	void Update () 
	{
		if(started)
		{
		for(int i=0; i<clips.Length; i++)
		{
			// Each track's flag is true for one frame per phrase; the clock then restarts, so
			// every track keeps cycling even when not playing.
			if(Time.time>(clips[i].startTime+clips[i].timing))
			{
				clips[i].changeable = true;
				clips[i].startTime = Time.time;
    		}
			else
			{
				clips[i].changeable = false;
			}
		}
		}

		if(start)
		{
			Play();
			start = false;
		}
		
		if(paceup)
		{
			PaceUp();
			paceup = false;
		}
		
		if(pacedown)
		{
			PaceDown();
			pacedown = false;
		}
	}
}
