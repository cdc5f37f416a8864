// Stand-in for the Unity engine (plain replacement so the project's code runs): colliders, rigidbodies, raycasts, collisions.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unity's ForceMode also has VelocityChange (value 2), which this stub leaves out, so the
    /// default branch of AddForce, which adds the vector straight to velocity, is reached only
    /// through a cast integer.
    /// </summary>
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1 }
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public struct Ray
    {
        Vector3 o, d;
        public Ray(Vector3 origin, Vector3 direction) { o = origin; d = direction.normalized; }
        public Vector3 origin { get { return o; } set { o = value; } }
        public Vector3 direction { get { return d; } set { d = value.normalized; } }
        public override string ToString() { return "Origin: " + o + ", Dir: " + d; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
    }

    /// <summary>
    /// This stub's Collision carries only gameObject and contacts, while Unity's Collision also
    /// exposes collider, rigidbody, transform, relativeVelocity and impulse.
    /// </summary>
    public class Collision
    {
        internal Collider other;
        public ContactPoint[] contacts { get; internal set; }
        public GameObject gameObject { get { return other.gameObject; } }
    }

    public class Collider : Component
    {
        bool enabledValue = true;
        public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
        public bool isTrigger;
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        internal bool Live { get { return Alive(this) && enabledValue && gameObject.activeInHierarchy; } }
        // ray in world space, returns distance along the (unit) direction or -1, with the world normal
        internal virtual float Intersect(Vector3 o, Vector3 d, out Vector3 normal) { normal = Vector3.zero; return -1; }
        internal virtual float Extent { get { return 0f; } }
        internal virtual Vector3 Center { get { return transform.position; } }
        internal virtual Vector3 ClosestPoint(Vector3 p) { return transform.position; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero, size = Vector3.one;
        internal override Vector3 Center { get { return transform.TransformPoint(center); } }
        internal override float Extent { get { var s = Vector3.Scale(size, transform.lossyScale) * 0.5f; return Mathf.Min(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)); } }
        internal override float Intersect(Vector3 o, Vector3 d, out Vector3 normal)
        {
            normal = Vector3.zero;
            // work in the box's local space (scale included), slab test
            var lo = transform.InverseTransformPoint(o) - center;
            var ld = transform.InverseTransformPoint(o + d) - center - lo;
            var h = size * 0.5f;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity; int axis = -1; float sign = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ld[i]) < 1e-9f) { if (lo[i] < -h[i] || lo[i] > h[i]) return -1; continue; }
                float t1 = (-h[i] - lo[i]) / ld[i], t2 = (h[i] - lo[i]) / ld[i];
                float s = -1;
                if (t1 > t2) { var tt = t1; t1 = t2; t2 = tt; s = 1; }
                if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return -1;
            }
            if (tmax < 0) return -1;
            float t = tmin;
            if (t < 0) return -1; // as in Unity, a ray starting inside a collider does not hit it
            var ln = Vector3.zero; ln[axis] = sign;
            var sc = transform.lossyScale;
            normal = (transform.rotation * new Vector3(ln.x / NZ(sc.x), ln.y / NZ(sc.y), ln.z / NZ(sc.z))).normalized;
            // distance is measured in world units since ld maps the unit world direction
            return t;
        }
        static float NZ(float f) { return Math.Abs(f) < 1e-9f ? 1e-9f : f; }
        internal override Vector3 ClosestPoint(Vector3 p)
        {
            var l = transform.InverseTransformPoint(p) - center; var h = size * 0.5f;
            l = new Vector3(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y), Mathf.Clamp(l.z, -h.z, h.z));
            return transform.TransformPoint(l + center);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        internal override Vector3 Center { get { return transform.TransformPoint(center); } }
        internal float WorldRadius { get { var s = transform.lossyScale; return radius * Mathf.Max(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)); } }
        internal override float Extent { get { return WorldRadius; } }
        internal override float Intersect(Vector3 o, Vector3 d, out Vector3 normal)
        {
            normal = Vector3.zero;
            var c = Center; float r = WorldRadius;
            var m = o - c; float b = Vector3.Dot(m, d), cc = Vector3.Dot(m, m) - r * r;
            if (cc > 0 && b > 0) return -1;
            float disc = b * b - cc;
            if (disc < 0) return -1;
            float t = -b - (float)Math.Sqrt(disc);
            if (t < 0) return -1;
            normal = (o + d * t - c).normalized;
            return t;
        }
        internal override Vector3 ClosestPoint(Vector3 p) { var c = Center; var v = p - c; var r = WorldRadius; return v.magnitude <= r ? p : c + v.normalized * r; }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f, drag;
        public bool isKinematic, useGravity = true, detectCollisions = true;
        internal Vector3 force;
        internal readonly HashSet<Collider> touching = new HashSet<Collider>();
        public void AddForce(Vector3 f) { AddForce(f, ForceMode.Force); }
        public void AddForce(Vector3 f, ForceMode mode)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: force += f / Math.Max(mass, 1e-6f); break;
                case ForceMode.Acceleration: force += f; break;
                case ForceMode.Impulse: velocity += f / Math.Max(mass, 1e-6f); break;
                default: velocity += f; break;
            }
        }
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier) { AddExplosionForce(explosionForce, explosionPosition, explosionRadius, upwardsModifier, ForceMode.Force); }
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
        {
            var p = transform.position;
            var from = explosionPosition - Vector3.up * upwardsModifier;
            var dir = p - from; float dist = (p - explosionPosition).magnitude;
            if (explosionRadius > 0 && dist > explosionRadius) return;
            float k = explosionRadius > 0 ? 1f - dist / explosionRadius : 1f;
            if (dir.sqrMagnitude < 1e-12f) dir = Vector3.up;
            AddForce(dir.normalized * explosionForce * k, mode);
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        public static bool queriesHitTriggers = true;

        static IEnumerable<Collider> Live(int mask)
        {
            foreach (var c in EngineHost.components)
                if (c is Collider col && col.Live && ((1 << col.gameObject.layer) & mask) != 0) yield return col;
        }
        static bool Cast(Vector3 origin, Vector3 dir, out RaycastHit hit, float maxDistance, int mask, QueryTriggerInteraction q, Func<Collider, bool> skip)
        {
            hit = new RaycastHit();
            var d = dir.normalized;
            if (d.sqrMagnitude < 1e-12f) return false;
            bool triggers = q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            float best = float.PositiveInfinity;
            foreach (var c in Live(mask))
            {
                if ((!triggers && c.isTrigger) || (skip != null && skip(c))) continue;
                var t = c.Intersect(origin, d, out var n);
                if (t >= 0 && t <= maxDistance && t < best) { best = t; hit = new RaycastHit { point = origin + d * t, normal = n, distance = t, collider = c }; }
            }
            return best < float.PositiveInfinity;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Cast(origin, direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal, null); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return Cast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal, null); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray.origin, ray.direction, out hitInfo); }
        public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, AllLayers); }
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            // This stub returns trigger colliders whatever queriesHitTriggers is set to, whereas
            // Unity's OverlapSphere defaults to QueryTriggerInteraction.UseGlobal and so follows
            // that setting.
            return Live(layerMask).Where(c => (c.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
        }

        // rigidbody motion for one frame: forces and gravity integrated, the path swept with a ray, OnCollisionEnter on both sides
        internal static void Simulate(float dt)
        {
            // Unlike Unity, this stub sweeps only the first enabled non-trigger collider of each
            // body, passes through triggers without sending OnTriggerEnter, and never sends
            // OnCollisionStay or OnCollisionExit.
            foreach (var rb in EngineHost.components.OfType<Rigidbody>().ToArray())
            {
                if (!Object.Alive(rb) || !rb.gameObject.activeInHierarchy) continue;
                if (rb.isKinematic) { rb.force = Vector3.zero; rb.touching.Clear(); continue; }
                var acc = rb.force + (rb.useGravity ? gravity : Vector3.zero);
                rb.force = Vector3.zero;
                rb.velocity += acc * dt;
                if (rb.drag > 0) rb.velocity *= Math.Max(0f, 1f - rb.drag * dt);
                var disp = rb.velocity * dt;
                float len = disp.magnitude;
                var own = rb.GetComponentsInChildren<Collider>().Where(c => c.Live && !c.isTrigger).ToArray();
                var self = new HashSet<Collider>(rb.GetComponentsInChildren<Collider>(true));
                var nowTouching = new HashSet<Collider>();
                if (len > 1e-7f && own.Length > 0 && rb.detectCollisions)
                {
                    var mine = own[0];
                    var dir = disp / len;
                    float ext = mine.Extent;
                    var start = mine.Center;
                    if (Cast(start, dir, out var hit, len + ext, AllLayers, QueryTriggerInteraction.Ignore, c => self.Contains(c)))
                    {
                        float travel = Math.Max(0f, hit.distance - ext);
                        rb.transform.position += dir * travel;
                        var other = hit.collider;
                        // the body stops against the surface (velocity into the normal removed)
                        var into = Vector3.Dot(rb.velocity, hit.normal);
                        if (into < 0) rb.velocity -= hit.normal * into;
                        nowTouching.Add(other);
                        if (!rb.touching.Contains(other)) SendCollision(mine, other, hit.point, hit.normal);
                    }
                    else rb.transform.position += disp;
                }
                else rb.transform.position += disp;
                rb.touching.Clear();
                foreach (var c in nowTouching) rb.touching.Add(c);
            }
        }
        static void SendCollision(Collider mine, Collider other, Vector3 point, Vector3 normal)
        {
            var a = new Collision { other = other, contacts = new[] { new ContactPoint { point = point, normal = normal } } };
            var b = new Collision { other = mine, contacts = new[] { new ContactPoint { point = point, normal = -normal } } };
            Notify(mine, a);
            Notify(other, b);
        }
        static void Notify(Collider c, Collision col)
        {
            if (!Object.Alive(c)) return;
            var target = c.attachedRigidbody != null ? c.attachedRigidbody.gameObject : c.gameObject;
            foreach (var mb in target.GetComponents<MonoBehaviour>()) if (mb.enabledCalled || mb.awoken) Messages.Send(mb, "OnCollisionEnter", col);
        }
    }
}
