/*
 * Plays ambient sounds from a library through a fixed pool of audio sources and keeps their volume
 * in step with a master fade. Start prepares every library, selects the first one, registers the
 * sources on the Ambiental layer and numbers them. From then on, each Update while started eases
 * masterVolume toward wantedVolume and runs Check, which binds Ready sounds to free sources, frees
 * finished ones and fades sounds in the Fade state. Busy sources then get masterVolume × layer
 * volume × height factor. When the master fade falls to 0.02 or below, StopSound silences and
 * unloads everything.
 */
using UnityEngine;

public class FAmbientSoundController : MonoBehaviour
{


    /// <summary>
    /// Fade rate in volume units per second; 1 → 0 at 2.5 takes 0.4 s.
    /// </summary>
    protected  float volumeFadeSpeed = 1f;
    /// <summary>
    /// Pool of playback slots; a slot is handed out only while isAvailable() reports it free.
    /// </summary>
    public FAudioSource[] audio_sources;
    public AmbientSoundLibrary[] soundLibraries;
    /// <summary>
    /// The library that Check walks; LoadLibrary sets it to the first entry of soundLibraries.
    /// </summary>
    public AmbientSoundLibrary soundLibrary;
   
    public bool started = false;
    public FAudioLayerPrototype ambientalLayer;
    public bool debugFadeOut;
    public bool debugFadeIn;
    public float generalVolume;
    float masterVolume;
    /// <summary>
    /// Target of the master fade; Update moves masterVolume toward it each frame.
    /// </summary>
    protected  float wantedVolume;
    public float layerVolume;
    bool eventsRegistered = false;
    public bool startsDisabled;
    public bool heightDependent;
    public bool reversedheightDependent;
    /// <summary>
    /// Shared loop counters; Check's loop uses a rather than i because it calls PlayClip, which
    /// reuses i.
    /// </summary>
    int i, a;

    float actualTime;
	/// <summary>
	/// Guards against Check re-entering itself while a pass is running.
	/// </summary>
	bool checking = false;
	float heightVolMod = 1f;
	public float ambientalWindMinHeight = 0f;
	public float ambientalWindMaxHeight;

    int b;

    /// <summary>
    /// Binds the sound to the first free pool slot, copying that slot's source and id into the
    /// sound and its settings into the slot; if no slot is free, nothing plays.
    /// </summary>
    public void PlayClip(FAmbientSound sound)
    {
        // A sound that already holds a source is still bound from an earlier pass, so it is not
        // given a second slot.
        if (sound.audio_source.source != null) return;

        for (i = 0; i < audio_sources.Length; i++)
        {
            if (audio_sources[i].isAvailable())
            {
                sound.audio_source.source = audio_sources[i].source;
                // The id is what the Fade branch of Check later uses to find this slot again.
                sound.audio_source.id = audio_sources[i].id;
                audio_sources[i].refVolume = sound.volume;
                audio_sources[i].source.clip = sound.clip;
                audio_sources[i].source.loop = sound.loop;
                audio_sources[i].source.pan = sound.pan;
                audio_sources[i].source.pitch = sound.pitch;
                if (sound.clip != null)
                    audio_sources[i].source.Play();
                break;
            }
        }
    }

    /// <summary>
    /// Like PlayClip but leaves the sound unbound and keeps the slot's pitch, so Check never frees
    /// or fades this slot through the sound.
    /// </summary>
    public void PlayWindClip(FAmbientSound sound)
    {
        for (i = 0; i < audio_sources.Length; i++)
        {
            if (audio_sources[i].isAvailable())
            {
                audio_sources[i].refVolume = sound.volume;
                audio_sources[i].source.clip = sound.clip;
                audio_sources[i].source.loop = sound.loop;
                audio_sources[i].source.pan = sound.pan;
                
                if (sound.clip != null)
                    audio_sources[i].source.Play();
                break;
            }
        }
    }

