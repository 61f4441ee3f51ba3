/*
 * Turns a transform around a local axis each frame at rotSpeed times rotSpeedMultiplier degrees
 * per second. It checks the angle from the starting rotation against rotLimits. When that angle
 * reaches a limit, limitBehaviour decides whether to stop, reverse the axis or keep going. In
 * rigidbodyMode the resulting rotation is also passed to the rigidbody through MoveRotation. Start
 * records the starting rotation that the limit test depends on.
 */
using UnityEngine;

public class FObjectRotator : MonoBehaviour
{
    private Vector3 startRot;

    public Transform tgtTransform;
    public float rotSpeed = 1f;
    public float rotSpeedMultiplier = 1f;
    public Rigidbody thisRigidbody;
    public Vector3 rotAxis = new Vector3(0, 1f, 0);
    public Vector2 rotLimits = Vector2.zero;
    public FRotLimitBehaviour limitBehaviour;
    public bool rigidbodyMode;

    Vector3 minRot;
    Vector3 maxRot;
    Vector3 wRotation;
    Vector3 toAddRotation;
    float rotAngle;
    Vector3 tgtRot;

    public void Start()
    {
        if (tgtTransform == null)
        {
            tgtTransform = transform;
        }

        startRot = tgtTransform.localEulerAngles;
    }

    public void Update()
    {
        if (tgtTransform != null)
        {
            wRotation = tgtTransform.localEulerAngles;
            toAddRotation = rotAxis * (Time.deltaTime * rotSpeed);
            tgtRot = wRotation + toAddRotation;
            // Quaternion.Angle is unsigned, from 0 to 180, and this prediction uses rotSpeed
            // without the multiplier. With the default limits of zero, every angle clamps to 0 and
            // takes the limit branch, where the default Stop leaves the object still.
            rotAngle = Quaternion.Angle(Quaternion.Euler(startRot), Quaternion.Euler(tgtRot));
            rotAngle = ClampAngle(rotAngle, rotLimits.x, rotLimits.y);

            // Exact equality works because Clamp returns the bound itself whenever the angle lies
            // outside the range.
            if (rotAngle == rotLimits.y || rotAngle == rotLimits.x)
            {
                switch (limitBehaviour)
                {
                    case FRotLimitBehaviour.Stop:
                        break;
                    case FRotLimitBehaviour.GoBack:
                        // Flipping rotAxis reverses both this step and the next frame's
                        // prediction, so the object swings back away from the limit.
                        rotAxis *= -1f;
                        tgtTransform.RotateAround(tgtTransform.position, tgtTransform.TransformDirection(rotAxis), Time.deltaTime * rotSpeed * rotSpeedMultiplier);
                        break;
                    case FRotLimitBehaviour.NoLimits:
                        tgtTransform.RotateAround(tgtTransform.position, tgtTransform.TransformDirection(rotAxis), Time.deltaTime * rotSpeed * rotSpeedMultiplier);
                        break;
                }
            }
            else
            {
                tgtTransform.RotateAround(tgtTransform.position, tgtTransform.TransformDirection(rotAxis), Time.deltaTime * rotSpeed * rotSpeedMultiplier);
            }

            if (thisRigidbody && rigidbodyMode)
            {
                thisRigidbody.MoveRotation(tgtTransform.rotation);
            }
        }
    }

    private float ClampAngle(float angle, float from, float to)
    {
        if (angle > 180)
        {
            angle -= 360;
        }

        angle = Mathf.Clamp(angle, from, to);
        return angle;
    }

    public enum FRotLimitBehaviour
    {
        Stop, GoBack, NoLimits
    }
}
