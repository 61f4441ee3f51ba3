/*
 * Keeps a fixed set of copies of a prototype object, made inactive under root, and hands them out
 * by turning them on again. CreatePool builds the copies, adding SimplePoolObject to the prototype
 * when it has none. GetInstance turns on the first free copy it finds, and DisableAllInstances
 * returns all copies to the pool. A copy counts as in use by its poolEnabled flag.
 */
using System;

using UnityEngine;

[Serializable]
public class SimplePool
{
	public SimplePoolObject[] instances;
	
	public SimplePoolObject prototype;
	
	public Transform root;
	
	/// <summary>
	/// Index where GetInstance starts its search for a free copy.
	/// </summary>
	int lastInstance=0;
	
	public virtual void CreatePool(GameObject proto, int nInstances)
	{
		SimplePoolObject poolObject = proto.GetComponent<SimplePoolObject>();
		if (poolObject == null)
		{
			poolObject = proto.AddComponent<SimplePoolObject>();
		}
		this.prototype = poolObject;
		this.CreatePool(nInstances);
	}
	
	public virtual void CreatePool(int nInstances)
	{
		// Rebuilding destroys any copies already made, so earlier instances are not left behind.
		if (this.instances != null)
		{
			this.ClearInstances();
		}
		this.instances = new SimplePoolObject[nInstances];
		for (int i = 0; i < nInstances; i++)
		{
			this.instances[i] = ((GameObject)UnityEngine.Object.Instantiate(prototype.gameObject)).GetComponent<SimplePoolObject>();
			this.instances[i].transform.parent = this.root;
			this.instances[i].PoolDisable();
		}
		// Hides the prototype after cloning, so only the copies appear in the scene.
		prototype.gameObject.SetActive(false);
	}
	
	
	public virtual void ClearInstances()
	{
		if (this.instances != null)
		{
			for (int i = 0; i < this.instances.Length; i++)
			{
				UnityEngine.Object.Destroy(this.instances[i].gameObject);
			}
		}
		this.instances = null;
	}
	
	public virtual GameObject GetInstance()
	{
		return this.GetInstance(Vector3.zero, Quaternion.identity);
	}
	public virtual GameObject GetInstance(Vector3 iPos, Quaternion iRot)
	{
		return this.GetInstance(iPos, iRot, Vector3.one);
	}
	
	public virtual GameObject GetInstance(Vector3 iPos, Quaternion iRot, Vector3 iScale)
	{
		
		// Searches from lastInstance to the end and then from 0 up to lastInstance, so each copy
		// is checked once; it returns null when every copy is in use.
		if(lastInstance>=instances.Length)lastInstance=0;
		for(int i=lastInstance;i<instances.Length;i++){
			if(!instances[i].poolEnabled)
			{
				instances[i].PoolEnable(iPos, iRot, iScale);
				return instances[i].gameObject;
			}
		}
		for(int i=0; i<lastInstance;i++){
			if(!instances[i].poolEnabled)
			{
				instances[i].PoolEnable(iPos, iRot, iScale);
				return instances[i].gameObject;
			}
		}			

		return null;
	}	
	
	/// <summary>
	/// Turns off every copy and moves it back under root, so copies that were moved elsewhere in
	/// the hierarchy while in use return to the pool's root.
	/// </summary>
	public void DisableAllInstances(){
		if (this.instances != null)
		{
			for (int i = 0; i < this.instances.Length; i++)
			{
				this.instances[i].PoolDisable();
				this.instances[i].transform.parent=this.root;
			}
		}
		
	}
	
}
