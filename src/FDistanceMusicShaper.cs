/*
 * Plays a looping emitter while the player is inside this trigger, with a volume that falls as the
 * player moves away from obj_pos. Awake finds the emitter and the music controller and mutes the
 * emitter. Entering the trigger starts tracking only when the music controller's playlist is
 * absent or finished. Update then drives the volume each frame until leaving the trigger or
 * reaching the stopStep level switches it off.
 */
using UnityEngine;

public class FDistanceMusicShaper : MonoBehaviour {

	public Transform player_pos, obj_pos;
	/// <summary>
	/// True while Update should track distance and drive the emitter.
	/// </summary>
	private bool componentON;
	private float distance;
	public float maxVolume, stopStep;
	public FGeneralSoundEmitter soundEmitter;
    public FMusicController musicController;
    private bool eventsRegistered = false;
    private bool secretStudioDiscovered = false;
	void Start () 
	{
        
	}

    void RegisterEvents()
    {
        if (eventsRegistered) return;

        eventsRegistered = true;
    }

    void DeRegisterEvents()
    {
        if (eventsRegistered) return;
        

        eventsRegistered = false;
    }
    
	void Awake()
	{
		if(soundEmitter == null)
			soundEmitter = GetComponent<FGeneralSoundEmitter>();

        if (musicController == null)
            musicController = GameObject.FindObjectOfType<FMusicController>();

		// Starts muted; sound is heard only after Update sets a distance-based level.
		soundEmitter.SetVolume(0f);
        if (!eventsRegistered)
            RegisterEvents();
	}
	
	void Update () 
	{
		if(componentON && player_pos)
		{
			distance = Vector3.Distance(player_pos.position,obj_pos.position);
			if(!soundEmitter.audioSource.isPlaying)soundEmitter.Play();
			            
			// Sets the emitter's mod value, so the source volume becomes layer volume × (maxVolume
			// − distance/100); for example maxVolume 1 at 30 units gives 0.7.
			soundEmitter.SetVolume(maxVolume-distance * 0.01f);

			// Once the resulting source volume reaches stopStep, playback stops and tracking ends
			// until the next trigger entry.
			if(soundEmitter.audioSource.volume >= stopStep)
            {
				soundEmitter.Stop();
				componentON = false;
			}
		}
	}
	
	void OnTriggerEnter(Collider coll)
	{
        // Entry is ignored while a music playlist exists and has not finished.
        if (musicController != null && musicController.playlist != null && !musicController.playlist.finished ) return;
        if (secretStudioDiscovered) return;

		if(coll)
		{
			// Any collider that enters becomes the tracked position.
			player_pos = coll.transform;
			componentON = true;
		}
	}
	
	void OnTriggerExit(Collider coll)
	{
		// Any exit stops tracking and playback, whichever collider left.
		componentON = false;
		soundEmitter.Stop();
	}

    void OnDestroy()
    {
       
        DeRegisterEvents();
    }

    void TurnOff()
    {
        componentON = false;
    }
}
