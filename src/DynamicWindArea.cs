/*
 * Pushes non-kinematic rigidbodies inside a trigger along forceVector's forward direction and
 * fades an audio source between two volume levels. OnTriggerStay applies the force and raises the
 * target volume. Update eases the volume toward its target and drops back to the regular level
 * about one second after the last contact.
 */
using UnityEngine;

public class DynamicWindArea : MonoBehaviour
        {
        public bool applyToRigidbodies;
        public float force;
        public Transform forceVector;
        public AudioSource audioSource;
        public float regVolume;
        public float inTriggerVolume;
        [SerializeField]
        float audioLerpSpeedOut = 2f;
        [SerializeField]
        float audioLerpSpeedIn = 5f;
        float tgtVolume;
        float tgtAudioLerpSpeed;
        Rigidbody tgtRigid;
        float lastTriggerIn;

        public void Update()
            {
            // One second without a pushed body inside restores the regular volume target and the
            // slower fade-out speed.
            if (Time.time > lastTriggerIn + 1f)
                {
                tgtVolume = regVolume;
                tgtAudioLerpSpeed = audioLerpSpeedOut;
                }
            if (audioSource)
                {
                // MoveTowards limits the change to speed times deltaTime per frame; at speed 5,
                // volume moves at most 5 units per second.
                audioSource.volume = Mathf.MoveTowards(audioSource.volume, tgtVolume, tgtAudioLerpSpeed * Time.deltaTime);
                }
            }

        public void OnTriggerStay(Collider other)
            {
            if (other.attachedRigidbody != null)
                {
                tgtRigid = other.attachedRigidbody;
                // Kinematic bodies are skipped and do not count as contact for the audio.
                if (tgtRigid.isKinematic == false)
                    {
                    if (tgtRigid.IsSleeping())
                        {
                        // A sleeping body is woken first so the force acts on it.
                        tgtRigid.WakeUp();
                        }
                    // The force is added for every body in the trigger on every physics step it
                    // stays, with AddForce's default force mode.
                    tgtRigid.AddForce(forceVector.forward * force);
                    lastTriggerIn = Time.time;
                    tgtVolume = inTriggerVolume;
                    tgtAudioLerpSpeed = audioLerpSpeedIn;
                    }
                }
            }
        }
