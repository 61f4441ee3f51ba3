/*
 * Plays named GUI sounds on a fixed pool of AudioSources, loading clips from Resources on demand
 * and counting how many sources hold each clip, so a clip is unloaded when its last holder stops.
 * The static PlayClip and StopClip forward to the instance set in Awake. PlayClip returns the pool
 * index it used, which StopClip can take as id. Update reclaims sources that finished on their own
 * and releases their clips the same way.
 */
using UnityEngine;

public class GuiSoundController : MonoBehaviour 
{
	public AudioSource[] audio_sources;
	public FSound[] cliplist;
	public static GuiSoundController _instance;
	
	string resources_root_folder = "Sounds";


	
	/// <summary>
	/// Returns the pool index, or -1 when there is no instance, no matching entry or no free
	/// source, or when a single-play sound is already held.
	/// </summary>
	public static int PlayClip(string name)
	{
		if(_instance!=null)
		{
			return _instance.PlayClipRuntime(name);
		}
		return -1;
	}
	
	public static void StopClip(string name, int id = -1)
	{
		if(_instance!=null)
		{
			_instance.StopClipRuntime(name, id);
		}
	}
	
	
	
	public int PlayClipRuntime(string name)
	{
		FSound sound = null;
		AudioSource src = null;
			
		for(int i=0; i<cliplist.Length; i++)
		{
			sound = cliplist[i];
			if(sound!=null && name == sound.name)
			{
				// refCount counts the sources holding this clip, so a single_play_at_once sound
				// refuses a second start.
				if(sound.single_play_at_once)
				{
					if(sound.refCount>0)
					{
						return -1;
					}
				}
				for (int j=0; j < audio_sources.Length; j++)
				{
					src = audio_sources[j];
				
					// A source counts as free only when it is stopped and its clip has been
					// cleared by a stop or by Update.
					if (src != null && !src.isPlaying  && src.clip==null)
					{
						LoadClip(sound);
						src.clip = sound.clip;
						src.loop = sound.loop;
						src.volume = FMainAudioController.GetLayerPrototype(FAudioLayer.GUI).GetVolume();
						src.Play();
						return j;
					}
				}
				// Only the first cliplist entry with this name is tried, and if every source is
				// busy the result is -1.
				break;
			}
		}
		return -1;
	}
	public void StopClipRuntime(string name, int id = -1)
	{
		AudioSource src = null;
		FSound sound = null;
		
		if(id!=-1)
		{
			if(id<audio_sources.Length)
			{
				src = audio_sources[id];
				// Matching on the clip name works because LoadClip copied the loaded clip's name
				// into the entry.
				if (src.isPlaying  && src.clip!=null && src.clip.name==name)
				{
					src.Stop();
					for(int i=0; i<cliplist.Length; i++)
					{
						sound = cliplist[i];
						if(sound!=null && src.clip == sound.clip)
						{
							UnLoadClip(sound);
							break;
						}
					}
					src.clip = null;
				}
				else
				{
					Debug.LogError("StopClipRuntime id and name not corresponding... name "+ name + " id "+id);
				}
				return;
			}
		}
		
		// Without a usable id, every playing source with that clip name is stopped, so two looping
		// copies are both released.
		for (int j=0; j < audio_sources.Length; j++)
		{
			src = audio_sources[j];
			if (src.isPlaying  && src.clip!=null && src.clip.name==name)
			{
				src.Stop();
				for(int i=0; i<cliplist.Length; i++)
				{
					sound = cliplist[i];
					if(sound!=null && src.clip == sound.clip)
					{
						UnLoadClip(sound);
						break;
					}
				}
				src.clip = null;
			}
		}
	}
	void Awake()
	{
		_instance = this;
	}
	
	// Use this for initialization
	public void Start () 
	{
		for(int i=0; i<audio_sources.Length; i++)
			FMainAudioController.RegisterAudioSource(FAudioLayer.GUI, audio_sources[i]);
	}
	void LoadClip(FSound snd)
	{
		if(snd.clip == null)
		{
			// Loads "Sounds/<name>", and the count restarts at zero because a freshly loaded clip
			// has no holders yet.
			snd.clip = Resources.Load(string.Format("{0}/{1}",resources_root_folder,snd.name)) as AudioClip;
			if (snd.clip != null) 
			{
				snd.name = snd.clip.name;
			}
			snd.refCount = 0;
		}
		snd.refCount ++;
	}
	void UnLoadClip(FSound snd)
	{
		// The last release drops the clip; LoadClip loads it again and restarts the count.
		if (--snd.refCount > 0) return;
		Resources.UnloadAsset(snd.clip);
		snd.clip = null;
	}
	
	public void OnDestroy() 
	{
		for(int i=0; i<audio_sources.Length; i++)
			FMainAudioController.DeRegisterAudioSource(FAudioLayer.GUI, audio_sources[i]);
	}
	
	// Update is called once per frame
	void Update () 
	{
		AudioSource src;
		FSound sound;
		for (int i=0; i < audio_sources.Length; i++)
		{
			src = audio_sources[i];
			// A source that stopped by itself still holds its clip, and releasing it here frees
			// the pool slot for PlayClipRuntime.
			if (src!= null && !src.isPlaying && src.clip!=null)
			{
				
				for(int j=0; j<cliplist.Length; j++)
				{
					sound = cliplist[j];
					if(sound!=null && src.clip == sound.clip)
					{
						src.Stop();
						src.clip = null;
						UnLoadClip(sound);
						break;
					}
				}
				
				src.clip = null;
			}
		}
	}
}
