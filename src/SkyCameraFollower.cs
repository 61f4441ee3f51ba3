/*
 * Keeps this object above or below target by copying the target's x and z each frame while keeping
 * its own height.
 */
using UnityEngine;

public class SkyCameraFollower : MonoBehaviour {

    public Transform target;

    public Transform thisTransform;

    void Awake() {
        // An assigned thisTransform is moved instead of this object's own transform.
        if (thisTransform == null)
            thisTransform = transform;
    }



	// Update is called once per frame
	public void Update () {
        if (target != null)
        {
            Vector3 targetPosition = target.position;
            targetPosition.y = thisTransform.position.y;

            thisTransform.position = targetPosition;
        }
        
    
    
	}
}
