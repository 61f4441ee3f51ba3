using UnityEngine;

public class HighlanderGameObject : MonoBehaviour {

	public bool dontDestroyOnLoad=true;

	void Start () {
		// Runs regardless of the dontDestroyOnLoad field.
		DontDestroyOnLoad(this.gameObject);
	}
	

}
