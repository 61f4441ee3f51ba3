/*
 * Destroys its own GameObject lifeTime seconds after Start runs.
 */
using UnityEngine;

public class SelfDestructor : MonoBehaviour {

    public float lifeTime = 2;

    // Use this for initialization
    private void Start () {
        Invoke("CDestroy", lifeTime);
    }

    private void CDestroy() {
        Destroy(gameObject);
    }
}
