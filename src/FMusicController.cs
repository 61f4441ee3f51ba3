/*
 * Plays the tracks of a playlist one at a time, loading each clip asynchronously from the Music
 * resources folder and unloading the previous clip first. Setup picks the starting track, and
 * PlayMusic starts PlayCO under a play lock. PlayCO schedules ChangeTrack with Invoke after the
 * track length plus any wait, and ChangeTrack chooses the next index and calls PlayMusic again,
 * which loops until the playlist is marked finished. StopMusic stores the playback position so a
 * later play can resume it. Update and TimeCheck measure the time spent waiting between tracks,
 * and PlayCO subtracts that from the next delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
public class FMusicController : MonoBehaviour {
	
	/// <summary>
	/// Tracks load from this folder plus "/" plus the track's resource_name.
	/// </summary>
	private string resources_root_folder = "Music";
	public float general_music_volume;
	public AudioSource audio_source;

	public FPlaylist playlist;
	public static FMusicController instance;
    public float myDeltaTime;
	public bool waiting = false;
	/// <summary>
	/// Delay before the next clip starts, after subtracting wait time already spent.
	/// </summary>
	private float internalDelay = 0; 
	private string actual_track_name;
	private AudioClip actual_track;
	public AudioSource vinylFXSource;

	public HumanEngine humanEngine;
	
	int i = 0;
	int j = 0;
 
	/// <summary>
	/// A value of -1 marks the playlist as ended; ChangeTrack and PlayCO both check for it.
	/// </summary>
	public int track_number = 0;
	/// <summary>
	/// Seconds until ChangeTrack fires. When a wait is pending it exceeds the clip length, and
	/// Update uses that to detect waiting.
	/// </summary>
	public float next_song_time=0;
	private bool play_lock = false;
	/// <summary>
	/// Set while LoadTrackAsync runs, so that a second load waits for the first and unloads its
	/// clip.
	/// </summary>
	bool loadingTrack = false;
	float act_vol;
	
	bool started = false;
	float start_time = 0;
	/// <summary>
	/// Seconds waited since TimeCheck last restarted; ChangeTrack resets it to 0.
	/// </summary>
	float elapsed_time =0;

	public bool musicDisabled = false;
 
	
	void OnDisable()
	{
		
	}
	// Use this for initialization
	void Start () {
		// Registers with the Music layer so the main controller's layer updates reach this object,
		// then caches that layer's volume.
		FMainAudioController.RegisterAudioSource(FAudioLayer.Music, audio);  
			general_music_volume = FMainAudioController.GetLayerPrototype(FAudioLayer.Music).GetVolume();
		if(humanEngine == null)
		{
			humanEngine = FindObjectOfType<HumanEngine>();
		}
	}
	
	/// <summary>
	/// Falls back to the AudioSource on this object. Each Awake overwrites the instance, so the
	/// last one to wake wins.
	/// </summary>
	void Awake ()
	{
		if(! audio_source)
			audio_source = gameObject.audio;
		instance = this;
	}
    
	/// <summary>
	/// If another load is in progress, it waits until that load's clip exists and unloads it before
	/// starting. A missing asset or one that is not an AudioClip leaves actual_track null and the
	/// name empty.
	/// </summary>
	IEnumerator LoadTrackAsync (FMusicTrack track)
	{
		if (loadingTrack)
		{
			while (actual_track == null)
			{
				yield return null;
			}
			UnLoadTrack ();
		}
		loadingTrack = true;		

		ResourceRequest trackRequest = Resources.LoadAsync(resources_root_folder +"/"+ track.resource_name);
		yield return trackRequest; 

        actual_track = trackRequest.asset as AudioClip;

		if (actual_track)
		{
			actual_track_name = trackRequest.asset.name;
       }
		else
		{
			actual_track_name = string.Empty;
        }
		loadingTrack = false;
	}
	
	/// <summary>
	/// Resumes the last played track when the playlist has started and is not ignoring it, and
	/// starts at 0 for an ordered playlist. Otherwise it picks a random index, which always happens
	/// when ignore_last_played_track is set.
	/// </summary>
	public void Setup(FPlaylist list)
	{ 
			playlist = list; 
			internalDelay = 0;
			if (playlist.started && !playlist.ignore_last_played_track)
			{
				track_number = list.last_played_track;
			}
			else if (!playlist.randomize_order && !playlist.ignore_last_played_track)
			{
				track_number = 0;
			}
			else
			{
				track_number = playlist.CustomRandomer2();
			}
	}
	
	
	/// <summary>
	/// Only the first play, while songs_played holds one entry or none, starts without the
	/// playlist's wait time.
	/// </summary>
	public void PlayMusic()
	{
		
		 
		if(audio_source.isPlaying)
		{
			StopMusic();
		}
		 
		if(playlist.songs_played.Count>1)
			PlayMusic(playlist.wait_time);
		else
			PlayMusic(0);
	}
		
	public void PlayMusic(float delay)
	{
			// play_lock drops overlapping requests. It is cleared when PlayCO completes, ends early
			// or finds the playlist finished, and by StopMusic.
			if (play_lock)
			{
				return;
			}
			play_lock = true;
			StartCoroutine(PlayCO(delay));
	}
		/// <summary>
		/// Reproduce la musica con el delay pasado por parametro,
		/// tene en cuenta los adelantos y los tiempos, en el caso
		/// que la cancion ya este reproduciendose no la va a reiniciar
		/// solo tiene en cuenta los adelantos y los delays.
		/// </summary>
		/// <returns>The co.</returns>
		/// <param name="delay">Delay.</param>
		IEnumerator PlayCO(float delay) 
	{
		// Cancels any pending ChangeTrack so it cannot fire while the new clip loads.
		CancelInvoke ("ChangeTrack");
		if (audio_source.clip != null)
		{
			yield return StartCoroutine(UnLoadTrack_Co());		
		}
		audio_source.volume = FMainAudioController.GetLayerPrototype(FAudioLayer.Music).GetVolume ();
		// Volumes at or below 0.08 count as silence; ChangeVolume and PlayTrackCO use the same
		// threshold.
		if (audio_source.volume <= 0.08f) {audio_source.volume=0;}
        
		if (playlist.playlist_songs.Length > 0 && track_number < playlist.playlist_songs.Length && track_number !=-1)
		{
			yield return StartCoroutine (LoadTrackAsync (playlist.playlist_songs[track_number]));
		}
		else
		{
			play_lock = false;
			yield break;
		}
		if (actual_track == null)
		{
			play_lock = false;
			yield break;
		}
		
		if (track_number == -1)
		{
			play_lock = false;
			yield break;
		}
		
		playlist.last_played_track = track_number;
		
			if(!playlist.songs_played.Contains(track_number))
			{
				playlist.songs_played.Add(track_number);
		
			}
		
		
		
		

		
		// At this point the clip has been loaded and recorded as played, but it is not started.
		if (playlist.finished) {
			play_lock = false;
			yield break;
		}
		
		/// esto hace que cuando la playlist ya a repetido songs_played.Count = 1 no se tenga en cuenta el 
		/// tiempo de espera ya que al ser la primera vez
		if (playlist.songs_played.Count > 1)
		{
			// With wait_time 5, delay 5 and 2 seconds already counted by Update, wait_time_elapsed
			// becomes 2 and internalDelay 3. A 120-second clip then gives next_song_time 123.
			playlist.wait_time_elapsed = playlist.wait_time_elapsed+ elapsed_time;
			
			internalDelay = delay - playlist.wait_time_elapsed;
			next_song_time = internalDelay + actual_track.length;
		}
		else
        {
			
			next_song_time = actual_track.length;
			playlist.wait_time_elapsed = 0;
			internalDelay = 0;
		}

		audio_source.loop = playlist.playlist_songs[track_number].loop;
		audio_source.clip = actual_track;
		
		// A track resumes when adv_time was set by StopMusic and either the wait is over or this
		// is the first play. ChangeTrack then fires after the remaining length, without
		// internalDelay. Otherwise the stored position is reset to 0.
		if ((playlist.playlist_songs[track_number].adv_time && playlist.wait_time_elapsed >= playlist.wait_time) || (playlist.playlist_songs[track_number].adv_time && playlist.songs_played.Count <= 1))
		{
			next_song_time = actual_track.length - playlist.playlist_songs[track_number].elapsed_time;
		}
		else
		{
			playlist.playlist_songs[track_number].elapsed_time = 0;
		}
		audio_source.time = playlist.playlist_songs[track_number].elapsed_time;
		audio_source.PlayDelayed(internalDelay);
		playlist.started= true;
		if (playlist.playlist_songs[track_number].fade_in_speed > 0)
		{
			StartCoroutine(FadeIn());
		}
		// Schedules the next step of the playlist loop.
		Invoke ("ChangeTrack", next_song_time);
		play_lock = false;
	}

	/// <summary>
	/// Stores the position and, unless the track must always restart, sets adv_time so that the
	/// next PlayCO resumes from there. It also releases the play lock.
	/// </summary>
	public void StopMusic ()
	{
        if (playlist != null && track_number >= 0 && track_number < playlist.playlist_songs.Length) {
            playlist.playlist_songs[track_number].elapsed_time = audio_source.time;
        }
        play_lock = false;
		audio_source.Stop();
        if (playlist != null && track_number >= 0 && track_number < playlist.playlist_songs.Length)
        {
            if (!playlist.playlist_songs[track_number].always_restart)
            {
                playlist.playlist_songs[track_number].adv_time = true;
            }
        }
}
		/// <summary>
		/// Cambias the track.
		/// </summary>
		public void ChangeTrack()
		{
			
			CancelInvoke ("ChangeTrack");
			
		
			
		// An out-of-range or -1 index ends the playlist and sets the index to -1.
		if (track_number >= playlist.playlist_songs.Length || track_number == -1)
		{
			playlist.finished = true;
				track_number = -1;
				
				return;
			}
		// si es la ultima cancion de la lista y se esta reproduciendo solo una vez
		if (playlist.playlist_songs[track_number].once_played_playlist_ends )
		{
		
			playlist.finished = true;
				playlist.started = false;
				play_lock = false;
				return;
		}
		// A looping track is left playing and no next track is scheduled.
		if (playlist.playlist_songs[track_number].loop)
		{
		return;
		}
		// Clears resume and wait state so the next track starts fresh.
		playlist.playlist_songs[track_number].adv_time = false;
		playlist.wait_time_elapsed = 0;
			elapsed_time =0;

			if (!playlist.randomize_order)
			{
			// Wraps around; with 3 songs, index 2 moves to 0.
			track_number = (track_number + 1) % playlist.playlist_songs.Length;
			} 
			else 
			{

			// A result of -1 from the first call ends the playlist; otherwise the index comes from
			// a second call.
			if (playlist.CustomRandomer2() > -1)
			{
			track_number = playlist.CustomRandomer2();
			}
			else
			{
			
				playlist.finished = 	true;
				return;
			}
			}

		playlist.last_played_track = track_number;
		/// verifica si la playlist es una sola vez asi la finaliza en el caso que no este ramdom
			if (!playlist.randomize_order && track_number ==0 && playlist.plays_once)
			{
			playlist.finished = 	true;
				playlist.started = false;
				play_lock = false;
				
			}
		if(playlist.finished)
		{
		
			return;
		}
		/// y por ultimo si no finalizo la playlist reproduce la siguiente cancion.
		if (!playlist.finished)
		{
			PlayMusic(playlist.wait_time);
		}
			
		}
		
		public void ChangeVolume(float newvolume)
		{
			if (newvolume <= 0.08f) {newvolume = 0;}
		audio_source.volume=newvolume;
		general_music_volume = newvolume;
		}
		
		/// <summary>
		/// Moves volume toward 0 at fade_out_speed per real second until it drops to 0.05, or at
		/// once if timeScale is 0. It then restores the saved volume on the source and stops it.
		/// </summary>
		public IEnumerator FadeOut()
		{
			// esto si lso archivos ya fueron borrados que no siga.
			if (actual_track == null)
			{
				yield break;
			}
		act_vol = audio_source.volume;
		if(track_number!=-1 && playlist.playlist_songs[track_number].fade_out_speed>0)
			if (audio_source.isPlaying) {
			while (audio_source.volume >0.05f && Time.timeScale > 0) { 
				audio_source.volume = Mathf.MoveTowards (audio_source.volume, 0,  playlist.playlist_songs [track_number].fade_out_speed * FMonoTools.realDeltaTime);
					yield return null; 
			}
		}	
		
		audio_source.volume = act_vol;
		StopMusic();
		}
		
		
		/// <summary>
		/// Each frame covers fade_in_speed times real frame time of the remaining gap; at speed 2
		/// and 0.016 seconds that is about 3 percent. If timeScale is 0 the loop exits at once and
		/// the volume jumps to its target.
		/// </summary>
		public IEnumerator FadeIn()
		{
			// esto si lso archivos ya fueron borrados que no siga.
			if (actual_track == null)
			{
				yield break;
			}
			if(track_number!=-1 && playlist.playlist_songs[track_number].fade_in_speed>0)
			{
					
				act_vol = audio_source.volume;
			audio_source.volume =  0f;
			// Lerp only nears act_vol, so the fade ends within 0.01 of it and sets it exactly.
			while (audio_source.volume< act_vol - 0.01f && Time.timeScale > 0) {
				audio_source.volume = Mathf.Lerp( audio_source.volume,act_vol, playlist.playlist_songs[track_number].fade_in_speed * FMonoTools.realDeltaTime);
				yield return null; 
			}
                    audio_source.volume = act_vol;
	}
			
		}
 

	/// <summary>
	/// Unloads the track.
	/// </summary>
	/// <returns>The co.</returns>
	// in first place UnloadTrack needed to be a Coroutine, unfortunatelly there are 2 calls where it need to be called without yield.
	// so in order to be this way I needed to make a diferent UnloadTrack (no Coroutine) to be used in the non-yield calls.
	public IEnumerator UnLoadTrack_Co()
	{
		if (audio_source.clip !=null)
		{
			audio_source.Stop ();
			while (audio_source.isPlaying)
			{
				yield return null;
			}
			audio_source.clip = null;
		}

		if (actual_track != null)
		{
            Resources.UnloadAsset (actual_track);
			actual_track = null;
		}
		
		actual_track_name = null;
		if (audio_source.clip != null)
		{
			Debug.LogError ("[ERROR] FMusicController  UnLoadTrack_Co fail?????  audio_source.clip != null");
		}
        yield break;
	}
	
	/// <summary>
	/// Does the same work without waiting for the source to stop; LoadTrackAsync and OnDestroy call
	/// it.
	/// </summary>
	public void UnLoadTrack ()
	{
		if (audio_source.clip !=null)
		{
			audio_source.Stop ();
			audio_source.clip = null;
		}
		
		if (actual_track != null)
		{
            Resources.UnloadAsset (actual_track);
			actual_track = null;
		}
		
		actual_track_name = null;
		if (audio_source.clip != null)
		{
			Debug.LogError ("[ERROR] FMusicController  UnloadTrack fail?????  audio_source.clip != null");
		}
    }

	/// <summary>
	/// Shares the play lock with PlayMusic, so a request made while either is running is dropped.
	/// </summary>
	public void PlayTrack (int track_number)
	{
		if (play_lock)
		{
			return;
		}
		play_lock = true;
		StartCoroutine (PlayTrackCO (track_number));
	}

	/// <summary>
	/// Starts the track at once with no delay, resume or ChangeTrack scheduling, so the playlist
	/// does not advance afterwards.
	/// </summary>
	IEnumerator PlayTrackCO (int track_number)
	{
		if (audio_source.isPlaying)
		{
			audio_source.Stop ();
		}

		if (audio_source.clip != null)
		{
			yield return StartCoroutine(UnLoadTrack_Co());
		}
		CancelInvoke ("ChangeTrack");
		audio_source.volume = FMainAudioController.GetLayerPrototype(FAudioLayer.Music).GetVolume();
		if (audio_source.volume <= 0.08f) {audio_source.volume=0;}

		if (playlist.playlist_songs == null|| track_number < 0 ||track_number >= playlist.playlist_songs.Length)
		{
			Debug.LogError ("MusicCOntroller !!! PlayTrackCO  track_number = "+track_number);
			play_lock = false;
			yield break;
		}
        yield return StartCoroutine (LoadTrackAsync (playlist.playlist_songs [track_number]));

        if (actual_track != null)
		{
			playlist.last_played_track = track_number;
			audio_source.loop = playlist.playlist_songs[track_number].loop;
			audio_source.clip = actual_track;
			if (playlist.playlist_songs[track_number].once_played_playlist_ends)
			{
				playlist.finished = true;
			}
			audio_source.Play();
		}
		else
		{
			audio_source.clip = null;
		}
		play_lock = false;
	}

	
	/// <summary>
	/// StopMusic runs before UnLoadTrack so that the position is read while the clip is still
	/// attached.
	/// </summary>
	public void OnDestroy()
	{
		if (loadingTrack)
		{
			Debug.LogError ("FMusicController: was loding a track!");
		}
		playlist.songs_played = null;
		StopMusic ();
		UnLoadTrack ();
		FMainAudioController.DeRegisterAudioSource (FAudioLayer.Music, audio);

		if (FMainAudioController.musicController == this)
		{
			FMainAudioController.musicController = null;
		}
	}
	/// <summary>
	/// Counts wait time only while next_song_time exceeds the clip length, meaning a wait was
	/// added, and while the time already recorded is below wait_time. Clearing started makes the
	/// next TimeCheck restart its clock.
	/// </summary>
	void Update()
	{
 
		if (actual_track && playlist.wait_time > 0 && !playlist.finished)
		{
			if (next_song_time > actual_track.length)
			{
				waiting = true;
				if (elapsed_time + playlist.wait_time_elapsed < playlist.wait_time)
				{
			
					elapsed_time = TimeCheck();

				}
				else
				{
					waiting = false;
					started = false;
				}
			}
			else
			{
				waiting = false;
				started = false;
			}
		
		}
		else
		{
			waiting = false;
			started = false;
		}
	}
	
	/// <summary>
	/// The first call after a reset records the start time; every call returns the seconds since
	/// then.
	/// </summary>
	float TimeCheck()
	{
		if (!started)
		{ 
			started = true;
			start_time = Time.time;
			elapsed_time = 0;
		}
		return Time.time - start_time;
	}
    public void DisableMusic()
    {

        if (!musicDisabled)
        {
            StartCoroutine("StopEffect");
        }
        else
        {
            StartCoroutine("PlayEffect");
        }       
    }
    /// <summary>
    /// Ramps pitch down at 1.5 per second, about 0.67 seconds from pitch 1, while the vinyl effect
    /// plays; the HumanEngine object is inactive during the ramp.
    /// </summary>
    IEnumerator StopEffect()
    {
		
		humanEngine.gameObject.SetActive(false);		
		vinylFXSource.Play();
		while (audio_source.pitch > 0)
        {
            audio_source.pitch = Mathf.MoveTowards(audio_source.pitch, 0, 1.5f * Time.deltaTime);
            yield return null;
        }
		musicDisabled = true;
		StopMusic();
		humanEngine.gameObject.SetActive(true);
    }
    /// <summary>
    /// Pitch is set to 0 before PlayMusic so the track starts stalled and ramps back up to 1 in
    /// about 0.67 seconds.
    /// </summary>
    IEnumerator PlayEffect()
    {
			
		humanEngine.gameObject.SetActive(false);
		audio_source.pitch = 0;
        PlayMusic();
		while (audio_source.pitch < 1)
        {
            audio_source.pitch = Mathf.MoveTowards(audio_source.pitch, 1, 1.5f * Time.deltaTime);
            yield return null;
        }
		musicDisabled = false;
		humanEngine.gameObject.SetActive(true);
    }
}