    void Check()
    {
        if (checking || ambientalLayer == null) return;
        checking = true;

        // Refreshed each pass so a change to the Ambiental layer volume reaches the sources in the
        // same frame.
        layerVolume = ambientalLayer.GetVolume();
       
        for(a =  0; a < soundLibrary.soundLibrary.Length; a++)
        {
            // Ready: start the clip if it has one and forward the sound's message when it asks for
            // one.
            if (soundLibrary.soundLibrary[a].Check() == FAmbientSound.state.Ready)
            {
                if (soundLibrary.soundLibrary[a].clip != null)
                    PlayClip(soundLibrary.soundLibrary[a]);

                if(soundLibrary.soundLibrary[a].needs_send_message && soundLibrary.soundLibrary[a].message != null)
                    soundLibrary.soundLibrary[a].message.Communicate();

            } 
            else if(soundLibrary.soundLibrary[a].Check() == FAmbientSound.state.NotReady)
            {
                // NotReady: once the bound source has stopped playing, clear it and release the
                // sound's clip so the slot and the memory can be reused.
                if (soundLibrary.soundLibrary[a].audio_source.source != null)
                {
                    if (!soundLibrary.soundLibrary[a].audio_source.source.isPlaying)
                    {
                        soundLibrary.soundLibrary[a].audio_source.source.clip = null;
                        soundLibrary.soundLibrary[a].audio_source.source = null;  
                        soundLibrary.soundLibrary[a].UnloadClip();
                    }
                }
            } 
            else if (soundLibrary.soundLibrary[a].Check() == FAmbientSound.state.Fade)
            {
                // Fade: fades out each pool slot whose id matches the one recorded by PlayClip.
                for(int c = 0; c < audio_sources.Length; c++)
                {
                    if(soundLibrary.soundLibrary[a].audio_source.id == audio_sources[c].id)
                    {
                        audio_sources[c].FadeOut();
                    }
                }
            }
        }

        checking = false;
    }

   

   

    
	
	/// <summary>
	/// Does the per-frame fade and source upkeep only while started; the debug toggles are handled
	/// even when stopped.
	/// </summary>
	public virtual void  Update() 
	{
		
		if(started)
		{	
			// The 0.02 dead zone stops the fade once it is within 0.02 of the target, so
			// masterVolume can rest up to 0.02 away from it.
			if(Mathf.Abs(masterVolume-wantedVolume)>0.02f)
				masterVolume = Mathf.MoveTowards(masterVolume, wantedVolume, volumeFadeSpeed*Time.deltaTime);

            Check();

            for (i = 0; i < audio_sources.Length; i++)
            {
                // Only slots in use get a volume; free slots are left as they are.
                if (!audio_sources[i].isAvailable())
                {
                    audio_sources[i].SetMasterVolume(masterVolume * layerVolume * heightVolMod);
                }
            }

			// A fade toward 0 ends here: at 0.02 or below the controller stops and unloads, so a
			// later StartSound is needed to hear anything again.
			if(masterVolume <= 0.02f && started)  StopSound();
		}
		
		// One-shot inspector switches, cleared as soon as they are seen; both fade at 2.5 per
		// second.
		if(debugFadeOut)
		{
			debugFadeOut = false;
			FadeVolumeTo(0f,2.5f);
		}
		
		if(debugFadeIn)
		{
			debugFadeIn = false;
			FadeVolumeTo(generalVolume, 2.5f);
		}
	}
    void Awake()
    {
        RegisterEvents();
    }

    void LoadLibrary()
    {
        soundLibrary = soundLibraries[0];
    }

    void Start()
    {
        // Every library's sounds get MessageSetup before the first Check can ask them to send a
        // message.
        for (int c = 0; c < soundLibraries.Length; c++)
        {
            soundLibraries[c].SetupFResourcesLibrary();

            if (soundLibraries[c] != null)
            {
                for (int i = 0; i < soundLibraries[c].soundLibrary.Length; i++)
                {
                    if (soundLibraries[c].soundLibrary[i] != null)
                        soundLibraries[c].soundLibrary[i].MessageSetup();
                }
            }
        }

        LoadLibrary();

        masterVolume = generalVolume;
        wantedVolume = masterVolume;
        // Must be fetched before the first Update, because Check returns at once while this is
        // null.
        ambientalLayer = FMainAudioController.GetLayerPrototype(FAudioLayer.Ambiental);
        RegisterSources();
        // Ids equal array indices (slot 0 has id 0, and so on), which keeps them unique within the
        // pool.
        SetupAudioSourcesIds();
        if (!startsDisabled) StartSound();
    }

