/*
 * Runs an engine powered by the knight running. Each frame, powerOutput moves toward
 * targetPowerOutput and scales the walk texture scroll, the rotator speeds, the music and engine
 * pitch, and whether the listed objects are active. A hit, from a click or a collision faster than
 * 3, knocks the knight down and drops the target to 0. Once the knight is up, the knight is reset
 * after 3 s and the target returns to 1 after another 0.5 s. hitLock ignores further hits until
 * that reset.
 */
using UnityEngine;
using System.Collections;

public class HumanEngine : MonoBehaviour {


    public bool on = false;
    public FObjectRotator[] rotators;
    public Material walkMat;
    public Vector2 walMatSpeed;
    Vector2 currentWalMatSpeed;

    public KnightController knight;

    public float powerOutput = 1f;
    public float targetPowerOutput = 0f;
    public float powerOutputLerpSpeed = 0.4f;

    public FMusicController musicController;

    public GameObject[] toDisableOnPowerOutputBelow03;

    OgreTalkController ogreTalkController;
    public AudioSource mainAudioSource;
    public AudioSource hitAudioSource;

    bool hitLock = false;
    public Transform knightPosition;

    public bool blockMouseInput = false;

    public Animation thisAnimation;

    public void Start() {
        if (ogreTalkController == null)
            ogreTalkController = GameObject.FindObjectOfType<OgreTalkController>();
    }

    void OnEnable() {
        // A knockdown whose wait was cut short by the engine being switched off resets now.
        if (hitLock)
            ResetKnight();
    }

    void OnDisable() {
        // Switched off, the engine no longer drives the music, which plays on at its own pitch.
        if (musicController != null && !musicController.musicDisabled)
            musicController.audio_source.pitch = 1f;
    }

    public void ToggleEngine(bool turnOn) {

        // Repeated calls with the same state are ignored, so turning on twice does not reset the
        // knight again.
        if (turnOn == on) return; //we do not dobule toogle

        if (turnOn)
        {
            ResetKnight();
        }
        this.on = turnOn;
        for (int r = 0; r < rotators.Length; r++)
        {
            rotators[r].enabled = turnOn;
        }
        
    }

    public void EnableEngine() {
        ToggleEngine(true);
    }

    public void DisableEngine() {
        ToggleEngine(false);
    }

    public Vector3 hitKnightKnockDownForce = new Vector3(0, 5f, 15f); 

    void Update() {

        if (on && walkMat != null) {
            Vector2 offset = walkMat.mainTextureOffset;

            // The offset grows by walMatSpeed times power each frame, not each second, so the
            // scroll rate follows the frame rate.
            currentWalMatSpeed = walMatSpeed * powerOutput;
            offset += currentWalMatSpeed ;
            walkMat.mainTextureOffset = offset;
        }

        if (rotators != null) {
            for (int r = 0; r < rotators.Length; r++)
            {
                // Set even while the engine is off; ToggleEngine disables the rotators then.
                rotators[r].rotSpeedMultiplier =  powerOutput;
            }
        }

        // Uses unscaled time, so the easing goes on while timeScale is 0.
        powerOutput = Mathf.MoveTowards(powerOutput, targetPowerOutput, Time.unscaledDeltaTime * powerOutputLerpSpeed);

        if (musicController != null && !musicController.musicDisabled) {
            musicController.audio_source.pitch = powerOutput;
        }

        if (mainAudioSource)
            mainAudioSource.pitch = powerOutput;

        // Objects switch off once power falls below 0.3 and back on when it reaches 0.3 again;
        // each is toggled only when its state differs.
        if (powerOutput < 0.3f)
        {
            if (toDisableOnPowerOutputBelow03 != null)
            {
                for (int i = 0; i < toDisableOnPowerOutputBelow03.Length; i++)
                {
                    if (toDisableOnPowerOutputBelow03[i].activeSelf)
                        toDisableOnPowerOutputBelow03[i].SetActive(false);
                }
            }
        }
        else {
            if (toDisableOnPowerOutputBelow03 != null)
            {
                for (int i = 0; i < toDisableOnPowerOutputBelow03.Length; i++)
                {
                    if (!toDisableOnPowerOutputBelow03[i].activeSelf)
                        toDisableOnPowerOutputBelow03[i].SetActive(true);
                }
            }
        }
    }
    [ContextMenu("Hit")]
     public void Hit() {
         Hitted(1f);
    }

    public void Hitted(float strength = 1) {

        // Set here and cleared only by ResetKnight, so a knocked-down knight cannot be hit again.
        if (hitLock)
            return;

        if (hitAudioSource)
            hitAudioSource.Play();

        hitLock = true;
        knight.KnockDown(hitKnightKnockDownForce);
        targetPowerOutput = 0f;
        // Falling from 1 to 0 at 0.5 per second takes 2 s of unscaled time.
        powerOutputLerpSpeed = 0.5f;
        thisAnimation.Play();
        knight.thisAnimator.SetBool("Running", false);
        StartCoroutine(HittedCoroutine());
    }

    public void OnCollisionEnter(Collision other) {
        if (other.relativeVelocity.magnitude > 3f)
            Hitted();
    }

    IEnumerator HittedCoroutine()
    {
        // Waits until the knight has finished both falling and getting up before the reset is
        // scheduled.
        while (knight.currentState == KnightController.KnightState.KnockedDown || knight.currentState == KnightController.KnightState.GettinUp)
        {
            yield return null;
        }

        Debug.Log("Knight Back up");
        // Half the time, the ogre speaks 3.5 s later, 0.5 s after the knight reset.
        if (Random.value < 0.5f)
            Invoke("OgreTalk", 3.5f);
        Invoke("ResetKnight", 3f);
    }

    void OgreTalk() { ogreTalkController.Music(); }

    [ContextMenu("ResetKnight")]
    public void ResetKnight() {
        knight.ResetKnight(knightPosition, false);
        knight.thisAnimator.SetBool("Running", true);
        // The restore comes 0.5 s later; rising from 0 to 1 at 0.3 per second then takes about 3.3
        // s.
        Invoke("RestorePowerOutput", 0.5f);
        // Cleared last, so from here new hits are accepted again.
        hitLock = false;
    }

    void RestorePowerOutput() {
        targetPowerOutput = 1f;
        powerOutputLerpSpeed = 0.3f;
    }

	void OnMouseOver () {

        // With blockMouseInput set, clicking the engine does nothing.
        if (blockMouseInput)
            return;

        if (Input.GetMouseButtonDown(0)) {
            Hit();
        }
	}
}
