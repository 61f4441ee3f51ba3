/*
 * Plays the ogre's voice clips on one AudioSource, pausing the ambient ogre sounds for each clip
 * and restarting them when it ends. KnightDead picks Ops or UhOh at even odds, and Music is
 * skipped while the scene's FMusicController has music disabled.
 */
using UnityEngine;
using System.Collections;

public class OgreTalkController : MonoBehaviour 
{
	public FAmbientSoundController ogreRandomSounds;
	public AudioClip ops;
	public AudioClip uhOh;
	public AudioClip laugh;
	public AudioClip magic;
	public AudioClip music;
	public AudioSource source;
	FMusicController musicController;
	
	void Awake () 
	{
		if (source == null)
		{
			source = GetComponent<AudioSource>();
		}
	}
	
	void Start () 
	{
		if (musicController == null)
		{
			 // Looked up once in Start, so Music expects an FMusicController to be in the scene.
			 musicController = FindObjectOfType(typeof(FMusicController)) as FMusicController;
		}
	}
	
	public void KnightDead () 
	{
		if (Random.value > 0.5f)
		{
			Ops();
		} else
		{
			UhOh();
		}
	}

	public void Ops () 
	{
		StartCoroutine("Play_CO", ops);		
	}

	public void UhOh () 
	{
		
		StartCoroutine("Play_CO", uhOh); 
	}
	
	public void Laugh () 
	{
	
		StartCoroutine("Play_CO", laugh); 
	}
	
	public void Magic () 
	{
	
		StartCoroutine("Play_CO",  magic); 
	}
	
	public void Music () 
	{
		if (!musicController.musicDisabled)
		{	
			StartCoroutine("Play_CO",  music); 
		}
	}
	
	IEnumerator Play_CO(AudioClip clip)
	{
		source.clip = clip;
		ogreRandomSounds.StopSound();
		source.Play();
		// Checks once per frame and hands sound back to the ambient controller only after the clip
		// ends.
		while (source.isPlaying)
		{
			yield return null;
		}
		ogreRandomSounds.StartSound();
	}
}
