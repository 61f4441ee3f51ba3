// Stand-in for Unity's physics components: Rigidbody, Collider (Box, Sphere, Capsule, Mesh), PhysicMaterial and the
// joints, with ForceMode and the joint value types. There is no solver: a Rigidbody keeps its values and the forces
// added to it (an impulse or velocity change also changes its velocity at once); colliders and joints keep their
// settings.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only three modes are defined here; Unity's ForceMode also has Acceleration, with the value
    /// 5.
    /// </summary>
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2 }

    public sealed class Rigidbody : Component
    {
        // The stand-in's own record of a force or torque added (world space; torque marks AddTorque).
        public struct AddedForce
        {
            public Vector3 force;
            public ForceMode mode;
            public bool torque;
            public Vector3 position;
            public override string ToString() { return (torque ? "torque " : "force ") + force + " " + mode; }
        }
        public readonly List<AddedForce> addedForces = new List<AddedForce>();

        Vector3 velocityValue, angularVelocityValue;
        float massValue = 1f;

        public Vector3 velocity { get { return velocityValue; } set { velocityValue = value; } }
        public Vector3 angularVelocity { get { return angularVelocityValue; } set { angularVelocityValue = value; } }
        public float mass { get { return massValue; } set { massValue = Mathf.Max(value, 1e-7f); } }
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public Vector3 centerOfMass { get; set; }
        public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        /// <summary>
        /// The transform moves at once here; in Unity the body is moved during the next physics
        /// step.
        /// </summary>
        public void MovePosition(Vector3 position) { transform.position = position; }
        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
        public void WakeUp() { }
        /// <summary>
        /// This is always false here and WakeUp does nothing; in Unity a body that stays at rest
        /// falls asleep, and then this returns true.
        /// </summary>
        public bool IsSleeping() { return false; }

        void Record(Vector3 force, ForceMode mode, bool torque, Vector3 position)
        {
            addedForces.Add(new AddedForce { force = force, mode = mode, torque = torque, position = position });
            if (isKinematic) return;
            if (torque) return;
            // Here an impulse or velocity change alters velocity at once, while Force and any
            // torque never do; Unity applies every added force and torque during the next physics
            // step, so velocity read straight after AddForce is still unchanged there.
            if (mode == ForceMode.Impulse) velocityValue += force / massValue;
            else if (mode == ForceMode.VelocityChange) velocityValue += force;
        }
        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode) { Record(force, mode, false, worldCenterOfMass); }
        public void AddRelativeForce(Vector3 force) { AddRelativeForce(force, ForceMode.Force); }
        public void AddRelativeForce(Vector3 force, ForceMode mode) { AddForce(transform.TransformDirection(force), mode); }
        public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
        public void AddTorque(Vector3 torque, ForceMode mode) { Record(torque, mode, true, worldCenterOfMass); }
        public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForceAtPosition(force, position, ForceMode.Force); }
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) { Record(force, mode, false, position); }
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            AddExplosionForce(explosionForce, explosionPosition, explosionRadius, 0f, ForceMode.Force);
        }
        // Pushes away from the explosion (lowered by upwardsModifier), falling off linearly to nothing at the radius.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
        {
            Vector3 centre = worldCenterOfMass;
            Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
            Vector3 d = centre - from;
            float distance = (centre - explosionPosition).magnitude;
            if (explosionRadius > 0f && distance > explosionRadius) return;
            float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            Vector3 dir = d.sqrMagnitude > 0f ? d.normalized : Vector3.up;
            Record(dir * explosionForce * falloff, mode, false, centre);
        }
    }

    public class PhysicMaterial : Object { }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody r = t.GetComponent<Rigidbody>();
                    if (r != null) return r;
                }
                return null;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public class SphereCollider : Collider { }

    public class CapsuleCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
    }

    /// <summary>
    /// Limited (value 1) is absent here, unlike Unity's enum, which has Locked, Limited and Free.
    /// </summary>
    public enum ConfigurableJointMotion { Locked = 0, Free = 2 }

    public struct SoftJointLimit
    {
        public float limit { get; set; }
    }

    [RequireComponent(typeof(Rigidbody))]
    public class Joint : Component
    {
        public Rigidbody connectedBody { get; set; }
        public Vector3 axis { get; set; } = Vector3.right;
    }

    public class FixedJoint : Joint { }

    public class CharacterJoint : Joint
    {
        public Vector3 swingAxis { get; set; } = Vector3.up;
    }

    public class ConfigurableJoint : Joint
    {
        public Vector3 secondaryAxis { get; set; } = Vector3.up;
        public ConfigurableJointMotion xMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion yMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion zMotion { get; set; } = ConfigurableJointMotion.Free;
        public SoftJointLimit linearLimit { get; set; }
        public SoftJointLimit lowAngularXLimit { get; set; }
        public SoftJointLimit highAngularXLimit { get; set; }
        public SoftJointLimit angularYLimit { get; set; }
        public SoftJointLimit angularZLimit { get; set; }
    }
}
