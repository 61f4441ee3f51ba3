using UnityEngine;

public class HittableObject_Sticky : HittableObject {
	
    public SkinnedMeshRenderer skMeshRenderer;
    private MeshCollider mColl;
    public bool handleMeshCollider;
    private Mesh tmpMesh;

	void Start () {
        if (handleMeshCollider) {
            if (skMeshRenderer != null) {
                // Only runs when both the flag is set and a MeshCollider sits on this same
                // GameObject.
                mColl = gameObject.GetComponent<MeshCollider>();
                if (mColl != null) {
                    tmpMesh = new Mesh();
                    // Bakes the skinned mesh once at Start, so the collider keeps that pose and
                    // does not follow later animation.
                    skMeshRenderer.BakeMesh(tmpMesh);
                    mColl.sharedMesh = tmpMesh;
                }
            }
        }
	}
	
} 
