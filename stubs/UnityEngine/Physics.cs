// Stand-in for the game engine's (Unity's) 2D physics: box and circle colliders, Rigidbody2D integration,
// raycasts and overlaps, and the trigger and collision messages. No collision response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Step integrates each Rigidbody2D with explicit Euler steps. Then, for every overlapping pair
    /// where at least one collider has a body and the two bodies differ, it sends trigger enter,
    /// stay and exit messages or collision enter messages. Unlike Unity, OnCollisionStay2D and
    /// OnCollisionExit2D are never sent.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1;
        public float mass = 1;
        public float drag;
        internal Vector2 force;
        internal float torque;
        public void AddForce(Vector2 f) { force += f; }
        public void AddTorque(float t) { torque += t; }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        internal Vector2 Center => transform.position;
        /// <summary>Truly inside: a point on the edge, within Rounding, is outside, as rays from it see it.</summary>
        internal abstract bool Contains(Vector2 p);
        internal const float Rounding = 1e-4f;
        internal abstract bool Overlaps(Vector2 c, float r);
        internal abstract bool Overlaps(Collider2D other);
        /// <summary>Distance along dir to the shape's edge, or -1; 0 when the origin is inside.</summary>
        internal abstract float Cast(Vector2 o, Vector2 dir, out Vector2 normal);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal Vector2 Half { get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2); } }
        internal override bool Contains(Vector2 p) { Vector2 c = Center, h = Half; return Math.Abs(p.x - c.x) < h.x - Rounding && Math.Abs(p.y - c.y) < h.y - Rounding; }
        internal override bool Overlaps(Vector2 p, float r)
        {
            Vector2 c = Center, h = Half;
            Vector2 q = new Vector2(Mathf.Clamp(p.x, c.x - h.x, c.x + h.x), Mathf.Clamp(p.y, c.y - h.y, c.y + h.y));
            return Vector2.Distance(p, q) <= r;
        }
        internal override bool Overlaps(Collider2D other)
        {
            if (other is CircleCollider2D circle) return Overlaps(circle.Center, circle.Radius);
            var box = (BoxCollider2D)other;
            Vector2 a = Center, b = box.Center, ha = Half, hb = box.Half;
            return Math.Abs(a.x - b.x) <= ha.x + hb.x && Math.Abs(a.y - b.y) <= ha.y + hb.y;
        }
        internal override float Cast(Vector2 o, Vector2 d, out Vector2 normal)
        {
            normal = -d;
            if (Contains(o)) return 0;
            Vector2 c = Center, h = Half;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            Vector2 n = Vector2.zero;
            for (int axis = 0; axis < 2; axis++)
            {
                float oa = axis == 0 ? o.x : o.y, da = axis == 0 ? d.x : d.y, lo = (axis == 0 ? c.x - h.x : c.y - h.y), hi = (axis == 0 ? c.x + h.x : c.y + h.y);
                if (Math.Abs(da) < 1e-8f)
                {
                    if (oa < lo || oa > hi) return -1;
                    continue;
                }
                float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
                float near = Math.Min(t1, t2), far = Math.Max(t1, t2);
                if (near > tmin)
                {
                    tmin = near;
                    n = axis == 0 ? new Vector2(da > 0 ? -1 : 1, 0) : new Vector2(0, da > 0 ? -1 : 1);
                }
                tmax = Math.Min(tmax, far);
            }
            if (tmin > tmax || tmax < 0 || tmin < -Rounding) return -1;
            normal = n;
            return Math.Max(tmin, 0);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float Radius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
        internal override bool Contains(Vector2 p) => Vector2.Distance(p, Center) < Radius - Rounding;
        internal override bool Overlaps(Vector2 p, float r) => Vector2.Distance(p, Center) <= Radius + r;
        internal override bool Overlaps(Collider2D other) => other is CircleCollider2D c ? Overlaps(c.Center, c.Radius) : other.Overlaps(Center, Radius);
        internal override float Cast(Vector2 o, Vector2 d, out Vector2 normal)
        {
            normal = -d;
            if (Contains(o)) return 0;
            Vector2 m = o - Center;
            float b = Vector2.Dot(m, d), c = Vector2.Dot(m, m) - Radius * Radius, disc = b * b - c;
            if (disc < 0) return -1;
            float t = -b - (float)Math.Sqrt(disc);
            if (t < -Rounding) return -1;
            normal = (o + d * t - Center).normalized;
            return Math.Max(t, 0);
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point, normal;
        public float distance;
        public Transform transform => collider == null ? null : collider.transform;
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }

    /// <summary>
    /// This is an empty struct here, while Unity's RaycastHit carries point, normal, distance and
    /// collider.
    /// </summary>
    public struct RaycastHit { }

    /// <summary>
    /// Only the other collider is carried, while Unity's Collision2D also gives contacts and
    /// relative velocity.
    /// </summary>
    public class Collision2D
    {
        public Collider2D collider;
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        internal const int DefaultRaycastLayers = ~4;
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static List<Collider2D> Colliders(int mask) =>
            UnityEngine.Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled && (mask & 1 << c.gameObject.layer) != 0).ToList();

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var best = new RaycastHit2D { distance = float.PositiveInfinity };
            Vector2 d = direction.normalized;
            foreach (Collider2D c in Colliders(layerMask))
            {
                if (d == Vector2.zero)
                {
                    if (c.Contains(origin)) return new RaycastHit2D { collider = c, point = origin };
                    continue;
                }
                float t = c.Cast(origin, d, out Vector2 n);
                if (t >= 0 && t <= distance && t < best.distance) best = new RaycastHit2D { collider = c, distance = t, point = origin + d * t, normal = n };
            }
            return best.collider == null ? new RaycastHit2D() : best;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers) =>
            Colliders(layerMask).Where(c => c.Overlaps(point, radius)).ToArray();

        internal static void Step(float dt)
        {
            foreach (Rigidbody2D rb in UnityEngine.Object.FindObjectsOfType<Rigidbody2D>())
            {
                rb.velocity += (rb.force / rb.mass + gravity * rb.gravityScale) * dt;
                rb.velocity *= 1 / (1 + rb.drag * dt);
                // Torque is divided by mass here, whereas Unity divides it by the body's
                // rotational inertia.
                rb.angularVelocity += rb.torque / rb.mass * Mathf.Rad2Deg * dt;
                rb.transform.position += (Vector3)(rb.velocity * dt);
                rb.transform.rotation = Quaternion.Euler(0, 0, rb.angularVelocity * dt) * rb.transform.rotation;
                rb.force = Vector2.zero;
                rb.torque = 0;
            }
            List<Collider2D> all = Colliders(~0);
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (ra == null && rb == null || ra == rb || !a.Overlaps(b)) continue;
                    now.Add((a, b));
                }
            }
            foreach (var (a, b) in now)
            {
                bool trigger = a.isTrigger || b.isTrigger, was = touching.Contains((a, b));
                if (trigger) Both(a, b, was ? "OnTriggerStay2D" : "OnTriggerEnter2D");
                else if (!was) Both(a, b, "OnCollisionEnter2D");
            }
            foreach (var (a, b) in touching.Where(p => !now.Contains(p) && p.Item1 && p.Item2).ToList())
            {
                if (a.isTrigger || b.isTrigger) Both(a, b, "OnTriggerExit2D");
            }
            touching = now;
        }

        static void Both(Collider2D a, Collider2D b, string message)
        {
            Tell(a, b, message);
            if (a && b) Tell(b, a, message);
        }

        static void Tell(Collider2D self, Collider2D other, string message)
        {
            object arg = message.StartsWith("OnCollision") ? new Collision2D { collider = other } : (object)other;
            Engine.Send(self.gameObject, message, new[] { arg }, false);
            Rigidbody2D rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) Engine.Send(rb.gameObject, message, new[] { arg }, false);
        }
    }
}
