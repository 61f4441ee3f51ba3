using UnityEngine;


/// <summary>
/// Knight voice trigger: is the behaviour used to trigger the voice of the Knight when falling in another world.
/// </summary>
public class KnightVoiceTrigger : MonoBehaviour {
	
	// private vars
	private KnightSoundController ksc;
	public void OnTriggerEnter(Collider go)
	{
		UnityEngine.Debug.Log("OnTriggerEnter Object: "+ go.name);
		// Searches the entering collider's object and its children. Colliders without the
		// controller are ignored.
		ksc = go.GetComponentInChildren<KnightSoundController>();
		if (ksc != null)
		{
			ksc.Fall();
		}
	}
}
