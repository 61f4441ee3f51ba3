using UnityEngine;

/// <summary>
/// A track played on its own AudioSource over the music, kept at its layer's volume.
/// </summary>
public class FSuperImposeTrack : MonoBehaviour {

	public AudioSource source;
	public FAudioLayer layer;

	public void UpdateVolumes()
	{
		if (source != null)
			source.volume = FMainAudioController.GetLayerPrototype(layer).GetVolume();
	}
}
