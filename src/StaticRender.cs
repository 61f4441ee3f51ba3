/*
 * Renders its camera a single time at start, then turns off the camera's GameObject so it does not
 * draw again.
 */
using UnityEngine;

public class StaticRender : MonoBehaviour {
	Camera thisCam;
	void Start () {
		thisCam=GetComponent<Camera>();

		thisCam.Render();
		
		thisCam.gameObject.SetActive(false);
	}
}
