// Stand-in for the Unity engine's physics: axis-aligned box and sphere colliders, rigidbodies that fall and rest
// on the colliders under them, collision-exit and trigger messages, and raycasts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { VelocityChange }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal bool Active { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }

        /// <summary>
        /// World-space box: minimum and maximum corners.
        /// </summary>
        internal abstract void Bounds(out Vector3 min, out Vector3 max);
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal override void Bounds(out Vector3 min, out Vector3 max)
        {
            Vector3 c = transform.position;
            Vector3 s = Vector3.Scale(transform.lossyScale, size) / 2;
            Quaternion q = transform.rotation;
            Vector3 ex = q * new Vector3(s.x, 0, 0), ey = q * new Vector3(0, s.y, 0), ez = q * new Vector3(0, 0, s.z);
            Vector3 h = new Vector3(Math.Abs(ex.x) + Math.Abs(ey.x) + Math.Abs(ez.x), Math.Abs(ex.y) + Math.Abs(ey.y) + Math.Abs(ez.y), Math.Abs(ex.z) + Math.Abs(ey.z) + Math.Abs(ez.z));
            min = c - h;
            max = c + h;
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            }
        }

        internal override void Bounds(out Vector3 min, out Vector3 max)
        {
            float r = WorldRadius;
            min = transform.position - new Vector3(r, r, r);
            max = transform.position + new Vector3(r, r, r);
        }
    }

    /// <summary>
    /// Taken as a unit box around the object.
    /// </summary>
    public class MeshCollider : BoxCollider
    {
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        internal readonly HashSet<Collider> contacts = new HashSet<Collider>();

        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity += force;
        }
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics
    {
        const float Gravity = -9.81f;
        const float Touch = 0.01f;
        static readonly HashSet<KeyValuePair<Collider, Collider>> overlaps = new HashSet<KeyValuePair<Collider, Collider>>();

        internal static void Clear() { overlaps.Clear(); }

        static List<Collider> Colliders()
        {
            return Object.FindObjectsOfType<Collider>().Where(c => c.Active).ToList();
        }

        /// <summary>
        /// One fixed step: bodies move, rest on the colliders under them, and lose contacts they left; triggers
        /// report what starts or stops overlapping them.
        /// </summary>
        internal static void Simulate(float dt)
        {
            List<Collider> all = Colliders();
            // Every Rigidbody found gets gravity; there is no useGravity or isKinematic check as
            // Unity has.
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            {
                body.velocity += new Vector3(0, Gravity * dt, 0);
                var sphere = body.GetComponent<SphereCollider>();
                // Only a sphere collider gives the body a radius; with a box collider or none, its
                // pivot point is what rests on surfaces.
                float r = sphere != null ? sphere.WorldRadius : 0;
                float bottomBefore = body.transform.position.y - r;
                body.transform.position += body.velocity * dt;
                Vector3 p = body.transform.position;
                var touching = new HashSet<Collider>();
                foreach (Collider c in all)
                {
                    // Triggers and sphere colliders never hold a body up, and the test below only
                    // catches a bottom coming down onto a box top; sideways or upward contacts
                    // pass through, unlike Unity's solver.
                    if (c.isTrigger || c.gameObject == body.gameObject || c is SphereCollider)
                        continue;
                    c.Bounds(out Vector3 min, out Vector3 max);
                    if (p.x < min.x - 1e-4f || p.x > max.x + 1e-4f || p.z < min.z - 1e-4f || p.z > max.z + 1e-4f)
                        continue;
                    float bottom = p.y - r;
                    if (bottomBefore >= max.y - Touch && bottom <= max.y + Touch)
                    {
                        touching.Add(c);
                        if (bottom < max.y)
                        {
                            p.y = max.y + r;
                            body.transform.position = p;
                        }
                        if (body.velocity.y < 0)
                            body.velocity = new Vector3(body.velocity.x, 0, body.velocity.z);
                    }
                }
                foreach (Collider left in body.contacts.Where(c => !touching.Contains(c)).ToList())
                {
                    body.contacts.Remove(left);
                    if (!left.destroyed)
                        Engine.Send(left.gameObject, "OnCollisionExit", new Collision { gameObject = body.gameObject });
                    Engine.Send(body.gameObject, "OnCollisionExit", new Collision { gameObject = left.gameObject });
                }
                // New contacts are recorded silently: no OnCollisionEnter or OnCollisionStay is
                // sent, unlike Unity.
                body.contacts.UnionWith(touching);
            }

            // Trigger pairs are found with no Rigidbody on either object, whereas Unity sends
            // trigger messages only when one side has one; no OnTriggerStay is ever sent.
            var now = new HashSet<KeyValuePair<Collider, Collider>>();
            foreach (Collider trigger in all.Where(c => c.isTrigger))
            {
                trigger.Bounds(out Vector3 tMin, out Vector3 tMax);
                foreach (Collider other in all)
                {
                    if (other.isTrigger || other.gameObject == trigger.gameObject)
                        continue;
                    other.Bounds(out Vector3 oMin, out Vector3 oMax);
                    if (tMin.x < oMax.x && oMin.x < tMax.x && tMin.y < oMax.y && oMin.y < tMax.y && tMin.z < oMax.z && oMin.z < tMax.z)
                        now.Add(new KeyValuePair<Collider, Collider>(trigger, other));
                }
            }
            foreach (var pair in now.Where(p => !overlaps.Contains(p)).ToList())
            {
                Engine.Send(pair.Key.gameObject, "OnTriggerEnter", pair.Value);
                Engine.Send(pair.Value.gameObject, "OnTriggerEnter", pair.Key);
            }
            foreach (var pair in overlaps.Where(p => !now.Contains(p)).ToList())
            {
                if (!pair.Key.Active || !pair.Value.Active)
                    continue;
                Engine.Send(pair.Key.gameObject, "OnTriggerExit", pair.Value);
                Engine.Send(pair.Value.gameObject, "OnTriggerExit", pair.Key);
            }
            overlaps.Clear();
            overlaps.UnionWith(now);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
        {
            // Uses all layers, whereas Unity's default mask, Physics.DefaultRaycastLayers, leaves
            // out the Ignore Raycast layer.
            return Raycast(origin, direction, maxDistance, ~0);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            return Cast(new Ray(origin, direction), maxDistance, layerMask, out RaycastHit hit);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            // Again all layers, Ignore Raycast included, unlike Unity's default mask.
            return Cast(ray, float.PositiveInfinity, ~0, out hitInfo);
        }

        /// <summary>
        /// The nearest collider on the ray's layers; one that holds the origin is not hit.
        /// </summary>
        static bool Cast(Ray ray, float maxDistance, int layerMask, out RaycastHit hitInfo)
        {
            hitInfo = default(RaycastHit);
            float best = maxDistance;
            foreach (Collider c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                    continue;
                c.Bounds(out Vector3 min, out Vector3 max);
                float tNear = 0, tFar = float.PositiveInfinity;
                bool inside = true, miss = false;
                for (int axis = 0; axis < 3 && !miss; axis++)
                {
                    float o = axis == 0 ? ray.origin.x : axis == 1 ? ray.origin.y : ray.origin.z;
                    float d = axis == 0 ? ray.direction.x : axis == 1 ? ray.direction.y : ray.direction.z;
                    float lo = axis == 0 ? min.x : axis == 1 ? min.y : min.z;
                    float hi = axis == 0 ? max.x : axis == 1 ? max.y : max.z;
                    if (o <= lo || o >= hi)
                        inside = false;
                    if (Math.Abs(d) < 1e-9f)
                    {
                        miss = o < lo || o > hi;
                        continue;
                    }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    tNear = Math.Max(tNear, Math.Min(t1, t2));
                    tFar = Math.Min(tFar, Math.Max(t1, t2));
                }
                if (miss || inside || tNear > tFar || tNear > best)
                    continue;
                best = tNear;
                hitInfo = new RaycastHit { collider = c };
            }
            return hitInfo.collider != null;
        }
    }
}
