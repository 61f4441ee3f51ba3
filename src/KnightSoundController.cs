/// #####################
///	KnightSoundController
/// ---------------------
///
/// This class plays any sound related to the knight
/// 
/// It uses two sources:
/// 
/// - voice source: in charge of voices 
/// - sound source: for specific sounds like OnFire
/// #####################
using UnityEngine;

public class KnightSoundController : MonoBehaviour 
{
	public AudioSource voice_source;				// public voice source
	public AudioSource sound_source;				// public sound source
	
	public  AudioClip[] launchVoices;				// public array of launch voices
	public  AudioClip[] fallVoices;					// public array of Fall voices
	
	public  AudioClip onFireClip;					// public OnFire clip
	
	public  FSound die_snd;							// public knight death sound
	
	public FCollisionSoundHandler coll_snd;			// public collision sound handler

	private FSound rnd_snd;							// private utility sound
	
	void Awake()
	{
		if (voice_source==null)
		{
			Debug.LogError("KnightSoundController source not present!");
		}

		if (sound_source==null)
		{
			Debug.LogError("KnightSoundController source not present!");
		}
		
		if(coll_snd==null)
		{
			// Falls back to a handler on this object. If there is none, Hit stays silent.
			coll_snd = GetComponent<FCollisionSoundHandler>();
		}
	}
	public void Hit(HittableObjectType type, float mag)
	{
		// The last argument picks the sound set: Wood 0, Glass 1, Liquid 2. Metal, Soft and None
		// make no sound.
		switch(type)
		{
			case HittableObjectType.Metal:	break;
			case HittableObjectType.Glass:	if(coll_snd!=null){coll_snd.Play(transform.position, mag, (int)HittableObjectType.Glass);}	break;
			case HittableObjectType.Wood:	if(coll_snd!=null){coll_snd.Play(transform.position, mag, (int)HittableObjectType.Wood);}	break;
			case HittableObjectType.Soft:	break;
			case HittableObjectType.Liquid:	if(coll_snd!=null){coll_snd.Play(transform.position, mag, (int)HittableObjectType.Liquid);}	break;
			case HittableObjectType.None:	break;
		}
	}
	/*
	 * Launch()
	 * Arbitrarily decide to play a launching voice
	 * out of a series of available
	 */
	public void Launch () 
	{
		// In Darts, about half of all launches are silent.
		if (GameController.currentGameType == GameType.Darts && UnityEngine.Random.value < 0.5f)
		{
			return;
		}
		// Integer Random.Range excludes its maximum, so any index from 0 to Length-1 can be
		// picked. launchVoices must not be empty.
		voice_source.clip = launchVoices[UnityEngine.Random.Range(0, launchVoices.Length)];
		voice_source.Play();
	}
	
	/*
	 * Fall()
	 * Plays a random fall from an available
	 * array of voices. Stops the previously
	 * playing voice through the voice_source.
	 */
	public void Fall () 
	{
		// safe cross.
		if(fallVoices.Length == 0) return;

		// very often, one sound stops the previus
	    if (voice_source.isPlaying)
		{
			// The fall voice does not play through voice_source. This stop only cuts off a launch
			// voice that is still sounding.
			voice_source.Stop();
		}
		
		// A fresh FSound each call. Linear rolloff gives full volume within 1 unit and silence
		// beyond 40.
		rnd_snd = new FSound();
		rnd_snd.rolloffType = FSound.rolloff.Linear;
		rnd_snd.rolloffmindistance = 1;
		rnd_snd.rolloffmaxdistance = 40;
		rnd_snd.clip = fallVoices[UnityEngine.Random.Range(0, fallVoices.Length)];
			
		FMainAudioController.PlayClipAtPositionWithCustomProperties(new AudioSourceProps(rnd_snd, transform.position, FAudioLayer.Effects, 0, 1));
	}
	
	/*
	 * OnFire()
	 * Begins playing the OnFire_clip
	 * No interruptions.
	 */
	public void OnFire () 
	{
		// Calling this while the clip plays restarts it from the beginning.
		sound_source.clip = onFireClip;
		sound_source.Play();
	}
	
	public void DieSound()
	{
		FMainAudioController.PlayClipAtPositionWithCustomProperties(new AudioSourceProps(die_snd, transform.position, FAudioLayer.Effects, 0, 1));
	}
}
