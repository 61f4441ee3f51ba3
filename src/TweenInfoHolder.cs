/*
 * Holds an alpha, position, scale and rotation, which default to 0, origin, unit scale and
 * identity.
 */
using UnityEngine;



[System.Serializable]
public class TweenInfoHolder{
	
	
	public float alpha{get; set;}
	public Vector3 position{get; set;}
	public Vector3 scale{get; set;}
	public Quaternion rotation{get; set;}
	
	
	public TweenInfoHolder(){
		alpha = 0;
		position = Vector3.zero;
		scale = Vector3.one;
		rotation = Quaternion.identity;
	}
}
