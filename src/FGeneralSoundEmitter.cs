/*
 * Plays clips on its own AudioSource at a volume tied to an audio layer and keeps its registration
 * with the main audio controller. Registration waits until that controller is ready and is retried
 * from Play and Update. Play(FSound) saves the source's settings, applies the sound's, and may
 * start after a random delay. Play() uses the inspector settings and can load a clip by name from
 * Resources. Stop either fades out in a coroutine or stops at once, and every stop restores the
 * saved loop and pitch and resets the volume to the layer level.
 */
using System;
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class FGeneralSoundEmitter : MonoBehaviour {
		
    public AudioSource audioSource;
    public FAudioLayer layer;
	public bool overridable = true;

    public bool needs_fade_out;
    public float fade_out_time;
	
	private float oldPitch = 1f;

	public float default_vol;
	public bool fading;

    private bool registered;
    bool setup;

    /// <summary>
    /// Per-emitter factor; the source volume is the layer volume × this value.
    /// </summary>
    public float modValue;
    public bool needs_random_play;
	public float max_play_time;
	public bool plays_at_start;

	public bool needs_load;
	public string sound_name;
	private AudioClip clip;
    public string wantedLibraryName;
	
	public bool disableAfterPlay;
	
	private bool oldLoop;
	
	private float oldmindistance, oldmaxdistance, oldDoppler;

    float start_time;
    float play_time;

    void Awake()
    {
        if (String.IsNullOrEmpty(wantedLibraryName))
            wantedLibraryName = "General Sound Library";

        if (audioSource == null)
        {
            audioSource = gameObject.GetComponent<AudioSource>();
        }
        GeneralSoundEmitterSetup();
	    if(plays_at_start)
		   Play();
    }

    void GeneralSoundEmitterSetup()
    {
		// Left unregistered while the controller is not ready; registered stays false, so later
		// calls try again.
		if (!FMainAudioController.ready) 
			return;

		FMainAudioController.RegisterAudioSource(layer, audioSource, this);  
		
		registered = true;
    }
    
    void COnDestroy()
    {
        FMainAudioController.DeRegisterAudioSource(layer , audioSource);
        UnloadClip();
    }

    void OnDestroy()
    {
        COnDestroy();
    }

    void GetLibrary()
    {
        
    }


	void Start () 
	{
	    if(plays_at_start)
		Play();
	}

    public float GetVolume()
    {
        // For example a layer volume of 0.8 and a modValue of 0.5 give 0.4.
        return FMainAudioController.GetLayerPrototype(layer).GetVolume() * modValue;
    }
	
	public void SetVolume(float volume)
	{
		modValue = volume;
		audioSource.volume = GetVolume();
	}

    public void Play(AudioClip audioClip, FAudioLayer soundLayer, bool  loop = false)
    {
        FSound snd = new FSound();
        snd.clip = audioClip;
        layer = soundLayer;
        snd.loop = loop;
        Play(snd);
    }

    public AudioSource PlayAndGetAudioSource(AudioClip audioClip, FAudioLayer soundLayer, bool loop = false)
    {
        Play(audioClip, soundLayer, loop);
        return GetAudioSource();
    }

    public AudioSource GetAudioSource()
    {
        return audioSource;
    }

	public void Play(FSound sound)
	{
        if (!enabled) return;

        if (!registered) GeneralSoundEmitterSetup();

       

        // A playing source is interrupted only when overridable is true.
        if (audioSource.isPlaying && !overridable)
                return;
        
             

			if(sound.needs_FResLoad)
			{
                GetLibrary();
			    Load(sound);
			}
		
		    if(sound != null && sound.clip != null)
		    {
			
                // A running fade-out is ended first, so its coroutine cannot silence the new
                // sound.
                if(fading)
                    StopFading();

				oldLoop = audioSource.loop;
			        
			    oldPitch = audioSource.pitch;
			        
			    oldmindistance = audioSource.minDistance;
			    oldmaxdistance = audioSource.maxDistance;
			    oldDoppler = audioSource.dopplerLevel;

                if (sound.needs_random_pitch)
                    audioSource.pitch = UnityEngine.Random.Range(sound.minpitch, sound.maxpitch);
                else
 			    audioSource.pitch = sound.pitch;
						
			    audioSource.clip = sound.clip;
			    audioSource.loop = sound.loop;
			    
			    // Zero means keep the source's current rolloff distance.
			    if(sound.rolloffmaxdistance != 0)
				    audioSource.maxDistance = sound.rolloffmaxdistance;
				
				
				if(sound.rolloffmindistance != 0)
				    audioSource.minDistance = sound.rolloffmindistance;
				
				if(sound.customDoppler)
				    audioSource.dopplerLevel = sound.dopplerLevel;

                // The sound's volume becomes the modValue, so the source plays at layer volume ×
                // sound volume.
                SetVolume(sound.volume);

                if (!needs_random_play)
                    audioSource.Play();
                else
                {
                    // The delay falls between half and all of max_play_time; with 4 s it is 2–4 s.
                    play_time = UnityEngine.Random.Range(max_play_time / 2f, max_play_time);
                    audioSource.PlayDelayed(play_time);
                }

                // Unloading and disabling wait for the clip length plus the delay, so they happen
                // after playback ends.
                if (sound.needs_FResLoad && !sound.loop)
                    Invoke("UnloadClip", (sound.clip.length + play_time));
				
				if(disableAfterPlay)
					Invoke("Disable",( sound.clip.length + play_time));
		    }
	}
	
	public void Play()
	{
        if (!enabled) return;

        if (fading)
            StopFading();

        if (audioSource == null) return;

		oldLoop = audioSource.loop;
		oldPitch = audioSource.pitch;
				
	    // Resets any level left by SetVolume, so this path always starts at the plain layer
	    // volume.
	    modValue = 1f;
        audioSource.volume = FMainAudioController.GetLayerPrototype(layer).GetVolume();

        // The random delay is drawn first, as the unload and disable timers count it.
        if (needs_random_play)
            play_time = UnityEngine.Random.Range(max_play_time / 2f, max_play_time);
				
        if (needs_load)
        {
            GetLibrary();
            // Loads from Resources/Sounds by sound_name only if no clip is cached yet.
            Load();
			audioSource.clip = clip;
			
			// Looping clips are not timed for unloading; Internal_Stop unloads them instead.
			if(!audioSource.loop)
				Invoke("UnloadClip", (clip.length + play_time));
				
				if(disableAfterPlay)
					Invoke("Disable", clip.length + play_time);
		}
			
        if (!needs_random_play)
            audioSource.Play();
        else
        {
            audioSource.PlayDelayed(play_time);
        }
	}
	
    public void Load()
    {
        // With no cached clip and no name there is nothing to load.
        if (clip == null && String.IsNullOrEmpty(sound_name)) return;
        if (clip == null) clip = Resources.Load("Sounds/" + sound_name) as AudioClip;
    }

    public void UnloadClip()
    {
        if (clip != null)
        {
            if (audioSource != null)
            {
                audioSource.Stop();

                audioSource.clip = null;
            }

            clip = null;
            // Cancels any pending timed unload so it cannot stop a later playback.
            CancelInvoke("UnloadClip");
        }
    }
    
    public void Load(FSound sound)
    {
        // An already cached clip is kept, so the sound's own clip is used only when none is
        // cached.
        if (clip == null)
        {
            clip = sound.clip;
        }
    }

    /// <summary>
    /// Starts only when the source is silent, unlike Play, which may restart it.
    /// </summary>
    public void RemotePlay()
    {
        if (audioSource.isPlaying) return;

        Play();
    }

	public void Stop()
	{
		if(needs_fade_out)
			StartCoroutine(Fadeout());
		else
			Internal_Stop();
	}
	IEnumerator Fadeout()
	{
        fading = true;
		// The volume drops by fade_out_time per second; from 1 at a rate of 2, it falls below 0.05
		// after about 0.48 s.
		while(audioSource.volume > 0.05)
		{
			audioSource.volume = Mathf.MoveTowards(audioSource.volume, 0f, fade_out_time*Time.deltaTime);
			yield return null;
		}
        FadeFinish();
	}

    private void StopFading()
    {
        // Ends the fade coroutine early and then finishes the stop as a completed fade would.
        StopAllCoroutines();
        FadeFinish();
    }

    private void FadeFinish()
    {
        fading = false;
        Internal_Stop();
    }

    private void Internal_Stop()
    {
        audioSource.Stop();
        // Resets the volume after a fade so the next playback is not left near zero.
        audioSource.volume = GetVolume();
        // Only a looping loaded clip is unloaded here; non-looping ones are unloaded by their
        // timer.
        if (needs_load && audioSource.loop)
        {
            UnloadClip();
        }
        audioSource.loop = oldLoop;
        audioSource.pitch = oldPitch;
    }
	
	void Update()
	{
		// While the game is paused, the volume is refreshed from the layer each frame so layer
		// changes are still heard; with modValue at 0 the plain layer volume is used.
		if(Time.timeScale == 0)
		{
			if(modValue != 0)
            audioSource.volume = GetVolume();
			else
            audioSource.volume = FMainAudioController.GetLayerPrototype(layer).GetVolume();
		}

        if (!registered)
            GeneralSoundEmitterSetup();
	}

    void Disable()
    {
        // With enabled false, both Play overloads return at once.
        enabled = false;
    }

	
}
