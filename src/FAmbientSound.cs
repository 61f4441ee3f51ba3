/*
 * Holds one ambient sound's clip and settings, and Check decides on each poll whether the sound
 * should start, fade or wait. Setup runs lazily to draw new delay, volume, pan, duration and pitch
 * values, and the clip is loaded by name from Resources/Sounds when it is missing. Returning Ready
 * clears setupped, so the next poll draws fresh values.
 */
using UnityEngine;

[System.Serializable]
public class FAmbientSound {
	
	public string name;
	
	public AudioClip clip;
	public int id;
	
	public float volume;
	public bool randomizeVolume;
	public float minVolume=0.1f;
	public float maxVolume;
	
	public bool loop;
	public bool fixed_duration;
	private float duration_time;
	public float min_duration;
	public float max_duration;
	
	public float minTime=0.1f;
	public float mytime;
	public bool randomizeTime;
	public float maxTime;
	
	public float pan;
	public bool randomizePan;
	
	public float pitch=1.0f;
	public bool randomizePitch;
	public float minPitch;
	public float maxPitch;
	public bool started;
	public bool played;
	public FAudioSource audio_source;
	public FGeneralObjMessageHandler message;
	public bool needs_send_message;
		
	private bool setupped;
	
	public bool loading;
	
	public state my_state;
	public bool needsPermanentLoad;
	
	public float actualTime;
	
	[HideInInspector]
	public enum state
	{
		Ready,
		NotReady,
		Fade
		
	}
	
	public void ClipReset()
	{
	
		setupped=false;
		started=false;
		
		actualTime=Time.time;
			
		
		if(audio_source.source!=null)
				{
					audio_source.source.Stop();
					audio_source.source.clip=null;
					
				}
			audio_source.source=null;	
	}
	
	public void MessageSetup()
	{
		if(message!=null)
			message.Setup();
	}
	
	public void Load()
	{
		// This returns only when there is neither a clip nor a name; if a clip is already
		// assigned, the load still runs, but ClipLoaded keeps the assigned clip.
		if(clip==null && string.IsNullOrEmpty(name))
			return;
		ClipLoaded(Resources.Load("Sounds/" + name));
	}
	public void LoadAsync()
	{
		if(loading==true)
			return;
		
		if(clip==null && string.IsNullOrEmpty(name))
			return;
		loading=true;
		ClipLoaded(Resources.LoadAsync("Sounds/" + name).asset);
	}
	public void ClipLoaded(UnityEngine.Object asset)
	{
		
		if(clip==null)
			clip=asset as AudioClip;
		
		loading=false;
			
	}
	public void UnloadClip()
	{
		if(clip!=null)
		{
		if(audio_source.source!=null)
			{
				audio_source.source.clip=null;
				
			}
		if(needsPermanentLoad)
			return;
		}
	}
	
	public void Setup()
	{
		
		if(randomizeTime)
		{
			RandomizeTime();
				
		}
		
		if(randomizeVolume)
		{
			RandomizeVolume();
				
		}
		
		if(randomizePan)
		{
			RandomizePan();
				
		}
		
		if(fixed_duration)
		{
			RandomizeDuration();
						
		}
		
		if(randomizePitch)
		{
			RandomizePitch();
						
		}
		
			setupped=true;
		
	}
	
	void RandomizeTime()
	{
		// Random.Range on floats includes both ends, so with minTime 0.1 and maxTime 5 the wait is
		// 0.1 to 5 seconds.
		mytime=UnityEngine.Random.Range(minTime,maxTime);
	}
	
	void RandomizeVolume()
	{
		volume=UnityEngine.Random.Range(minVolume,maxVolume);
	}
	
	void RandomizePan()
	{
		pan=UnityEngine.Random.Range(-1.0f,1.0f);
	}
	
	void RandomizeDuration()
	{
		duration_time=UnityEngine.Random.Range(min_duration,max_duration);
	}
	private void RandomizePitch()
	{
		pitch=UnityEngine.Random.Range(minPitch,maxPitch);
	}
	
	
	public state Check()
	{
		if(!setupped)
			Setup();
		
		
		
			if(needsPermanentLoad && clip==null)
			{	
					LoadAsync();
			}

		// A looping sound reports Ready once, as soon as its clip exists; after that, started
		// keeps it out of this branch until ClipReset.
		if(loop && !started)
		{
			if(clip==null)
			{
					LoadAsync();
			}
			
			if(clip!=null)
				{
					started=true;
			
					my_state=state.Ready;
					
						return my_state;
			
				}
		
		}
		// Once duration_time has passed and a source is still attached, a playing source is asked
		// to fade and a stopped one waits.
		if(fixed_duration && Time.time-actualTime > duration_time && audio_source.source!=null)
		{
			
			
			if(audio_source.source.isPlaying)
				{
				
					my_state=state.Fade;
				
					return my_state;
				}
			else
			{
			
					my_state=state.NotReady;
				
					return my_state;
			}		
		}
		
		// With no source attached, once duration_time plus mytime have passed (8 + 2 = 10 seconds
		// after actualTime), the cycle restarts from now.
		if(fixed_duration && Time.time-actualTime > duration_time+mytime)
		{
			
			
			if(clip==null)
			{
					LoadAsync();
			}
				
			if(clip!=null)
				{
					actualTime=Time.time;
			
					played=true;
					setupped=false;
					my_state=state.Ready;
				
					return my_state;
			
				}
			
			
		}
		
		
		
		// A one-shot sound is due mytime seconds after the last start; while its clip is still
		// null, this falls through to NotReady and is retried on the next poll.
		if(!loop && Time.time > mytime+actualTime)
		{
		
			if(clip==null)
			{
					LoadAsync();
			}
			if(clip!=null)
				{
			actualTime=Time.time;
			
				played=true;
				setupped=false;
			my_state=state.Ready;
				
			return my_state;
			
				}
		}
		
		my_state=state.NotReady;
				
		return my_state;
			
	}
}