    void SetupAudioSourcesIds()
    {
        for (int i = 0; i < audio_sources.Length; i++)
        {
            audio_sources[i].id = i;
        }
    }

    void RegisterSources()
    {
        for (b = 0; b < audio_sources.Length; b++)
            FMainAudioController.RegisterAudioSource(FAudioLayer.Ambiental, audio_sources[b].source);
    }

    void OnDestroy()
    {
        for (b = 0; b < audio_sources.Length; b++)
            FMainAudioController.DeRegisterAudioSource(FAudioLayer.Ambiental, audio_sources[b].source);

        DeRegisterEvents();
    }

    public void StartSound()
    {
        started = true;
    }

    /// <summary>
    /// Stops and empties every slot, then resets all library clips; started becomes false, so
    /// Update stops the fade and Check.
    /// </summary>
    public void StopSound()
    {
        started = false;

        for (i = 0; i < audio_sources.Length; i++)
        {
            audio_sources[i].source.Stop();
            audio_sources[i].source.clip = null;
        }

        UnloadAllClips();
    }

    public void ResetClips()
    {
        if (soundLibrary != null && soundLibrary.soundLibrary != null && soundLibrary.soundLibrary.Length > 0)
        {
            for (int i = 0; i < soundLibrary.soundLibrary.Length; i++)
            {
                soundLibrary.soundLibrary[i].ClipReset();
            }
        }
    }

    public void SetVolume(float vol)
    {
        for (i = 0; i < audio_sources.Length; i++)
        {
            audio_sources[i].source.volume = vol;
        }
    }

    /// <summary>
    /// Only sets the target and rate; the fade itself runs in Update and needs started to be true.
    /// </summary>
    public void FadeVolumeTo(float vol, float speed)
    {
        wantedVolume = vol;
        volumeFadeSpeed = speed;
    }

    public void DayTimeChanged()
    {
        
    }

    /// <summary>
    /// The active library is reset first, then every library in soundLibraries.
    /// </summary>
    void UnloadAllClips()
    {
        ResetClips();

        for (int c = 0; c < soundLibraries.Length; c++)
        {
            for (int i = 0; i < soundLibraries[c].soundLibrary.Length; i++)
            {
                soundLibraries[c].soundLibrary[i].ClipReset();
            }
        }
    }

    
    /// <summary>
    /// Null-checks each slot and source before stopping it, then resets all library clips; started
    /// is left as it was.
    /// </summary>
    void OnDestroyUnload()
    {
        
        for (int i = 0; i < audio_sources.Length; i++)
        {
            if (audio_sources[i] != null)
            {
                if (audio_sources[i].source != null)
                {
                    if (audio_sources[i].source.isPlaying)
                    {
                        audio_sources[i].source.Stop();
                    }
                    audio_sources[i].source.clip = null;
                }
            }
        }

        UnloadAllClips();
    }


    void RegisterEvents()
    {
        if (eventsRegistered) return;
       

        eventsRegistered = true;
    }

    void DeRegisterEvents()
    {
        if (!eventsRegistered) return;

        eventsRegistered = false;
    }

	void TriggeredPlay()
    {
        startsDisabled = false;        
        ResetClips();
        StartSound();
    }

    void TriggeredStop()
    {
        startsDisabled = true;
        StopSound();
    }

    /// <summary>
    /// Fades to 0 instead of stopping at once; the 0.02 check in Update then calls StopSound.
    /// </summary>
    public void TriggeredStopWithFade()
    {
        startsDisabled = true;
        FadeVolumeTo(0f,2.5f);
    }

    /// <summary>
    /// Starts playback before aiming the fade at generalVolume, so masterVolume rises from whatever
    /// level it was left at.
    /// </summary>
    public void TriggeredStartWithFade()
    {
        TriggeredPlay();
        FadeVolumeTo(generalVolume, 2.5f);
    }

    public void OnWillLoadScene()
    {
        OnDestroyUnload();
    }
}
