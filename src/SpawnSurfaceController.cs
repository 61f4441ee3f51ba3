/*
 * Trigger that marks itself as the surface where the player respawns. Triggered accepts a
 * KnightController found on the triggering object, or else on a MimicBiped's target. It then waits
 * two seconds before it reacts again and stores itself in GameController.lastSpawnableSurface.
 * GetClosestSpawnPosition chooses the nearest active spawn point. DropSpawnPositions moves each
 * spawn point onto the "PlayGround" layer below it, or turns off any it cannot place.
 */
using UnityEngine;

public class SpawnSurfaceController : FTrigger
{
	public Transform[] safeSpawnTransform;

	public Transform levelTarget;
	
	float nextTriggerTime;
	
	public override void Triggered(GameObject triggerer)
	{
		if (this.disableAfterTrigger && this.triggered)
		{
			return;
		}
		
		// Ignores triggers that arrive during the cool-down, before the base trigger logic runs.
		if (Time.time < nextTriggerTime) return;
		
		base.Triggered(triggerer);
		
		KnightController knightController = triggerer.GetComponentInParent<KnightController>();
		
		// Accepts a MimicBiped only when its target has a KnightController; any other object
		// leaves the surface unchanged.
		if(knightController==null){
			MimicBiped mimic=triggerer.GetComponentInParent<MimicBiped>();
			if(mimic!=null && mimic.target!=null){
				knightController=mimic.target.transform.GetComponentInParent<KnightController>();
				if(knightController==null)return;
			}else{
				return;
			}
		}
		
		nextTriggerTime=Time.time+2f;
		
		GameController.lastSpawnableSurface=this;
		
		if(Debug.isDebugBuild){
			Debug.LogWarning("SpawnSurfaceController Set Spawnable Surface", this);
			Debug.LogWarning("SpawnSurfaceController Set Spawnable Surface due to object= "+triggerer.name, triggerer);
		}
	}
	
	void OnDestroy(){
		
		if(GameController.lastSpawnableSurface==this){
			GameController.lastSpawnableSurface=null;
		}
	}
	
	public Transform GetClosestSpawnPosition(Vector3 wPos){
		if(safeSpawnTransform!=null && safeSpawnTransform.Length>0){
			int closestId=0;
			// Starts with 9999 so the first active point is closer; inactive points are skipped,
			// and if none is active index 0 is returned.
			float closestDistance=9999;
			for(int i=0; i<safeSpawnTransform.Length;i++){
				if(safeSpawnTransform[i].gameObject.activeSelf){
					Vector3 offset=wPos-safeSpawnTransform[i].position;
					float distance=offset.magnitude;
					if(distance<closestDistance){
						closestDistance=distance;
						closestId=i;
					}
				}
			}
			

			return safeSpawnTransform[closestId];
		}
		return null;
	}
	
	[ContextMenu("DropSpawnPositions")]
	void DropSpawnPositions(){

		if(safeSpawnTransform!=null)
		{
			for(int i=0; i<safeSpawnTransform.Length; i++)
			{
				// Casts from one unit along the point's local up, straight down for up to 10
				// units, and places the point where the ray hits.
				Vector3 top=safeSpawnTransform[i].TransformPoint(0,1.0f,0);
				RaycastHit hit;
				LayerMask playGroundMask=LayerMask.GetMask(new string[]{"PlayGround"});
				if(Physics.Raycast(top, -Vector3.up, out hit, 10f, playGroundMask)){
					safeSpawnTransform[i].position=hit.point;
				}else{
					Debug.LogError("WARNING : safeSpawnTransform["+i+"] failed raycast check for playground !!!");
					safeSpawnTransform[i].gameObject.SetActive(false);
				}
			}
		}
	}
	
}
