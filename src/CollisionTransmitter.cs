/*
 * Forwards every collision on this object to tgtObj's OnCollisionEnter handlers, and does nothing
 * while tgtObj is unset.
 */
using UnityEngine;

public class CollisionTransmitter : MonoBehaviour {
    public GameObject tgtObj;
	
	void OnCollisionEnter(Collision other)
    {
		
		if(tgtObj != null)
        	tgtObj.SendMessage("OnCollisionEnter",other,SendMessageOptions.DontRequireReceiver);
		
    }
}
