// Stand-in for the Buoyancy component: keeps the water level it is given; Setup does nothing and it applies no forces.
using UnityEngine;

public class Buoyancy : MonoBehaviour
{
	public float currentWaterLevel;

	public void Setup() { }
}
