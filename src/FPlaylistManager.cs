using System.Collections;
using UnityEngine;

/// <summary>
/// Selects playlists by name and forwards playback to FMusicController.instance.
/// </summary>
public class FPlaylistManager : MonoBehaviour
{
	public FMusicController musicController = null;
	
	 public FPlaylist[] playlist;
	public bool stopOnPause = false;
 	public bool DebugPlay = false;
 	public bool DebugStop = false; 
	public bool deletePrefs =false ;
	public string actualPlaylist;
	public bool gamePaused;
	public bool was_playing;
	bool eventsRegistered= false ;
	public bool DebugChangeTrack =false;
	public bool needs_pause_event = true;

	void RegisterEvents()
	{
		if(eventsRegistered)
		{
			return;
		}

		if (needs_pause_event) GameController.onGamePause += GamePaused;

		eventsRegistered =  true;
	}
	
	void DeRegisterEvents()
	{
		if (!eventsRegistered)
		{
			return;
		}
		
		GameController.onGamePause -= GamePaused;
		eventsRegistered = false;
		
	}

	void OnDestroy()
	{
		DeRegisterEvents ();
	}


	public virtual void GamePaused(bool status)
	{
	
	}

	public virtual  void Start()
	{
		StartCoroutine(InitialSetup());
 	}

	public  IEnumerator InitialSetup()
	{
 				RegisterEvents();
 
		    	// Read in Start, after every Awake has run, so the instance is set if a music
		    	// controller exists in the scene.
		    	musicController = FMusicController.instance;
				yield break;
	}

	/// <summary>
	/// hace el setup de la playlist por nombre y no reproduce la 
	/// musica, sirve para los eventos que no quieren reproducir inmediatamente.
	/// </summary>
	/// <param name="name">Name.</param>
	void Setup(string name)
	{
		// Unlike StartPlaylist, this only sets up the playlist and does not start it.
		if (musicController.playlist.playlist_name != name)
		{
			for (int i = 0; i < playlist.Length; i++)
			{
				if (playlist[i].playlist_name == name)
				{

					if (playlist[i].finished)
					{
						return;
					}
					musicController.Setup(playlist[i]);
					actualPlaylist = name;
				}
			}
		}
	}

		public void ForceSetup(string name)
	{ 
			for (int i = 0; i < playlist.Length; i++)
			{
				if (playlist [i].playlist_name == name)
				{
				musicController.Setup(playlist[i]);
					actualPlaylist = name;
				}
			} 
	}

	public void Stop()
	{
		if (!musicController.audio_source.isPlaying)
		{
			return;
		}
		musicController.StopMusic ();
	}
 	public void Play()
	{
		if (actualPlaylist != null && actualPlaylist.Length >0)
		{
			Play(actualPlaylist);
		}
	}


	public void Play(string name)
	{
		StartCoroutine(StartPlaylist(name));
	}
	/// <summary>
	/// Starts the playlist.
	/// </summary>
	/// <returns>The co.</returns>
	/// <param name="name">Name.</param>
	public IEnumerator StartPlaylist(string name)
	{
		
		if (! musicController)
		{
		Debug.LogError ("MusicController is not here!!!");
				yield break;
		}
		// Requesting the playlist that is already set does nothing, even if it is stopped.
		// Finished playlists are never set up again.
		if (musicController.playlist.playlist_name !=name )
		{
			//If new playlist is different we need to stop the actual.
		if (musicController.audio.isPlaying)
			{
				Stop ();
			}
			for (int i = 0; i < playlist.Length; i++)
			{
				if (playlist[i].playlist_name == name)
				{
					if (playlist[i].finished)
					{
						yield break;
					}
					musicController.Setup(playlist[i]);
				
					actualPlaylist = name;
				}
			}
		}
			else
			{
				
				yield break;
			}
			musicController.PlayMusic();
		was_playing = true;
			yield break;
 
	}

		/// <summary>
		/// for some events, the playlist needs to be played just once. 
		/// This method stops the played track, and plays just once 
		/// the track selected. It starts in 0 if the playlist is in
		/// another name.
		/// </summary>
		/// <param name="track">Track.</param>
		/// <param name="number">Number.</param>
		public void PlaySingleTrack(string name, int number)
		{
			// Stopping first saves the current track position before the playlist switches.
			musicController.StopMusic ();
			if (musicController.playlist.playlist_name !=name )
				{
				for (int i = 0; i < playlist.Length; i++)
				{
					if (playlist[i].playlist_name == name)
					{
					if (playlist[i].finished)
						{
							return;
						}
						musicController.Setup(playlist[i]);
						actualPlaylist = name;
					}
				}
				}
		
		// number indexes the selected playlist's songs; an out-of-range value is logged and
		// nothing plays.
		musicController.PlayTrack (number);
		}

	void Update()
	{
		if (DebugChangeTrack)
		{
			debugChangeTrack();
			DebugChangeTrack =false;
		}
		
		// Clears every PlayerPrefs key, including saved volumes. The flag resets after one use.
		if(deletePrefs)
		{
			PlayerPrefs.DeleteAll();
			deletePrefs = false;
		}
	}
	public void debugChangeTrack()
	{
			musicController.StopMusic ();
			musicController.ChangeTrack (); 
	}
	public virtual  void Awake()
	{
	}
}
