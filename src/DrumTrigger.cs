/*
 * On each trigger, sends the inherited score to the hitting object as a DrumTrigger message, only
 * once until level reset when assignScoreOncePerSession is set, then runs the base handling.
 */
using UnityEngine;

public class DrumTrigger : FBounceTrigger 
{

	public bool assignScoreOncePerSession;
	private bool scoreAssigned;

	public override void Triggered(Collider other)
	{
		Debug.Log("DRUMTRIGGER - TRIGGERED!!");
	
		if(!scoreAssigned)
		other.gameObject.SendMessage("DrumTrigger",score,SendMessageOptions.DontRequireReceiver);
		
		if(assignScoreOncePerSession)
		scoreAssigned = true;
		base.Triggered(other);
	}

	public override void GameLevelReset()
	{
		scoreAssigned = false;
		base.GameLevelReset();
	}
}
