/*
 * Plays one randomly chosen FSound from soundArray at this object's position on the effects layer,
 * through Play (which ignores trigger colliders) or RemotePlay, then schedules Unload for when the
 * clip ends. isPlaying and tmpSound are shared by all three, and with one_sound_at_once set, new
 * calls are dropped until Unload clears the flag.
 */
using UnityEngine;

public class FRandomSound : MonoBehaviour
{
	public FSound[] soundArray;
	public string wantedLibraryName;
	public bool one_sound_at_once;
	
	
	private bool isPlaying;
	private FSound tmpSound;

	private void Awake()
	{
		if (string.IsNullOrEmpty(wantedLibraryName))
		{
			wantedLibraryName = "General Sound Library";
		}
		Setup();
	}
	private void Setup()
	{
	}

	public virtual void Play(GameObject other)
	{
		Collider collider = other.GetComponent<Collider> ();
		if(collider.isTrigger) return;
		
		if(one_sound_at_once && isPlaying)
		{
			return;
		}
		isPlaying = true;
		// The int overload of Random.Range excludes the upper bound, so index runs from 0 to
		// Length-1.
		int index = Random.Range(0, soundArray.Length);
		tmpSound = soundArray[index];

		FMainAudioController.PlayClipAtPositionWithCustomProperties(new AudioSourceProps(tmpSound, gameObject.transform.position, FAudioLayer.Effects, 0, 1));
		
		// Unload is invoked by name after the clip's length, which reopens playing when
		// one_sound_at_once is set.
		Invoke("Unload", tmpSound.clip.length);
	}
	public void RemotePlay()
	{
		if(one_sound_at_once && isPlaying)
		{
			return;
		}
		isPlaying = true;
		int index = Random.Range(0, soundArray.Length);
		tmpSound = soundArray[index];
		tmpSound.clip = soundArray[index].clip;
		
		FMainAudioController.PlayClipAtPositionWithCustomProperties(new AudioSourceProps(tmpSound, gameObject.transform.position, FAudioLayer.Effects, 0, tmpSound.volume));
		
		Invoke("Unload", tmpSound.clip.length);
	}
	public virtual void OnDisable()
	{
		Unload();
	}
	public virtual void Unload()
	{
		if (isPlaying)
		{
			isPlaying = false;
			// Only sounds flagged needs_FResLoad lose their clip here; others keep it for the next
			// play.
			if (tmpSound.needs_FResLoad)
			{

				tmpSound.clip = null;
				tmpSound=null;
			}
		}
	}
}
