/*
 * Pins colliding rigidbodies in place by making them kinematic, and sends Impaled to entering
 * Player-tagged colliders.
 */
using UnityEngine;

public class PointyTrap : MonoBehaviour 
{
	void OnCollisionEnter(Collision other)
	{
		Rigidbody otherBody = other.rigidbody;
		if(otherBody != null)
			otherBody.isKinematic = true;
	}
    
	void OnTriggerEnter(Collider other) 
	{
		if(other.CompareTag("Player"))
		{
			// DontRequireReceiver means a Player collider without an Impaled method raises no
			// error.
			other.SendMessage("Impaled", SendMessageOptions.DontRequireReceiver);
		}
	}
}
