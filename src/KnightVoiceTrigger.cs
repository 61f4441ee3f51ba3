using UnityEngine;


/// <summary>
/// Knight voice trigger: is the behaviour used to trigger the voice of the Knight when falling in another world.
/// </summary>
public class KnightVoiceTrigger : MonoBehaviour {
	
	// private vars
	private KnightSoundController soundController;
	public void OnTriggerEnter(Collider other)
	{
		UnityEngine.Debug.Log("OnTriggerEnter Object: "+ other.name);
		// Searches the entering collider's object and its children. Colliders without the
		// controller are ignored.
		soundController = other.GetComponentInChildren<KnightSoundController>();
		if (soundController != null)
		{
			soundController.Fall();
		}
	}
}
