using UnityEngine;

/// <summary>
/// Makes a light flicker by bouncing a 0 to 1 value back and forth and mapping it to intensity and
/// colour, with the speed re-randomised at each reversal.
/// </summary>
public class TwinklingLight : MonoBehaviour {

	public Light tgtLight;
	public Color color1;
	public Color color2;
	public float twinkleSpeed;
	public Vector2 intensityRange;

	float cLightDelta;
	Color tgtColor;
	float lightDeltaDir = 1;
	float speedRandomComponent;

	void Awake () {
		if (tgtLight == null) {
			tgtLight = GetComponent<Light>();
		}

		// Without any Light the object is deactivated.
		if (tgtLight == null) {
			gameObject.SetActive(false);
		}
	}

	// Update is called once per frame
	void Update () {
		if (tgtLight == null) {
			return;
		}

		// At each end the value is pulled just inside 0 to 1 and the speed reset to twinkleSpeed
		// ±30%; with twinkleSpeed 2 that gives between 1.4 and 2.6 per second.
		cLightDelta += lightDeltaDir*(twinkleSpeed+speedRandomComponent)*Time.deltaTime;

		if (cLightDelta >= 1) {
			cLightDelta = 0.999f;
			lightDeltaDir*= -1;
			
			speedRandomComponent = twinkleSpeed * Random.Range(-0.3f, 0.3f);
		} else if (cLightDelta <= 0) {
			cLightDelta = 0.001f;
			lightDeltaDir*= -1;

			speedRandomComponent = twinkleSpeed * Random.Range(-0.3f, 0.3f);
		}
		tgtLight.intensity = intensityRange.x + (intensityRange.y-intensityRange.x)*cLightDelta;

		tgtColor = Color.Lerp(color1, color2, cLightDelta);
		// Equal colours leave the light's own colour untouched.
		if (color1 != color2) {
			tgtLight.color = tgtColor;
		}
	}

	public void Toggle (bool on) {
		tgtLight.gameObject.SetActive(on);
		gameObject.SetActive(on);
	}
}
