/*
 * Extends the bounce trigger so a player hit fires only once until the next reset. It runs the
 * base bounce, breaks the breakable graphics, sends the trigger messages and passes the score to
 * the hitting object. If the explosion cooldown has passed, it also plays the particles, hides the
 * graphics root and spawns the explosion prefab there. Reset undoes the hiding and breaking.
 */
using UnityEngine;

public class ExplosiveTrigger : FBounceTrigger
{
	public ParticleSystem explosionParticle;
	public float explosionRate = 2;
	float nextExplosionTime;
	public GameObject graphics_root;
	public GameObject explosionPrefab;
	bool exploded;
	public BreakableObject_FP breakableGraphics;

    public override void Reset()
    {
		base.Reset ();
		
		if (graphics_root != null)
        {
			graphics_root.SetActive(true);
		}

		exploded = false;
		if (breakableGraphics)
        {
			breakableGraphics.ResetObject();
		}
	}
	
	public override void Triggered(Collider other)
    {
		if (exploded)
        {
			return;
		}
		
		// Set before the base call, so further entries do nothing until Reset clears it.
		exploded = true;

		base.Triggered (other);
		if (breakableGraphics)
        {
			breakableGraphics.triggerBreak();
		}

		onTriggerMessages.Communicate();

		other.gameObject.SendMessage("TNTTrigger", score, SendMessageOptions.DontRequireReceiver);
		
		// explosionRate is a cooldown in scaled seconds. With the default 2, the next explosion
		// can play no sooner than 2 s later, but since exploded stays true until Reset, this only
		// matters across resets.
		if (Time.time < nextExplosionTime)
        {
			return;
		}

		nextExplosionTime = Time.time + explosionRate;

		if (explosionParticle != null)
        {
			explosionParticle.Play ();
		}

		if (graphics_root != null)
        {
			graphics_root.SetActive(false);

			if (explosionPrefab)
            {
				GameObject.Instantiate(explosionPrefab, graphics_root.transform.position, Quaternion.identity);
			}
		}
	}
}
