/*
 * Holds scene transforms and a minimum centre distance for a water area, with no behaviour of its
 * own.
 */
using UnityEngine;

public class WaterInfo : MonoBehaviour {
	public Transform centerTransform;
	public Transform swimHeightTransform;
	public Transform cameraPosition;
	public float minDistFromCenter = 3;
}
