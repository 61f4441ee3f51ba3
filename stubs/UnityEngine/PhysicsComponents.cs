// Stand-in for Unity's physics components: Rigidbody, Collider (Box, Sphere, Capsule, Mesh), PhysicMaterial and the
// joints, with ForceMode and the joint value types. There is no solver: a Rigidbody keeps its values and the forces
// added to it (an impulse or velocity change also changes its velocity at once); colliders keep their shape and
// answer bounds; joints keep their settings.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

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
        bool sleeping;

        public Vector3 velocity { get { return velocityValue; } set { velocityValue = value; sleeping = false; } }
        public Vector3 angularVelocity { get { return angularVelocityValue; } set { angularVelocityValue = value; sleeping = false; } }
        public float mass { get { return massValue; } set { massValue = Mathf.Max(value, 1e-7f); } }
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public Vector3 centerOfMass { get; set; }
        public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        public void MovePosition(Vector3 position) { transform.position = position; }
        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
        public void Sleep() { sleeping = true; }
        public void WakeUp() { sleeping = false; }
        public bool IsSleeping() { return sleeping; }

        void Record(Vector3 force, ForceMode mode, bool torque, Vector3 position)
        {
            addedForces.Add(new AddedForce { force = force, mode = mode, torque = torque, position = position });
            if (isKinematic) return;
            sleeping = false;
            if (torque) return;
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
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
        {
            AddExplosionForce(explosionForce, explosionPosition, explosionRadius, upwardsModifier, ForceMode.Force);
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

    public class PhysicMaterial : Object
    {
        public PhysicMaterial() { }
        public PhysicMaterial(string name) { this.name = name; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public PhysicMaterial sharedMaterial { get; set; }
        public PhysicMaterial material
        {
            get
            {
                if (sharedMaterial == null) sharedMaterial = new PhysicMaterial("Default (Instance)");
                return sharedMaterial;
            }
            set { sharedMaterial = value; }
        }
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
        // The world-aligned box around the collider's shape, given in its own space by LocalBox.
        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBox();
                Transform t = transform;
                Vector3 e = Vector3.Scale(local.extents, t.lossyScale);
                Vector3 ax = t.rotation * new Vector3(e.x, 0f, 0f), ay = t.rotation * new Vector3(0f, e.y, 0f), az = t.rotation * new Vector3(0f, 0f, e.z);
                Vector3 ext = new Vector3(Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x), Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y), Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
                return new Bounds(t.TransformPoint(local.center), ext * 2f);
            }
        }
        internal virtual Bounds LocalBox() { return new Bounds(Vector3.zero, Vector3.zero); }
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { hitInfo = default(RaycastHit); return false; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Bounds LocalBox() { return new Bounds(center, size); }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override Bounds LocalBox() { return new Bounds(center, Vector3.one * radius * 2f); }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
        internal override Bounds LocalBox()
        {
            float d = radius * 2f, h = Mathf.Max(height, d);
            return new Bounds(center, new Vector3(direction == 0 ? h : d, direction == 1 ? h : d, direction == 2 ? h : d));
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public bool convex { get; set; }
        internal override Bounds LocalBox() { return sharedMesh != null ? sharedMesh.bounds : base.LocalBox(); }
    }

    public enum ConfigurableJointMotion { Locked = 0, Limited = 1, Free = 2 }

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
