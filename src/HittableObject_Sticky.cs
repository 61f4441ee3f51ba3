/*
 * Gives a skinned object a mesh collider shaped like its current pose, when handleMeshCollider is
 * set and both the renderer and a MeshCollider exist.
 */
using UnityEngine;

public class HittableObject_Sticky : HittableObject {
	
    public SkinnedMeshRenderer skMeshRenderer;
    private MeshCollider meshCollider;
    public bool handleMeshCollider;
    private Mesh bakedMesh;

	void Start () {
        if (handleMeshCollider) {
            if (skMeshRenderer != null) {
                meshCollider = gameObject.GetComponent<MeshCollider>();
                if (meshCollider != null) {
                    bakedMesh = new Mesh();
                    // Baked once at Start, so later animation does not change the collider's
                    // shape.
                    skMeshRenderer.BakeMesh(bakedMesh);
                    meshCollider.sharedMesh = bakedMesh;
                }
            }
        }
	}
	
} 
