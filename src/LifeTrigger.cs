/*
 * A score trigger that, once it fires, shows the held knight, pushes it with
 * knightCrateBrakeForce, adds a life, and hides it again at knightHoldPosition after
 * knightResetTime seconds.
 */
using UnityEngine;

public class LifeTrigger : ScoreTrigger {


	public KnightController knight;
	public Transform knightHoldPosition;
	public float knightResetTime = 8;
	public Vector3 knightCrateBrakeForce = new Vector3(0, 100, 0);

	public override void  Communicate (GameObject triggerer){

		if(triggerOncePerGameLevel && levelTriggered){
			return;
		}

		if(knight != null){
			knight.gameObject.SetActive(true);
			knight.AddForce(knightCrateBrakeForce , Vector3.zero);
		}



		base.Communicate (triggerer);

		GameController.instance.AddLife();

		// Called by method name. A level reset also calls ResetKnight directly when
		// resetsOnLevelReset is set.
		Invoke("ResetKnight", knightResetTime);
		
	}

	protected override void ResetBreakableObject(){
		if(!resetsOnLevelReset){
			return;
		}
		
		base.ResetBreakableObject();
		ResetKnight();
		
	}

	void ResetKnight(){
		if(knight != null){
			knight.ResetKnight(knightHoldPosition);

			knight.gameObject.SetActive(false);
			
		}
	}


	public override void  OnDestroy (){

		if(knight != null){
			Destroy(knight.gameObject);
		}
		base.OnDestroy ();
	}

}
