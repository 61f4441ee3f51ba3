/*
 * Marks a pooled object as in use or free and places it when taken. PoolEnable sets its position,
 * rotation and scale and can turn the GameObject on; PoolDisable clears the flag and can turn it
 * off. The scale is taken from the object's starting scale, which is stored on the first enable.
 */
using UnityEngine;

public class SimplePoolObject : MonoBehaviour
{
	private Transform thisTransform;
	
	private bool settedUp;
	
	public bool poolEnabled;

	public bool ignorePoolRot=false;
		
	public bool activateGameObject=true;
	
	Vector3 originalScale;
	
	protected virtual void Setup()
	{
		if (this.settedUp)
		{
			return;
		}
		if (this.thisTransform == null)
		{
			this.thisTransform = base.transform;
		}
		// Records the scale only once, so later sizes always scale the starting size: an original
		// of (2,2,2) with a scale of (1,0.5,1) gives (2,1,2).
		originalScale=thisTransform.localScale;
		this.settedUp = true;
	}
	
	public virtual void PoolEnable(Vector3 pos, Quaternion rot, Vector3 scale)
	{
		if (!this.settedUp)
		{
			this.Setup();
		}
		this.poolEnabled = true;
		transform.position=pos;
		transform.localScale=Vector3.Scale(originalScale, scale);
		if(!ignorePoolRot)transform.rotation=rot;

		if(activateGameObject)gameObject.SetActive(true);
	}
	
	public virtual void PoolDisable()
	{
		this.poolEnabled = false;
		if(activateGameObject)gameObject.SetActive(false);
	}
	
	/// <summary>
	/// If the object is turned off by other code while in use, it is marked free so the pool can
	/// hand it out again.
	/// </summary>
	void OnDisable(){
		if(poolEnabled)PoolDisable();
	}
}
