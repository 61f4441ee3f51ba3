/*
 * When the summed impact force exceeds destructionMagnitude, this object is replaced by a copy of
 * DestroyedObject at the same pose.
 */
using UnityEngine;

public class Hit : MonoBehaviour {
	public GameObject DestroyedObject;
	public float destructionMagnitude=4.0f;

	void OnCollisionEnter(Collision collision) {
		if(collision.impactForceSum.magnitude>destructionMagnitude)
			DestroyIt();
	}

	void DestroyIt() {
		// With no replacement set, the object is only destroyed.
		if (DestroyedObject)
			Instantiate(DestroyedObject, transform.position, transform.rotation);
		Destroy (gameObject);
	}
}
