// Stand-in for Unity's physics, on box colliders only: rays, overlaps, falling bodies and
// collision messages. Bodies are pushed out along world axes and do not turn. Not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public bool useGravity = true;

        public void AddForce(Vector3 force, ForceMode mode) => velocity += force;
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        /// <summary>A ray from outside the box hits it within maxDistance; from inside it never does.</summary>
        internal bool Ray(Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hit)
        {
            Quaternion toLocal = Quaternion.Inverse(transform.rotation);
            Vector3 o = toLocal * (origin - transform.position) - center, d = toLocal * direction, normal = default;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            hit = default;
            for (int i = 0; i < 3; i++)
            {
                float half = size[i] / 2;
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (Math.Abs(o[i]) > half)
                        return false;
                    continue;
                }
                float t1 = (-half - o[i]) / d[i], t2 = (half - o[i]) / d[i];
                if (Math.Min(t1, t2) > near)
                {
                    near = Math.Min(t1, t2);
                    normal = Vector3.zero;
                    normal[i] = d[i] > 0 ? -1 : 1;
                }
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (near < 0 || near > far || near > maxDistance)
                return false;
            hit = new RaycastHit { point = origin + direction * near, normal = transform.rotation * normal, distance = near, collider = this };
            return true;
        }

        internal bool Touches(Vector3 point, float radius)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (point - transform.position) - center, q = p;
            for (int i = 0; i < 3; i++)
                q[i] = Mathf.Clamp(p[i], -size[i] / 2, size[i] / 2);
            return (p - q).magnitude <= radius;
        }

        /// <summary>The world-axis box around this one, as its middle and half sizes.</summary>
        internal void Bounds(out Vector3 middle, out Vector3 extents)
        {
            Quaternion r = transform.rotation;
            middle = transform.TransformPoint(center);
            extents = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                Vector3 axis = Vector3.zero;
                axis[i] = size[i] / 2;
                axis = r * axis;
                extents += new Vector3(Math.Abs(axis.x), Math.Abs(axis.y), Math.Abs(axis.z));
            }
        }

        /// <summary>How far this box must move along push (a world axis) to leave other; false when apart.</summary>
        internal bool Overlaps(BoxCollider other, out Vector3 push)
        {
            Bounds(out Vector3 a, out Vector3 ea);
            other.Bounds(out Vector3 b, out Vector3 eb);
            push = Vector3.zero;
            float least = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float depth = ea[i] + eb[i] - Math.Abs(a[i] - b[i]);
                if (depth <= 0)
                    return false;
                if (depth < least)
                {
                    least = depth;
                    push = Vector3.zero;
                    push[i] = a[i] >= b[i] ? depth : -depth;
                }
            }
            return true;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Rigidbody rigidbody => collider.attachedRigidbody;
        public Transform transform => rigidbody ? rigidbody.transform : collider.transform;
    }

    public struct ContactPoint
    {
        public Collider otherCollider;
        /// <summary>Points toward the object that receives the message.</summary>
        public Vector3 normal;
    }

    public class Collision : IEnumerable
    {
        public Vector3 relativeVelocity;
        public GameObject gameObject;
        public Transform transform;
        public ContactPoint[] contacts;
        public IEnumerator GetEnumerator() => contacts.GetEnumerator();
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

        static BoxCollider[] Colliders(int layerMask) =>
            Host.Live<BoxCollider>().Where(c => c.enabled && ((1 << c.gameObject.layer) & layerMask) != 0).ToArray();

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Colliders(layerMask))
                if (c.Ray(origin, direction.normalized, maxDistance, out RaycastHit hit))
                    hits.Add(hit);
            return hits.ToArray();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = DefaultRaycastLayers)
        {
            var hits = RaycastAll(origin, direction, maxDistance, layerMask);
            hitInfo = hits.OrderBy(h => h.distance).FirstOrDefault();
            return hits.Length > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask = DefaultRaycastLayers) =>
            RaycastAll(origin, direction, maxDistance, layerMask).Length > 0;

        /// <summary>
        /// Unity's OverlapSphere defaults to all layers; this one always filters with
        /// DefaultRaycastLayers, so colliders on layer 2 are never found.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Colliders(DefaultRaycastLayers).Where(c => c.Touches(position, radius)).ToArray();

        /// <summary>One fixed step: bodies fall and move, then leave the colliders without a body, and
        /// pairs that have just begun to overlap get OnCollisionEnter.</summary>
        internal static void Simulate(float dt)
        {
            var colliders = Colliders(-1);
            var bodies = Host.Live<Rigidbody>().Where(b => !b.isKinematic).ToArray();
            foreach (var b in bodies)
            {
                if (b.useGravity)
                    b.velocity += gravity * dt;
                b.transform.position += b.velocity * dt;
            }
            var now = new HashSet<(BoxCollider, BoxCollider)>();
            var messages = new List<(BoxCollider, Collision)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    BoxCollider a = colliders[i], b = colliders[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    // Pairs of two moving bodies are found and get messages here, but the loop
                    // below pushes bodies only out of colliders with no body, so two bodies pass
                    // through each other, unlike Unity, which separates them.
                    if (ra == rb || !bodies.Contains(ra) && !bodies.Contains(rb) || !a.Overlaps(b, out Vector3 push))
                        continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b)))
                        continue;
                    Vector3 va = ra ? ra.velocity : Vector3.zero, vb = rb ? rb.velocity : Vector3.zero;
                    messages.Add((a, Hit(b, push.normalized, vb - va)));
                    messages.Add((b, Hit(a, -push.normalized, va - vb)));
                }
            touching = now;
            var walls = colliders.Where(c => !c.attachedRigidbody).ToArray();
            foreach (var b in bodies)
                foreach (var own in colliders.Where(c => c.attachedRigidbody == b))
                    foreach (var wall in walls)
                        if (own.Overlaps(wall, out Vector3 push))
                        {
                            b.transform.position += push;
                            // Only the velocity into the wall is removed; the sliding part is kept
                            // in full, with none of the friction that Unity's default physics
                            // material applies.
                            float into = Vector3.Dot(b.velocity, push.normalized);
                            if (into < 0)
                                b.velocity -= push.normalized * into;
                        }
            // Only OnCollisionEnter is ever sent; Unity also sends OnCollisionStay while a pair
            // keeps touching and OnCollisionExit when it parts.
            foreach (var (receiver, collision) in messages)
            {
                receiver.SendMessage("OnCollisionEnter", collision);
                Rigidbody body = receiver.attachedRigidbody;
                if (body && body.gameObject != receiver.gameObject)
                    body.SendMessage("OnCollisionEnter", collision);
            }
        }

        static Collision Hit(BoxCollider other, Vector3 normal, Vector3 relativeVelocity) => new Collision
        {
            relativeVelocity = relativeVelocity,
            gameObject = other.gameObject,
            transform = other.attachedRigidbody ? other.attachedRigidbody.transform : other.transform,
            contacts = new[] { new ContactPoint { otherCollider = other, normal = normal } },
        };

        internal static void Reset() => touching.Clear();
    }
}
