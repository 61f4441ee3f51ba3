// Stand-in for Unity's Physics: no solver, so ray and line casts find nothing; contacts are reported by the host
// (Enter/Exit) and sent as OnTrigger*/OnCollision* messages, with Stay on every fixed step.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider?.transform; } }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get { return collider?.attachedRigidbody; } }
        public Transform transform { get { return gameObject?.transform; } }
        public ContactPoint[] contacts { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
        /// <summary>
        /// Gives the relative velocity in this stub, whereas Unity's impactForceSum reports the
        /// summed impact force of the collision.
        /// </summary>
        public Vector3 impactForceSum { get { return relativeVelocity; } }
    }

    public static class Physics
    {
        class Contact { public GameObject a, b; public Vector3 point; public bool trigger; }
        static readonly List<Contact> contacts = new List<Contact>();

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static int solverIterationCount { get; set; } = 6;
        public const int DefaultRaycastLayers = ~4;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { hitInfo = default(RaycastHit); return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { hitInfo = default(RaycastHit); return false; }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return new RaycastHit[0]; }
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers) { return false; }
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers) { hitInfo = default(RaycastHit); return false; }

        static Collider ColliderOf(GameObject g) { return g.GetComponent<Collider>() ?? g.GetComponentInChildren<Collider>(); }
        static Vector3 VelocityOf(GameObject g) { Rigidbody r = g.GetComponent<Rigidbody>() ?? g.GetComponentInParent<Rigidbody>(); return r == null ? Vector3.zero : r.velocity; }
        static IEnumerable<GameObject> Receivers(GameObject g)
        {
            yield return g;
            Rigidbody r = g.GetComponentInParent<Rigidbody>();
            if (r != null && r.gameObject != g) yield return r.gameObject;
        }
        static void Send(Contact c, string phase)
        {
            if (!c.a || !c.b) return;
            Collider ca = ColliderOf(c.a), cb = ColliderOf(c.b);
            foreach (var (self, other, selfCol, otherCol, sign) in new[] { (c.a, c.b, ca, cb, 1f), (c.b, c.a, cb, ca, -1f) })
            {
                if (!self.activeInHierarchy) continue;
                object arg;
                if (c.trigger) arg = otherCol;
                else arg = new Collision
                {
                    gameObject = other, collider = otherCol,
                    relativeVelocity = (VelocityOf(other) - VelocityOf(self)) * -1f,
                    contacts = new[] { new ContactPoint { point = c.point, normal = (self.transform.position - c.point).normalized } }
                };
                foreach (GameObject g in Receivers(self).ToList()) Engine.SendTo(g, (c.trigger ? "OnTrigger" : "OnCollision") + phase, arg);
            }
        }

        /// <summary>The host's report that b touches a, at point (b's position when none is given).</summary>
        internal static void Enter(GameObject a, GameObject b, Vector3? point)
        {
            Collider ca = ColliderOf(a), cb = ColliderOf(b);
            // No Rigidbody is needed here for trigger or collision messages, whereas Unity sends
            // neither kind when neither object has a Rigidbody.
            var c = new Contact { a = a, b = b, point = point ?? b.transform.position, trigger = (ca != null && ca.isTrigger) || (cb != null && cb.isTrigger) };
            contacts.Add(c);
            Send(c, "Enter");
        }
        internal static void Exit(GameObject a, GameObject b)
        {
            foreach (Contact c in contacts.Where(c => c.a == a && c.b == b || c.a == b && c.b == a).ToList()) { contacts.Remove(c); Send(c, "Exit"); }
        }
        internal static void StepContacts()
        {
            contacts.RemoveAll(c => !c.a || !c.b);
            foreach (Contact c in contacts.ToList()) Send(c, "Stay");
        }
        internal static void Reset() { contacts.Clear(); gravity = new Vector3(0f, -9.81f, 0f); }
    }
}
