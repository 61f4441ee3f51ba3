/*
 * Keeps a static registry of audio sources and superimposed tracks, each tagged with an audio
 * layer, and applies per-layer volume settings held in layer prototypes on one shared controller
 * instance. Components register when created and deregister when torn down. Volume changes, layer
 * toggles and loaded preferences go through GetLayerPrototype and then UpdateVolumes, which asks
 * each matching registry entry to refresh its own volume. Awake sets the shared instance and Start
 * loads the saved master and layer preferences, so the static helpers that read prototypes rely on
 * Awake having run. It also plays one-shot clips at world positions with layer-scaled volume.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System; 
	
public class FMainAudioController : MonoBehaviour {

	/// <summary>
	/// Created lazily on the first registration. Entries can be null, and every loop over it skips
	/// them.
	/// </summary>
	public static List<FAudioLayerObject> audioObjects; //all the registered objects
	/// <summary>
	/// Set by the first Awake only; later instances leave it alone. It is cleared only by that same
	/// instance in OnDestroy.
	/// </summary>
	public static FMainAudioController sharedController;

	public static FMusicController musicController;
	/// <summary>
	/// Searched linearly by layer. GetLayerPrototype appends a default prototype here when a layer
	/// is missing.
	/// </summary>
	public FAudioLayerPrototype[] layerPrototypes;

	public bool eventsRegistered =  false;
	/// <summary>
	/// Start copies the static list reference into this field. If the registry is still null at
	/// that point, this stays null even after the registry is created later.
	/// </summary>
	public List<FAudioLayerObject> audioObjectsTEMP;


	[HideInInspector]
	public float musicVolume = 0f;
	/// <summary>
	/// Stays 0 until LoadGeneralVolumePrefs sets it from the saved value, or to 1 when no value is
	/// saved.
	/// </summary>
	public static float generalVolume = 0f;

	public static bool ready = false;

	/// <summary>
	/// Decides whether TogglePlayerSounds(true) switches the Wind layer back on.
	/// </summary>
	public static bool rcP3 = false;
	public static float generalDoppler;
	public float _dopplerPrototype = 0.05f;


	/// <summary>
	/// The flag makes repeated calls no-ops until DeRegisterEvents clears it again.
	/// </summary>
	void RegisterEvents()
	{
		if(eventsRegistered)
		{
			return;
		}





		eventsRegistered =  true;
	}

	void DeRegisterEvents()
	{
		if (!eventsRegistered)
		{
			return;
		}


		eventsRegistered = false;

	}



	public static void ReadWind()
	{
	}




	/// <summary>
	/// Each call adds a new entry without a duplicate check, so registering the same source twice
	/// gives two entries. The AudioSource overloads then refresh that layer so the new source picks
	/// up the current layer volume; the track overload does not.
	/// </summary>
	public static void RegisterAudioSource(FAudioLayer layer, AudioSource src)
	{ 
		if(audioObjects == null) audioObjects = new List<FAudioLayerObject>(); 
		FAudioLayerObject layerObject = new FAudioLayerObject(layer, src); 
		audioObjects.Add(layerObject); 
		UpdateVolumes(layer); 
	}
	public static void RegisterAudioSource(FAudioLayer layer, FSuperImposeTrack track)
	{ 
		if(audioObjects == null) audioObjects = new List<FAudioLayerObject>(); 
		FAudioLayerObject layerObject = new FAudioLayerObject(layer, track); 
		audioObjects.Add(layerObject); 
	}

	public static void RegisterAudioSource(FAudioLayer layer, AudioSource src, FGeneralSoundEmitter emitter)
	{ 
		if(audioObjects == null) audioObjects = new List<FAudioLayerObject>(); 
		FAudioLayerObject layerObject = new FAudioLayerObject(layer, src, emitter); 
		audioObjects.Add(layerObject); 
		UpdateVolumes(layer); 
	}
	/// <summary>
	/// Removes only the first entry matching both layer and source, and clears its source reference
	/// before removing it.
	/// </summary>
	public static void DeRegisterAudioSource(FAudioLayer layer, AudioSource src)
	{ 
		if(audioObjects == null) return;
		for(int i= 0; i < audioObjects.Count; ++i)
		{
			if (audioObjects[i] == null)
				continue;
			if (audioObjects[i].layer == layer && audioObjects[i].source == src)
			{
				audioObjects[i].source = null;
				audioObjects.RemoveAt(i);
				break;
			}
		}
	}

	/// <summary>
	/// Removes every entry of the layer. After RemoveAt the index steps back, so the element that
	/// shifted into slot i is checked on the next pass.
	/// </summary>
	public static void DeRegisterLayer(FAudioLayer layer)
	{
		if (audioObjects == null)
			return;


        for (var i = 0; i < audioObjects.Count; i++)
        {
            if (i < 0)
                continue;

            if (audioObjects[i] == null)
                continue;


            if (audioObjects[i].layer == layer)
            {
                audioObjects.RemoveAt(i);
                i--;
            }
        }

	}
	
	public static void DeRegisterAudioSource(FAudioLayer layer, FSuperImposeTrack track)
	{ 
		if(audioObjects == null) return;
		for(int i= 0; i < audioObjects.Count; ++i)
		{
			if (audioObjects[i] == null)
				continue;
			if (audioObjects[i].layer == layer && audioObjects[i].imposeObj == track)
			{
				audioObjects.RemoveAt(i);
				break;
			}
		}
	}

	public static void RemoveAll()
	{ 
		if(audioObjects == null) return; 

	}

	/// <summary>
	/// Takes effect on the listener at once but is only persisted by SaveGeneralVolumePrefs.
	/// </summary>
	public static void SetMasterVolume(float volume)
	{ 
		generalVolume = volume; 
		AudioListener.volume = generalVolume;
	}

	/// <summary>
	/// Stores the value on the prototype, then refreshes the whole registry except the layers
	/// excluded in UpdateVolumes().
	/// </summary>
	public static void SetVolume(FAudioLayer layer, float volume)
	{ 
		GetLayerPrototype(layer).layerVolume = volume;

		UpdateVolumes();

	}

	 
	
	public static void UpdateVolumes()
	{
		if(audioObjects == null) return;

		for(int i = 0; i < audioObjects.Count; ++i)
		{
			if (audioObjects[i] == null)
				continue;
			// Engines, AiEngines, Wind and DirectWind entries are skipped here. For example,
			// SetVolume(FAudioLayer.Wind, 0.5f) stores 0.5 on the prototype, but wind sources keep
			// their old volume until UpdateVolumes(Wind) runs, such as through ToggleLayer,
			// TogglePlayerSounds or LoadAllPrefs.
			if (audioObjects[i].layer != FAudioLayer.Engines && audioObjects[i].layer != FAudioLayer.AiEngines
			    && audioObjects[i].layer != FAudioLayer.Wind && audioObjects[i].layer != FAudioLayer.DirectWind)
					{
				audioObjects[i].UpdateVolume();
			}
		}
	}
	
	public static void UpdateVolumes(FAudioLayer layer)
	{ 
		if(audioObjects == null || audioObjects.Count == 0) return;
		for(int i= 0; i < audioObjects.Count; ++i)
		{ 
			if (audioObjects[i] == null)
				continue;
			if (audioObjects[i].layer == layer)
			{
				audioObjects[i].UpdateVolume();
			}
		}
	}


	/// <summary>
	/// Reapplies saved master and layer volumes on every scene load.
	/// </summary>
	void OnLevelWasLoaded()
	{
			LoadGeneralVolumePrefs();
			LoadAllPrefs();
	}

	void Start()
	{
		LoadGeneralVolumePrefs();
		LoadAllPrefs();
		audioObjectsTEMP =  audioObjects;

		ready = true;
		generalDoppler = _dopplerPrototype;
	}

	void Awake()
	{
		RegisterEvents();


		if(sharedController == null)
		{
			sharedController = this;
		}
	}



	void OnDestroy()
	{
		if(sharedController == this)
		{
			sharedController = null;
		}


		DeRegisterEvents();
	}



	public static void PlayClipAtPosition(AudioClip clip, Vector3 position, FAudioLayer layer, float wVolume = 1f)
	{
		// The layer volume scales the requested volume; a layer at 0.8 with wVolume 0.5 plays at
		// 0.4. The prototype lookup runs before the clip check, so a missing prototype is added
		// even when the clip is null.
		float vl = GetLayerPrototype(layer).GetVolume() *wVolume;
		if (clip != null)
			AudioSource.PlayClipAtPoint(clip, position,vl);
		else
			Debug.LogError ("FMainAudioController PlayClipAtPosition ERROR, clip is NULL !!!");
	}

	public static void PlayClipAtPositionWithCustomProperties (AudioSourceProps props)
	{
		if (props.clip != null) 
		{
			float vl = GetLayerPrototype (props.audioLayer).GetVolume () * props.wVolume;
			// Builds a throwaway GameObject that carries its own AudioSource and a Room reverb
			// filter.
			GameObject go = new GameObject ();
			AudioSource currentaudioSource = go.AddComponent<AudioSource> ();
            AudioReverbFilter reverbFilter = go.AddComponent<AudioReverbFilter>();
            reverbFilter.reverbPreset = AudioReverbPreset.Room;
			if (props.sound.rolloffType == FSound.rolloff.Linear) {
				currentaudioSource.rolloffMode = AudioRolloffMode.Linear;
			}
			if (props.sound.rolloffType == FSound.rolloff.Logarithmic) {
				currentaudioSource.rolloffMode = AudioRolloffMode.Logarithmic;
			}

			currentaudioSource.gameObject.transform.position = props.position;
			currentaudioSource.volume = vl;
			// A distance of 0 means the AudioSource keeps its default min and max distances.
			if (props.sound.rolloffmindistance != 0) {
				currentaudioSource.minDistance = props.sound.rolloffmindistance;
			
			}
			if (props.sound.rolloffmaxdistance != 0) {
				currentaudioSource.maxDistance = props.sound.rolloffmaxdistance;
			
			}
			currentaudioSource.playOnAwake = false;
			if (props.sound.needs_random_pitch) 
			{
				currentaudioSource.pitch = UnityEngine.Random.Range (props.sound.minpitch, props.sound.maxpitch);
			}
				
			
			currentaudioSource.dopplerLevel = props.doppler;
			currentaudioSource.clip = props.clip;
			currentaudioSource.Play ();
			
			// The temporary object lives for the clip's length at its pitch (half pitch plays twice as
			// long), then is destroyed.
			UnityEngine.Object.Destroy (go,props.clip.length / currentaudioSource.pitch);
		}
		else
			Debug.LogError ("PlayClipAtPositionWithCustomProperties props.clip == null");
	}


	/// <summary>
	/// A false state turns the prototype's zero mode on and a true state turns it off; only this
	/// layer's entries are then refreshed.
	/// </summary>
	public static void ToggleLayer (FAudioLayer layer, bool state)
	{
		if(!state)
		{
			GetLayerPrototype(layer).ToggleZeroMode(true);
		}
		else
		{
			GetLayerPrototype(layer).ToggleZeroMode(false);
		}

		UpdateVolumes(layer);
	}

	/// <summary>
	/// Applies the same switch to six layers; GUI, Engines, AiEngines and Music are left unchanged.
	/// </summary>
	public static void TogglePlayerSounds (bool state)
	{
		if(!state)
		{
			GetLayerPrototype(FAudioLayer.Effects).ToggleZeroMode(true);
			GetLayerPrototype(FAudioLayer.Wind).ToggleZeroMode(true);
			GetLayerPrototype(FAudioLayer.Ambiental).ToggleZeroMode(true);
            GetLayerPrototype(FAudioLayer.DirectWind).ToggleZeroMode(true);
            GetLayerPrototype(FAudioLayer.Voip).ToggleZeroMode(true);
            GetLayerPrototype(FAudioLayer.ServoMotors).ToggleZeroMode(true);
		}
		else
		{
			GetLayerPrototype(FAudioLayer.Effects).ToggleZeroMode(false);

			// this ones only for RC only
			if(rcP3)
			{
				GetLayerPrototype(FAudioLayer.Wind).ToggleZeroMode(false);
			}
			GetLayerPrototype(FAudioLayer.Ambiental).ToggleZeroMode(false);
            GetLayerPrototype(FAudioLayer.DirectWind).ToggleZeroMode(false);
            GetLayerPrototype(FAudioLayer.Voip).ToggleZeroMode(false);
            GetLayerPrototype(FAudioLayer.ServoMotors).ToggleZeroMode(false);
			
		}
		
		UpdateVolumes(FAudioLayer.Effects);
		UpdateVolumes(FAudioLayer.Wind);
		UpdateVolumes(FAudioLayer.DirectWind);
		UpdateVolumes(FAudioLayer.Ambiental);
        UpdateVolumes(FAudioLayer.Voip);
        UpdateVolumes(FAudioLayer.ServoMotors);
	}



	/// <summary>
	/// Returns the first prototype whose layer matches. If none matches, it logs an error and
	/// appends a default prototype, using Array.Resize to grow the array by one so the next lookup
	/// finds it. Without a shared controller the new prototype is never stored, so each call
	/// returns a fresh one and any setting made on it is lost.
	/// </summary>
	public static FAudioLayerPrototype GetLayerPrototype(FAudioLayer layer)
	{ 
		if(sharedController != null)
		{
			for(int i = 0; i < sharedController.layerPrototypes.Length; ++i)
			{ 
				if(sharedController.layerPrototypes[i].layer == layer) return sharedController.layerPrototypes[i]; 
			} 
		}
		Debug.LogError("Inexistant audio layer prototype for layer: "+layer);
		FAudioLayerPrototype prototype = new FAudioLayerPrototype(layer);

		if(sharedController != null && sharedController.layerPrototypes != null)
		{
			Array.Resize<FAudioLayerPrototype>(ref sharedController.layerPrototypes, sharedController.layerPrototypes.Length+1);
			sharedController.layerPrototypes[sharedController.layerPrototypes.Length-1] = prototype;
		}
		return prototype;
	}

	/// <summary>
	/// Each SetVolume call refreshes the whole registry, so this makes nine passes over it; the
	/// Music layer is not among them.
	/// </summary>
	public static void SetAllLayersVolumes(float volume)
	{
		SetVolume(FAudioLayer.Engines , volume);
		SetVolume(FAudioLayer.Effects , volume);
		SetVolume(FAudioLayer.GUI , volume);
		SetVolume(FAudioLayer.Ambiental , volume);
		SetVolume(FAudioLayer.Wind, volume);
        SetVolume(FAudioLayer.DirectWind, volume);
        SetVolume(FAudioLayer.Voip, volume);
        SetVolume(FAudioLayer.AiEngines, volume);
        SetVolume(FAudioLayer.ServoMotors, volume);
 

	}

	/// <summary>
	/// Needs the shared controller, because the prototypes live on that instance.
	/// </summary>
	public static void SaveAllPrefs()
	{
		for(int i= 0; i < sharedController.layerPrototypes.Length; ++i) 
		{
			sharedController.layerPrototypes[i].Save ();
		}  
		SaveGeneralVolumePrefs();
	}

	public static void LoadAllPrefs()
	{


		// After each prototype loads, only its own layer is refreshed, so engine and wind entries
		// are updated here too.
		for(int i= 0; i < sharedController.layerPrototypes.Length; ++i) 
		{
			sharedController.layerPrototypes[i].Load ();
			UpdateVolumes(sharedController.layerPrototypes[i].layer);
		}

 
	}
	public static void SaveGeneralVolumePrefs()
	{
		PlayerPrefs.SetFloat ("GeneralVolume", generalVolume);
	}

	/// <summary>
	/// When no value is saved, generalVolume becomes 1 but AudioListener.volume is left unchanged.
	/// </summary>
	public static void LoadGeneralVolumePrefs()
	{
		if (PlayerPrefs.HasKey ("GeneralVolume"))
		{
			generalVolume  = PlayerPrefs.GetFloat ("GeneralVolume");
			AudioListener.volume = generalVolume;
		}
		else
		{
			generalVolume = 1f;
		}
		
	}

	
	
	/// <summary>
	/// Moves volume toward 0 by speed times frame time each frame, then stops the source. At the
	/// default 2.5, a source at volume 1 falls silent after 0.4 seconds. It must be run through
	/// StartCoroutine.
	/// </summary>
	public static IEnumerator SourceFade(AudioSource source, float speed = 2.5f)
	{ 
		while(source.volume > 0f)
		{ 
			source.volume = Mathf.MoveTowards(source.volume, 0f,  speed * Time.deltaTime); 
			yield return null; 
		}
			source.Stop();
		 
	} 
}
