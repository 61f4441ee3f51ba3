/*
 * Pushes the player's rigidbody when a Player-tagged collider enters the trigger, and lets
 * subclasses rebuild their state when the main controller raises player or level reset events.
 * Triggered finds the knight controller either on the collider or through a collision
 * broadcaster's target. It then applies either an impulse along forceDirectionTransform's up or an
 * explosion force from the trigger, limited by an unscaled-time cooldown. With
 * cancelVelocityOnBounce the body is stopped and made kinematic, and a coroutine applies the
 * impulse a frame later. Start subscribes and OnDestroy unsubscribes the same handlers, so the two
 * must stay paired.
 */
using UnityEngine;
using System.Collections;

public class FBounceTrigger : MonoBehaviour
{
	public Transform forceDirectionTransform;
	public float force = 500;
	public float score = 100;
	public FGeneralObjMessageHandler onTriggerMessages;
	public FGeneralObjMessageHandler onPlayerResetMessages;
	public FGeneralObjMessageHandler onGameLevelResetMessages;
	public bool resetsOnPlayerResets;
	public bool resetsOnLevelResets = true;
	float nextForceApplyTime;
	public float forceApplyRate = 0.4f;
	public TrajectoryDrawer trajectoryDraw;
	public bool cancelVelocityOnBounce;


	public virtual void Start ()
    {
        MainController.onActualPlayerReset += PlayerReset;
        MainController.onGameLevelReset += GameLevelReset;
	}

    public virtual void OnDestroy()
    {
        MainController.onActualPlayerReset -= PlayerReset;
        MainController.onGameLevelReset -= GameLevelReset;
    }

    public virtual void GameLevelReset()
    {
        if (!resetsOnLevelResets)
        {
            return;
        }
        
        onGameLevelResetMessages.Communicate();
        Reset();
    }

    public virtual void PlayerReset()
    {
        if (!resetsOnPlayerResets)
        {
            return;
        }
        
        Reset();
        onPlayerResetMessages.Communicate();
    }

	void OnTriggerEnter(Collider other)
    {
		if (other.gameObject.CompareTag("Player"))
        {
			Triggered (other);
		}
	}

	public virtual void Reset()
    {
	}

    public virtual void Triggered(Collider other)
    {
        onTriggerMessages.Communicate();
        KnightController knight = other.gameObject.GetComponent<KnightController>();

        if (knight == null)
        {
            CollisionBroadcaster broadcaster = other.gameObject.GetComponent<CollisionBroadcaster>();
            if (broadcaster != null)
            {
                knight = broadcaster.target.GetComponentInParent<KnightController>();
            }
        }

		if (knight == null)
        {
			Debug.Log("FBounceTrigger ERROR !!! Could not get knight controller on obj " + other.gameObject.name);
			return;
		}
		// Unscaled time keeps the cooldown running even when timeScale is slowed or zero. With
		// forceApplyRate 0.4, a second entry 0.3 s later gets no force, though the trigger
		// messages above have already gone out.
		if (Time.unscaledTime < nextForceApplyTime)
        {
			return;
		}

		nextForceApplyTime = Time.unscaledTime + forceApplyRate;
        Rigidbody target = knight.thisRigidbody;

		if (target != null)
        {
			if (cancelVelocityOnBounce)
            {
				target.velocity = Vector3.zero;
				target.angularVelocity = Vector3.zero;
				target.isKinematic = true;
				StartCoroutine(AddFinalForce(target));
			}
			else
            {
				Vector3 finalForce = Vector3.zero;
				if (forceDirectionTransform)
                {
					finalForce = forceDirectionTransform.up * force;
					// Scaling by fixedDeltaTime gives the impulse of one physics step: with the
					// default 500 and a 0.02 s step, the impulse is 10 along the transform's up.
					finalForce  *= Time.fixedDeltaTime;

					target.AddForce (finalForce, ForceMode.Impulse);
				}
				else
                {
					// The radius is set to the current trigger-to-player distance, so the player
					// lies within the explosion's reach wherever it entered.
					target.AddExplosionForce(force, transform.position, Mathf.Abs((transform.position - other.transform.position).magnitude));
				}
			}
		}
		else
        {
			Debug.LogError("FBOUNCETRIGGER - PlayerRIGIDBODY IS NULL!!!");
		}
	}

	[ContextMenu("DrawTrajectory")]
	public void DrawTrajectory()
    {
		// A missing drawer is taken from the scene's GameController and kept in the field for
		// later calls.
		if (!trajectoryDraw)
        {
			GameController gameController = FindObjectOfType<GameController>();
			trajectoryDraw = gameController.generalTrajectoryDrawer;
		}

		if (trajectoryDraw)
        {
			trajectoryDraw.UpdateVertices();
			trajectoryDraw.DrawTrajectory(forceDirectionTransform, 20, force);
		}
	}

	IEnumerator AddFinalForce(Rigidbody body)
    {
		// Waiting one frame keeps the zeroed body kinematic for that frame before it turns dynamic
		// again and receives the impulse.
		yield return null;
		Vector3 finalForce = Vector3.zero;
		body.isKinematic = false;
		if (forceDirectionTransform)
        {
			finalForce = forceDirectionTransform.up * force;
			finalForce  *= Time.fixedDeltaTime;
			
			body.AddForce (finalForce, ForceMode.Impulse);
		}
		else
        {
			Debug.LogError("FBOUNCETRIGGER - PlayerRIGIDBODY IS NULL!!!");
			body.AddExplosionForce(force, transform.position, Mathf.Abs((transform.position - body.transform.position).magnitude));
		}
	}
}
