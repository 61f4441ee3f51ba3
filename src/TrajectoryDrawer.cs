/*
 * Predicts a launched body's path by stepping gravity and damping from an initial impulse, then
 * draws it with a LineRenderer. A projector is placed where the path first hits the chosen layers.
 * Awake sizes the vertex buffer that DrawTrajectory refills on each call. Toggle and Reset switch
 * the line and projector off. Update shows the arrow graphic while the launch controller's
 * drawLine flag is set.
 */
using UnityEngine;



public class TrajectoryDrawer : MonoBehaviour {


	public LineRenderer lineRenderer;
	public GameObject arrowGraphics;
	public Material lineMaterial;
	public int nVertex = 120;
	public int timeStepCalc;
	public float velocityMultiplier = 0.99f;
	public float uvLengthPerUnit = 1;
	public float initialForceMultiplier = 0.02f;
	public Projector hitAreaProjector;
	public bool drawHitArea;
	public LayerMask hitAreaLMask;
	public Vector2 projectorSizeRange;
	public Vector3 projectorOffset = new Vector3(0, 0.1f, 0);
	public float project_maxDist;
	/// <summary>
	/// Number of trailing simulated points left off the drawn line; paths with this many points or
	/// fewer draw nothing.
	/// </summary>
	public int drawedLineVerticesToRemoveAtEnd = 30;

	private Vector3[] vVertices;
	public bool disableDrawTrajectory;

	private int vertexCount;

	void Awake () {
		if (!lineRenderer) {
			lineRenderer = GetComponent<LineRenderer>();
		}
		UpdateVertices();
	}

	
	/// <summary>
	/// Must be rerun whenever nVertex changes, since DrawTrajectory writes up to nVertex entries
	/// into this buffer.
	/// </summary>
	[ContextMenu("UpdateVertices")]
	public void UpdateVertices () {
		vVertices = new Vector3[nVertex];
	}

	public void DrawTrajectory (Transform origin, float mass, float actualForce) {

		if (disableDrawTrajectory) {
			if (hitAreaProjector != null && hitAreaProjector.gameObject.activeSelf) {
				hitAreaProjector.gameObject.SetActive(false);
			}
			if (lineRenderer.gameObject.activeSelf) {
				lineRenderer.gameObject.SetActive(false);
			}
			return;
		} else {
			if (!lineRenderer.gameObject.activeSelf) {
				lineRenderer.gameObject.SetActive(true);
			}
		}
		lineRenderer.SetVertexCount(nVertex);

		float deltaTime = 0;

		// 0 steps at the physics rate and 1 at that rate divided by the solver iteration count;
		// any other value leaves the step at zero, so every point stays on the origin.
		switch (timeStepCalc) {
			case 0:
			deltaTime = Time.fixedDeltaTime;
				break;
			case 1:
			deltaTime = (Time.fixedDeltaTime/Physics.solverIterationCount); 
				break;
		}

		// The force is treated as acting for one fixed step: with force 500, mass 1 and a 0.02 s
		// fixed step, the start speed is 10 along origin.up.
		Vector3d force = origin.up.normalized*actualForce;
		Vector3d deltaVelocity = (force * Time.fixedDeltaTime) / mass;
		
		Vector3d position = origin.position;
		Vector3d velocity = deltaVelocity;

		float distance = 0;
		Vector3d lastPosition;
		Ray drawedTrajectoryRay = new Ray();
		RaycastHit drawedTrajectoryHit = new RaycastHit();
		vertexCount = 0;
		float stepDistance;
		bool hitFound = false;
		// Each step records the current point, applies gravity, moves, adds the step length to
		// distance, then damps velocity, so at 0.99 the speed drops about 1% per step.
		for (int i = 0; i < nVertex; i++) {
			vVertices[i] = position.ToVector3();
			vertexCount++;
			velocity+=(Vector3d)Physics.gravity*deltaTime;
			lastPosition = position;
			position+= velocity*deltaTime;
			stepDistance = (float)(position-lastPosition).magnitude;
			distance+= stepDistance;
			velocity*=velocityMultiplier;

			if (drawHitArea) {
				if (hitAreaProjector != null) {
					drawedTrajectoryRay.direction = (position-lastPosition).normalized.ToVector3();
					drawedTrajectoryRay.origin = lastPosition.ToVector3();
					// The ray covers only the segment just walked, so the first hit ends the loop
					// and no later points are simulated or drawn.
					if (Physics.Raycast(drawedTrajectoryRay, out drawedTrajectoryHit, stepDistance, hitAreaLMask)) {
						if (!hitAreaProjector.gameObject.activeSelf) {
							hitAreaProjector.gameObject.SetActive(true);
						}
						Vector3 projectorPosition = drawedTrajectoryHit.point+projectorOffset;
						hitAreaProjector.transform.position = projectorPosition;
						hitAreaProjector.transform.rotation = Quaternion.LookRotation(drawedTrajectoryRay.direction);

						// Projector size grows with path length: range (1,3), project_maxDist 20
						// and distance 10 give 2, and beyond 20 it stays at 3.
						hitAreaProjector.orthographicSize = projectorSizeRange.x+(projectorSizeRange.y-projectorSizeRange.x)*Mathf.Clamp01(distance/project_maxDist);
						hitFound = true;
						break;
					}
				}
			}
		}

		if (!hitFound) {
			if (hitAreaProjector != null) {
				hitAreaProjector.gameObject.SetActive(false);
			}
		}
		// With 120 points and 30 removed, the first 90 are drawn.
		if (vertexCount>drawedLineVerticesToRemoveAtEnd) {
			lineRenderer.SetVertexCount(vertexCount-drawedLineVerticesToRemoveAtEnd);
			for (int i = 0; i < vertexCount-drawedLineVerticesToRemoveAtEnd; i++) {
				lineRenderer.SetPosition(i, vVertices[i]);
			}
		} else {
			lineRenderer.SetVertexCount(0);
		}

		if (lineMaterial != null) {
			Vector2 textureScale = lineMaterial.mainTextureScale;
			// The texture repeats once per uvLengthPerUnit of the whole walked distance, trimmed
			// points included.
			textureScale.x = distance/uvLengthPerUnit;
			lineMaterial.mainTextureScale = textureScale;
		}
	}

	/// <summary>
	/// The line is only switched off here; turning drawing back on relies on the next
	/// DrawTrajectory call to reactivate it.
	/// </summary>
	public void ToggleTrajectoryDrawing (bool show) {
		disableDrawTrajectory = !show;
		if (hitAreaProjector != null) {
			hitAreaProjector.gameObject.SetActive(show);
		}
		if (lineRenderer.gameObject.activeSelf) {
			lineRenderer.gameObject.SetActive(show);
		}
	}

	public void ResetTrajectory () {
		lineRenderer.SetVertexCount(0);
		if (hitAreaProjector != null) {
			hitAreaProjector.gameObject.SetActive(false);
		}
	}
	
	void Update () {
		if (arrowGraphics == null) return;
		
		if( MainController.launchController.drawLine )
		{
			arrowGraphics.gameObject.SetActive(true);
		}
		else
		{
			arrowGraphics.gameObject.SetActive(false);
		}
	}
}
