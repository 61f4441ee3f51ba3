// Stand-in for the Buoyancy component: keeps the water level it is given and the Rigidbody found at Setup; it applies
// no forces.
using UnityEngine;

public class Buoyancy : MonoBehaviour
{
	public float currentWaterLevel;
	Rigidbody body;

	public void Setup() { body = GetComponent<Rigidbody>(); }
}
