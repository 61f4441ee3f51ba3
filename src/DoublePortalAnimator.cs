/*
 * Moves two portals around a closed loop of animationPoints. Each portal has a loop position from
 * 0 to 1 that advances by portalsMoveSpeed per second, a fraction of the whole loop, and goes back
 * to 0 past 1. GetPortalPos turns that position into a segment and a fraction along it, then
 * interpolates linearly between the two points. MainReset restores the recorded local pose and
 * restarts each portal from its PosId divided by the point count. It runs on Start, on level
 * reset, and on player death when needsResetOnPlayerDeath is set.
 */
using UnityEngine;

public class DoublePortalAnimator : MonoBehaviour 
{
	public Transform[] animationPoints;
	public Transform portal1;
	public Transform portal2;

	private float portal1DPosition;
	private float portal2DPosition;

	public int portal1PosId;
	public int portal2PosId=2;

	private bool started;

	private Vector3 localPosP1;
	private Vector3 localPosP2;
	
	private Quaternion localRotP1;
	private Quaternion localRotP2;

	private Vector3 localScaleP1;
	private Vector3 localScaleP2;

	public float portalsMoveSpeed=1;

	public bool needsResetOnPlayerDeath;

	void Awake()
	{
		// Recorded in Awake, before Start's MainReset moves the portals, so the saved pose is the
		// scene's own.
		RecordPositions();
		RegisterEvents();
	}

	void OnDestroy()
	{
		DeRegisterEvents();		
	}

	public void Start ()
	{
		Debug.Log("DoublePORTAL START!!!!");
		MainReset();
	}

	void RecordPositions()
	{
		localPosP1 =portal1.localPosition;
		localPosP2 =portal2.localPosition;
		
		localRotP1 =portal1.localRotation;
		localRotP2 =portal2.localRotation;

		localScaleP1 = portal1.localScale;
		localScaleP2 = portal2.localScale;
	}

	void ResetPositions()
	{
		portal1.localPosition = localPosP1;
		portal2.localPosition = localPosP2;
		
		portal1.localRotation = localRotP1;
		portal2.localRotation = localRotP2;

		portal1.localScale = localScaleP1;
		portal2.localScale = localScaleP2;
	}

	public void MainReset()
	{
		
		ResetPositions();
		
		// With 4 points, PosId 2 gives 0.5, which GetPortalPos maps to point 1 with fraction 0;
		// PosId 0 maps to the last point, point 3.
		portal1DPosition = (float)portal1PosId/animationPoints.Length;
		portal2DPosition = (float)portal2PosId/animationPoints.Length;
		
		portal1.position = GetPortalPos(portal1DPosition);
		portal2.position = GetPortalPos(portal2DPosition);
		
		started = true;
	}

	public void MainResetK(KnightController knight)
	{
		if(needsResetOnPlayerDeath)
		MainReset();
	}
	
	public void RegisterEvents()
	{
		MainController.onGameLevelReset+=MainReset;
		MainController.onPlayerKilled+=MainResetK;
	}
	
	public void DeRegisterEvents()
	{
		MainController.onGameLevelReset-=MainReset;
		MainController.onPlayerKilled-=MainResetK;
	}


	public void Update()
	{
		if(!started)
			return;
		
		portal1DPosition += portalsMoveSpeed*Time.deltaTime;
		portal2DPosition += portalsMoveSpeed*Time.deltaTime;
		
		if(portal1DPosition>1)
			portal1DPosition = 0;
		if(portal2DPosition>1)
			portal2DPosition = 0;
		
		portal1DPosition = Mathf.Clamp01(portal1DPosition);
		portal2DPosition = Mathf.Clamp01(portal2DPosition);
		
		portal1.position = GetPortalPos(portal1DPosition);
		portal2.position = GetPortalPos(portal2DPosition);
	}

	/// <summary>
	/// Gets the portal position.
	/// </summary>
	/// <returns>The portal position.</returns>
	/// <param name="dPos">D position.</param>
	public Vector3 GetPortalPos(float dPos)
	{
		Transform prevPos = animationPoints[GetPrevPosId(dPos)];
		Transform nextPos = animationPoints[GetTgtPosId(dPos)];
		
		// Runs straight from one point to the next.
		Vector3 portalPos = Vector3.Lerp(prevPos.position,nextPos.position,GetLocalDeltaPosition(dPos));
		
		return portalPos;
	}
	
	/// <summary>
	/// Gets the local delta position.
	/// </summary>
	/// <returns>The local delta position.</returns>
	/// <param name="dPos">D position.</param>
	public float GetLocalDeltaPosition (float dPos)
	{
		
		// With 4 points and dPos 0.6, 0.6 / 0.25 = 2.4, and removing the whole part leaves 0.4,
		// the share covered between points 1 and 2.
		float totalPortion = 1.0f/animationPoints.Length;
		
		float localDPos = dPos/totalPortion;
		
		localDPos -= Mathf.FloorToInt(localDPos);
		
		return localDPos;
	}
	
	public int GetTgtPosId(float dPos)
	{
		
		int nextPosId = Mathf.FloorToInt(animationPoints.Length*dPos);
		
		// Only a dPos of exactly 1 reaches Length; wrapping it to 0 puts it at the same spot as
		// dPos 0.
		if(nextPosId == animationPoints.Length)
			nextPosId = 0;
		
		return nextPosId;
	}
	
	public int GetPrevPosId(float dPos)
	{
		
		int prevPosId = Mathf.FloorToInt(animationPoints.Length*dPos) - 1;
		
		if(prevPosId<0)
			prevPosId = animationPoints.Length -1;
		
		return prevPosId;
		
		
	}
	
	public void RemoteStart()
	{
		MainReset();
	}
	
	public void RemoteStop()
	{
		// Freezes both portals where they are; RemoteStart restarts them from their PosIds rather
		// than resuming.
		started = false;
	}
}
