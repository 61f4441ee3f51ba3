/*
 * Drives a shark with a small state machine that runs each frame. In Patrolling it loops through
 * the waypoints in order. AttackTarget stores a target and switches to Attacking after a delay.
 * Attacking chases the target in three distance bands and then sends it "SharkAttack". A player
 * reset from MainController clears the target and returns to patrol, and after each state step the
 * shark is pushed down so it never rises above waterLevel.
 */
using UnityEngine;

public class SharkAi : MonoBehaviour {
	public enum SharkState {
		Idle,Patrolling,Jumping,Attacking
	}
	public SharkState currentState;
	public float movSpeed;
	public float turnSpeed;
	public Animation animationC;
	public float turnSpeedAttack=1.4f;
	
	public Transform[] waypoints;
	Transform tgtWaypoint;
	/// <summary>
	/// Starts at -1, meaning no waypoint has been picked yet; Patrolling sets it to 0 on its first
	/// run.
	/// </summary>
	int currentWaypointId=-1;
	float currentWaypointDistance;
	public float waypointReachDistance=10;
	
	public float waterLevel;
	
	Transform thisTransform;
	public float targetReachDistance;
	float currentTargetDistance;
	Transform currentAttackTarget;
	public float attackSpeed=4;
	
	void Start(){
		thisTransform=transform;
		// Subscribes to the player reset event; OnDestroy removes the handler so the static event
		// keeps no link to a destroyed shark.
		MainController.onActualPlayerReset+=PlayerReset;
	}
	
	void OnDestroy(){
		MainController.onActualPlayerReset-=PlayerReset;
	}
	void PlayerReset(){
		currentState=SharkState.Patrolling;
		currentAttackTarget=null;
	}
	// Update is called once per frame
	void Update () {

		switch(currentState){
			case SharkState.Idle:
				
				break;
			case SharkState.Patrolling:
				Patrolling ();
				break;
			case SharkState.Attacking:
				Attacking();
				break;
			case SharkState.Jumping:

				break;
		}
		
		// Caps the height after any movement: with waterLevel 0, a position at y 0.3 is set to y 0
		// and x and z stay the same.
		Vector3 position=thisTransform.position;
		if(position.y>waterLevel){
			position.y=waterLevel;
			thisTransform.position=position;					
		}
	}
	
	void Patrolling(){
		// When the game is paused, skips patrolling, including the animation check.
		if(Time.timeScale==0)return;
		// Starts the clip only when a different one is playing, so it does not restart every
		// frame.
		if(animationC.clip!=animation.GetClip("SlowSwim")){
			animationC.Play("SlowSwim");
		}
		if(tgtWaypoint!=null){
			currentWaypointDistance=(thisTransform.position-tgtWaypoint.position).magnitude;
			// Within waypointReachDistance the shark takes the next waypoint and does not move
			// this frame.
			if(currentWaypointDistance<waypointReachDistance){
			NextWaypoint();
			}else{
				// Moves at most movSpeed*deltaTime toward the waypoint, and eases the heading
				// toward that step at a rate set by turnSpeed.
				Vector3 tgtVector=Vector3.MoveTowards(thisTransform.position, tgtWaypoint.position, Time.deltaTime*movSpeed);
				Quaternion rot=Quaternion.LookRotation((tgtVector-thisTransform.position).normalized);
				thisTransform.rotation=Quaternion.Slerp(thisTransform.rotation, rot, Time.deltaTime*turnSpeed);
				thisTransform.position=tgtVector;
			}
		}else{
			// The first patrol frame only picks waypoint 0; the shark starts moving toward it next
			// frame.
			currentWaypointId=0;
			tgtWaypoint=waypoints[currentWaypointId];
		}
		
	}
	
	void NextWaypoint(){
		currentWaypointId++;
		// Wraps back to the first waypoint after the last, so the patrol loops.
		if(currentWaypointId>=waypoints.Length){
			currentWaypointId=0;
		}
		tgtWaypoint=waypoints[currentWaypointId];
	}
	
	void Attacking(){
		if(currentAttackTarget!=null){
			// Measures distance in the horizontal plane only, so a difference in height does not
			// delay the strike.
			Vector3 adjustedSelf=thisTransform.position-currentAttackTarget.position;
			adjustedSelf.y=0;
			
			currentTargetDistance=adjustedSelf.magnitude;
			// With targetReachDistance 8: at 8 or more it swims fast at attackSpeed; from 4 up to
			// 8 it closes at a third of attackSpeed with the Attack1 clip; under 4 it strikes.
			if(currentTargetDistance<targetReachDistance){
				if(currentTargetDistance<targetReachDistance/2){
					if(animationC.clip!=animation.GetClip("Attack2")){
						animationC.Play("Attack2");
					}
					// Notifies the target with no error if nothing handles it, then drops the
					// target and goes back to patrolling.
					currentAttackTarget.gameObject.SendMessage("SharkAttack",SendMessageOptions.DontRequireReceiver);
					currentState=SharkState.Patrolling;
					currentAttackTarget=null;
				}else{
					Vector3 tgtVector=Vector3.MoveTowards(thisTransform.position, currentAttackTarget.position, Time.deltaTime*attackSpeed/3);
					Quaternion rot=Quaternion.LookRotation((tgtVector-thisTransform.position).normalized);
					thisTransform.rotation=Quaternion.Slerp(thisTransform.rotation, rot, Time.deltaTime*turnSpeedAttack*5);
					thisTransform.position=tgtVector;
					
					if(animationC.clip!=animation.GetClip("Attack1")){				
						animationC.Play("Attack1");
					}
	
				}
			}else{
				Vector3 tgtVector=Vector3.MoveTowards(thisTransform.position, currentAttackTarget.position, Time.deltaTime*attackSpeed);
				Quaternion rot=Quaternion.LookRotation((tgtVector-thisTransform.position).normalized);
				thisTransform.rotation=Quaternion.Slerp(thisTransform.rotation, rot, Time.deltaTime*turnSpeedAttack*3);
				thisTransform.position=tgtVector;
				
					if(animationC.clip!=animation.GetClip("FastSwim")){				
						animationC.Play("FastSwim");
					}				
			}
		}else{
			// No target (a reset or its loss before or during the attack): back to the patrol.
			currentState=SharkState.Patrolling;
		}
		
	}
	
	public void AttackTarget(GameObject tgt){
		currentAttackTarget=tgt.transform;
		// The target is stored now, but the Attacking state only begins 1.2 s later. A reset in
		// between clears the target, and Attacking then returns to the patrol.
		Invoke("AttackTargetSte2",1.2f);
	}
	
	public void GeneralReset(){
		PlayerReset();
	}
	
	void AttackTargetSte2(){
	currentState=SharkState.Attacking;
	}
}
