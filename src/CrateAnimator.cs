/*
 * Plays a random clip and a random sound on the crate at random intervals. While the current
 * knight is flying, it hands the crate's rigidbody to physics; the knight is tracked through
 * MainController's knight-change event.
 */
using UnityEngine;

public class CrateAnimator : MonoBehaviour 
{
    public Animation _anim;
    public AnimationClip[] animations;
    public int minTime, maxTime;
    public AudioClip[] sounds;
    
    private float actual_time;
    private float rnd_time;

    private bool stopped;
    bool launching;

    Rigidbody thisRigidBody;
    KnightController knight;

    private void Awake()
    {
        if(thisRigidBody == null)
            thisRigidBody = GetComponentInChildren<Rigidbody>();

        MainController.onKnightChange += KnightChange;
    }

	void Start() 
	{
        actual_time = Time.time;

        if(_anim == null)
            _anim = GetComponent<Animation>();
	}

    void KnightChange(KnightController newKnight) 
    {
        knight = newKnight;
    }

	void Update () 
	{
        if(_anim == null)
            return;

        if (stopped)
            return;

        // Runs before the launching check so gravity follows the knight every frame, while clips
        // stay paused during flight.
        CheckState();

        if (launching)
            return;

        // rnd_time starts at zero, so the first clip plays as soon as any time has passed since
        // Start. The int overload of Random.Range excludes its maximum, so minTime 2 and maxTime 5
        // give waits of 2, 3 or 4 seconds.
        if (Time.time - actual_time > rnd_time)
        {
            _anim.clip = animations[Random.Range(0, animations.Length)];

            if (audio)
            {
                audio.clip = sounds[Random.Range(0, sounds.Length)];
                audio.Play();
            }
            _anim.Play();

            rnd_time = Random.Range(minTime, maxTime);
            actual_time = Time.time;
        }	
	}

    void StopAll()
    {
        // Nothing in this class clears the flag, so Update stays idle from then on.
        stopped = true;
    }

    void OnDestroy()
    {
        MainController.onKnightChange -= KnightChange;
    }

    void OnDisable()
    {
        MainController.onKnightChange -= KnightChange;
    }

    void CheckState()
    {
        if (knight == null)
            return;

        switch (knight.currentState) 
        {
            case KnightController.KnightState.Flying:
                GravityOn();
                break;
            case KnightController.KnightState.KnockedDown:
                GravityOff();
                break;
            // Every state other than Flying makes the body kinematic again.
            default:
                GravityOff();
                break;
        }
    }

    private void GravityOn()
    {
        thisRigidBody.isKinematic = false;
        thisRigidBody.useGravity = true;
        launching = true;
    }

    private void GravityOff()
    {
        thisRigidBody.isKinematic = true;
        thisRigidBody.useGravity = false;
        launching = false;
    }
}
