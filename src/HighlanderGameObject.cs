/*
 * Keeps its GameObject alive across scene loads when dontDestroyOnLoad is set at Start.
 */
using UnityEngine;

public class HighlanderGameObject : MonoBehaviour {

	public bool dontDestroyOnLoad=true;

	void Start () {
		if (dontDestroyOnLoad)
			DontDestroyOnLoad(this.gameObject);
	}
	

}
