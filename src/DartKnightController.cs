/*
 * Sets up a flying knight and switches it between animation and ragdoll physics. Enabling sets the
 * animator's "Flying" flag and, after a short delay, moves every child object onto the "Player"
 * layer. ToggleRagdoll picks one of three paths depending on which references are set.
 */
using UnityEngine;

public class DartKnightController : MonoBehaviour
        {
        public Animator thisAnimator;
        public Biped bipedRagdoll;
        public BodyPart[] bodyPartsToRagdoll;
        public bool fullRagdollMode;
        public void OnEnable()
            {
            thisAnimator.SetBool("Flying", true);
            // The layer change is delayed by 0.2 seconds through Invoke rather than done here, so
            // it runs on a later frame.
            Invoke("SetLayers", 0.2f);
            }

        void SetLayers()
            {
            // GetComponentsInChildren includes this object's own transform, so the root gets the
            // layer too.
            var childTransforms = transform.GetComponentsInChildren<Transform>();
            for (int i = 0; i < childTransforms.Length; i++)
                {
                childTransforms[i].gameObject.layer = LayerMask.NameToLayer("Player");
                }
            }

        public void OnDisable()
            {

            }


        public void Launch()
            {

            }

        public void ToggleRagdoll(bool enable)
            {
            Debug.Log("DartKnightController ToggleRagdoll(" + enable + ")");
            if (bipedRagdoll)
                {
                // Only the listed body parts are ragdolled when the list is non-empty and
                // fullRagdollMode is off; otherwise the whole biped is toggled.
                if ((bodyPartsToRagdoll != null) && (bodyPartsToRagdoll.Length > 0) && !fullRagdollMode)
                    {
                    for (int i = 0; i < bodyPartsToRagdoll.Length; i++)
                        {
                        if (enable)
                            {
                            bodyPartsToRagdoll[i].EnableRagdoll(EnableRagdollMode.Normal);
                            }
                        else
                            {
                            // Disabling a partial ragdoll passes the RetainCollidersAndRigidbodies
                            // mode instead of removing the physics components.
                            bodyPartsToRagdoll[i].DisableRagdoll(RemoveRagdollMode.RetainCollidersAndRigidbodies);
                            }
                        }
                    }
                else
                    {
                    if (enable)
                        {
                        bipedRagdoll.EnableRagdoll();
                        }
                    else
                        {
                        bipedRagdoll.DisableRagdoll(DisableRagdollMode.Normal);
                        }
                    }
                }
            else
                {
                // With no biped assigned, toggling only switches the animator: it is turned off
                // when ragdoll is enabled and back on when it is disabled.
                thisAnimator.enabled = !enable;
                }
            }
        }
