// Stand-in for Unity's physics, plain: rigidbodies move by their velocity (no gravity), spheres bounce off enabled
// box colliders (reflection, pushed out), triggers report colliders that start overlapping them; OnCollisionEnter and
// OnTriggerEnter go to both objects; raycasts test the bounds of enabled colliders of the masked layers (the game's
// masks hold only boxes). Boxes are axis-aligned (size times lossy scale, rotation ignored). Motion runs in steps
// small enough that a ball never passes a block.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class PhysicMaterial : Object { }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public bool isKinematic;
        // A force over one fixed step.
        public void AddForce(Vector3 force) { velocity += force / mass * Time.fixedDeltaTime; }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public PhysicMaterial material;
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        internal virtual void Bounds(out Vector3 min, out Vector3 max) { min = max = transform.position; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override void Bounds(out Vector3 min, out Vector3 max)
        {
            Vector3 s = transform.lossyScale;
            Vector3 half = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) / 2;
            Vector3 c = transform.TransformPoint(center);
            min = c - half; max = c + half;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
        internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
        internal override void Bounds(out Vector3 min, out Vector3 max)
        {
            Vector3 r = Vector3.one * WorldRadius;
            min = WorldCenter - r; max = WorldCenter + r;
        }
    }

    public class Collision
    {
        /// <summary>
        /// Only the other collider is carried here; Unity's Collision also gives contacts, impulse
        /// and relativeVelocity.
        /// </summary>
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }
    public class Collision2D { public GameObject gameObject { get; internal set; } }
    public class Collider2D : Behaviour { }

    public static class Physics
    {
        const float Step = 0.05f;
        static HashSet<(Collider, Collider)> sTouching = new HashSet<(Collider, Collider)>();

        static List<Collider> Colliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (GameObject go in Engine.AllSceneObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.mComponents)
                        if (c is Collider col && col.enabled && !c.mDestroyed) list.Add(col);
            return list;
        }

        internal static void Simulate(float dt)
        {
            if (dt <= 0) return;
            List<Collider> all = Colliders().Where(c => !Engine.PendingDestroy(c.gameObject)).ToList();
            List<Rigidbody> bodies = all.Select(c => c.attachedRigidbody).Where(b => b != null && !b.isKinematic).Distinct().ToList();
            float fastest = bodies.Count == 0 ? 0 : bodies.Max(b => b.velocity.magnitude);
            int steps = Math.Max(1, Math.Min(400, (int)Math.Ceiling(fastest * dt / Step)));
            float h = dt / steps;
            for (int i = 0; i < steps; i++)
            {
                foreach (Rigidbody b in bodies) if (!b.mDestroyed) b.transform.position += b.velocity * h;
                foreach (Collider c in all)
                {
                    if (!(c is SphereCollider s) || s.isTrigger || s.attachedRigidbody == null || !s.enabled) continue;
                    foreach (Collider o in all)
                        if (o is BoxCollider box && !box.isTrigger && box.enabled && !ReferenceEquals(box.gameObject, s.gameObject)) Bounce(s, box);
                }
                Triggers(all);
            }
        }

        static void Bounce(SphereCollider s, BoxCollider box)
        {
            box.Bounds(out Vector3 min, out Vector3 max);
            Vector3 c = s.WorldCenter;
            float r = s.WorldRadius;
            Vector3 closest = new Vector3(Mathf.Clamp(c.x, min.x, max.x), Mathf.Clamp(c.y, min.y, max.y), Mathf.Clamp(c.z, min.z, max.z));
            Vector3 d = c - closest;
            var pair = (s as Collider, box as Collider);
            // When the sphere stops touching the box, the pair is just dropped; no OnCollisionExit
            // or OnCollisionStay is sent, unlike Unity.
            if (d.sqrMagnitude >= r * r) { sTouching.Remove(pair); return; }
            Vector3 n;
            if (d.sqrMagnitude > 1E-12f) n = d.normalized;
            else
            {
                // The centre is inside the box: out along the axis of least penetration.
                float[] pen = { c.x - min.x, max.x - c.x, c.z - min.z, max.z - c.z };
                int k = Array.IndexOf(pen, pen.Min());
                n = k == 0 ? Vector3.left : k == 1 ? Vector3.right : k == 2 ? Vector3.back : Vector3.forward;
                closest = k == 0 ? new Vector3(min.x, c.y, c.z) : k == 1 ? new Vector3(max.x, c.y, c.z) : k == 2 ? new Vector3(c.x, c.y, min.z) : new Vector3(c.x, c.y, max.z);
            }
            Rigidbody body = s.attachedRigidbody;
            body.transform.position += closest + n * r - c;
            float vn = Vector3.Dot(body.velocity, n);
            // The normal part of the velocity is flipped whole and the collider's material is
            // ignored; Unity scales the bounce by the PhysicMaterial's bounciness and applies
            // friction.
            if (vn < 0) body.velocity -= 2 * vn * n;
            if (sTouching.Add(pair))
            {
                Send(s.gameObject, "OnCollisionEnter", new Collision { collider = box });
                Send(box.gameObject, "OnCollisionEnter", new Collision { collider = s });
            }
        }

        static void Triggers(List<Collider> all)
        {
            List<Collider> live = all.Where(c => !c.mDestroyed && c.enabled && c.gameObject.activeInHierarchy).ToList();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            foreach (Collider t in live)
            {
                if (!t.isTrigger) continue;
                foreach (Collider o in live)
                {
                    if (ReferenceEquals(o, t) || ReferenceEquals(o.gameObject, t.gameObject) || (o.isTrigger && o.GetInstanceID() < t.GetInstanceID())) continue;
                    // Any two overlapping colliders count here, with no Rigidbody needed on
                    // either, and only the enter message is sent; Unity needs a Rigidbody on one
                    // of them and also sends OnTriggerStay and OnTriggerExit.
                    if (!Overlap(t, o)) continue;
                    var key = (t, o);
                    now.Add(key);
                    if (!sTriggering.Contains(key))
                    {
                        Send(t.gameObject, "OnTriggerEnter", o);
                        Send(o.gameObject, "OnTriggerEnter", t);
                    }
                }
            }
            sTriggering = now;
        }
        static HashSet<(Collider, Collider)> sTriggering = new HashSet<(Collider, Collider)>();

        static bool Overlap(Collider a, Collider b)
        {
            if (a is SphereCollider || b is SphereCollider)
            {
                SphereCollider s = (a as SphereCollider) ?? (SphereCollider)b;
                Collider o = ReferenceEquals(s, a) ? b : a;
                o.Bounds(out Vector3 mn, out Vector3 mx);
                Vector3 c = s.WorldCenter;
                Vector3 p = new Vector3(Mathf.Clamp(c.x, mn.x, mx.x), Mathf.Clamp(c.y, mn.y, mx.y), Mathf.Clamp(c.z, mn.z, mx.z));
                return (c - p).sqrMagnitude < s.WorldRadius * s.WorldRadius;
            }
            a.Bounds(out Vector3 amin, out Vector3 amax);
            b.Bounds(out Vector3 bmin, out Vector3 bmax);
            return amin.x < bmax.x && bmin.x < amax.x && amin.y <= bmax.y && bmin.y <= amax.y && amin.z < bmax.z && bmin.z < amax.z;
        }

        static void Send(GameObject go, string message, object arg) { go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver); }

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
            hit = hits.Length > 0 ? hits[0] : default(RaycastHit);
            return hits.Length > 0;
        }

        // Hits nearest first.
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (Intersect(ray, c, out float t, out Vector3 normal) && t <= maxDistance)
                    hits.Add(new RaycastHit { collider = c, distance = t, point = ray.GetPoint(t), normal = normal });
            }
            // Unity does not guarantee any order for RaycastAll hits; this stub sorts them.
            return hits.OrderBy(h => h.distance).ToArray();
        }

        static bool Intersect(Ray ray, Collider c, out float t, out Vector3 normal)
        {
            t = 0; normal = Vector3.zero;
            Vector3 o = ray.origin, d = ray.direction;
            c.Bounds(out Vector3 min, out Vector3 max);
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
            int axis = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1E-9f)
                {
                    if (os[i] < mins[i] || os[i] > maxs[i]) return false;
                    continue;
                }
                float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
                if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
                if (t1 > tmin) { tmin = t1; axis = i; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (tmax < 0) return false;
            // A ray that starts inside a box hits it at distance 0; Unity's raycasts do not detect
            // a collider that contains the ray's origin.
            t = Math.Max(0, tmin);
            float sign = -Math.Sign(ds[axis]);
            normal = axis == 0 ? new Vector3(sign, 0, 0) : axis == 1 ? new Vector3(0, sign, 0) : new Vector3(0, 0, sign);
            return true;
        }
    }
}
