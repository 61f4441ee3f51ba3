/*
 * On each left click, a projectile is spawned at the near clip plane under the cursor and pushed
 * with throwForce along the camera ray through the cursor.
 */
using UnityEngine;

public class ProjectileLauncher : MonoBehaviour {

	public Projectile projectilePrefab;
	public float throwForce = 750.0f;
	
	void Update () {
		if (Input.GetMouseButtonDown(0)) {
			Projectile projectile = Instantiate(projectilePrefab) as Projectile;
			Vector3 position = Input.mousePosition;
			position.z = Camera.main.nearClipPlane;
			projectile.transform.localPosition = Camera.main.ScreenToWorldPoint(position);
			projectile.rigidbody.AddForce(Camera.main.ScreenPointToRay(Input.mousePosition).direction * throwForce);
		}
	}
}
