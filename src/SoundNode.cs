/*
 * Pairs a scene point with the sound to play there and caches its transform.
 */
using UnityEngine;

public class SoundNode : MonoBehaviour 
{
	public FSound soundToPlay;
	public Transform thisTransform;
	
	void Awake()
	{
		thisTransform = gameObject.transform;
	}
}
