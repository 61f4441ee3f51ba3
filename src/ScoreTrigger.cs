/*
 * Awards points of a chosen score type when a valid object enters the trigger or, if a breakable
 * object is assigned, when that object breaks. At start it records its own world pose and the
 * breakable's local pose, so that ResetTrigger can put both back. It also listens to the static
 * level-reset event, which clears the once-per-level flag, restores the untriggered material and
 * turns renderers back on. Communicate plays the effects, runs the base behaviour and then reports
 * the score.
 */
using UnityEngine;

public class ScoreTrigger : FTrigger {

    public float score = 50;
    public bool triggerOncePerGameLevel = false;
    public bool levelTriggered = false;
    public GameLevel.ScoreType scoreType;

    public Material highlightedMaterial;
    public Material regularMaterial;
    public Renderer[] renderers;

    public ParticleSystem thisParticleSystem;
    public bool triggerOnBreak = false;
    public bool breakOnTrigger = false;
    public float breakableObjectResetTime = 8f;
    public BreakableObject_FP breakableObject = null;
    private Quaternion startRotation;
    private Vector3 startPosition;
    private Quaternion startBreakableRotation;
    private Vector3 startBreakablePosition;
    public bool disableRenderersOnTrigger = false;

    public override void Start () {
        base.Start();
        startRotation = transform.rotation;
        startPosition = transform.position;
        if (breakableObject != null)
        {
            startBreakablePosition = breakableObject.transform.localPosition;
            startBreakableRotation = breakableObject.transform.localRotation;
        }
        HandleMaterial(false);
        // The event is static, so OnDestroy must remove this handler, or the destroyed component
        // stays referenced and keeps being called.
        MainController.onGameLevelReset += GameLevelReset;
        if (breakableObject != null) {
            if (triggerOnBreak)
                breakableObject.onBreak += ObjectBroken;
            // With a breakable assigned, entering the trigger only records the triggerer; scoring
            // comes from the break event instead.
            ignoreTriggerEnter = true;
        }
	}
	
    public override void OnDestroy() {
        MainController.onGameLevelReset -= GameLevelReset;
        if (breakableObject != null)
            breakableObject.onBreak -= ObjectBroken;
        base.OnDestroy();
    }

    private void ObjectBroken() {
        // Passes null; Communicate later swaps in the last recorded validTriggererObject when
        // triggerOnBreak is set.
        Triggered(null);
    }

    public override void ResetTrigger() {
        base.ResetTrigger();
        ResetBreakableObject();
        // Cancels every pending Invoke on this component.
        CancelInvoke();
    }

    protected virtual void ResetBreakableObject() {
        if (breakableObject != null)
            breakableObject.ResetObject();

        transform.position = startPosition;
        transform.rotation = startRotation;
        if (breakableObject != null) {
            breakableObject.transform.localPosition = startBreakablePosition;
            breakableObject.transform.localRotation = startBreakableRotation;
        }
    }

    public override void OnTriggerEnter(Collider other) {
        if (ignoreTriggerEnter && breakableObject == null)
            return;

        lColl = other;
        rObj = other.gameObject;
        if (useTriggererRootRigidbody && other.attachedRigidbody != null)
            rObj = other.attachedRigidbody.gameObject;

        if (CheckTag(rObj) && CheckLayer(rObj)) {
            validTriggererObject = rObj;
            // Start sets ignoreTriggerEnter whenever a breakable exists, so this fires only for a
            // plain trigger whose ignoreTriggerEnter is false.
            if (breakableObject == null && !ignoreTriggerEnter)
                Triggered(rObj);
        }
    }
    

    private void GameLevelReset() {
        levelTriggered = false;
        HandleMaterial(false);
        TriggerEnable();
        if (disableRenderersOnTrigger && renderers != null)
            for (int i = 0; i < renderers.Length; i++)
                renderers[i].enabled = true;
    }

    public override void Communicate(GameObject triggerer) {

        // The regular material is applied on every call, but only the first call per level goes
        // on; later calls return before scoring until GameLevelReset clears levelTriggered.
        if (triggerOncePerGameLevel) {
            HandleMaterial(true);
            if (!levelTriggered) {
                levelTriggered = true;
            } else
                return;
        }

        if (thisParticleSystem)
            thisParticleSystem.Play();

        if (triggerOnBreak && breakableObject)
        {
            breakableObject.triggerBreak();
            if (validTriggererObject != null)
                triggerer = validTriggererObject;
        }

        if (disableRenderersOnTrigger && renderers != null)
            for (int i = 0; i < renderers.Length; i++)
                renderers[i].enabled = false;

        base.Communicate(triggerer);

        // No score is recorded while no level is active.
        if (MainController.actualGolfLevel != null) {
            MainController.actualGolfLevel.AddScore(scoreType, score, transform.position);
        }
    }

    /// <summary>
    /// Passing false applies highlightedMaterial, which is the untriggered look, and passing true
    /// applies regularMaterial; a null material leaves the renderers as they are.
    /// </summary>
    private void HandleMaterial(bool _inTriggered) {
        if (renderers != null) {
            for (int i = 0; i < renderers.Length; i++) {
                if (_inTriggered) {
                    if (regularMaterial != null) {
                        renderers[i].sharedMaterial = regularMaterial;
                    }
                } else {
                    if (highlightedMaterial != null) {
                        renderers[i].sharedMaterial = highlightedMaterial;
                    }
                }
            }
        }
    }
}
