// Stand-in for the Unity engine's physics, plainly: rigidbodies move by their velocity, forces
// change it, box and sphere colliders report trigger and collision contacts, and rays hit them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        // The Inspector's linear drag: velocity *= 1 - drag * step.
        public float drag;
        public bool isKinematic;
        public bool useGravity = true;

        public void AddForce(Vector3 force) => velocity += force / mass * Time.fixedDeltaTime;
        public void AddRelativeForce(Vector3 force) => AddForce(transform.rotation * force);
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody>() is Rigidbody rb) return rb;
                return null;
            }
        }

        public abstract Bounds bounds { get; }
        internal abstract bool Contains(Vector3 p);

        // Distance along a ray (normalized direction) to where it enters this collider.
        internal abstract bool RayHit(Vector3 origin, Vector3 dir, out float distance);
    }

    // A box around its transform, turned, scaled and moved with it, as in Unity.
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        // The box in its transform's own axes, where InverseTransformPoint puts a world point.
        Bounds Local => new Bounds(center, size);
        internal Vector3 WorldCenter => transform.TransformPoint(center);

        // The box's three half sizes as world vectors.
        internal Vector3[] HalfAxes()
        {
            Vector3 h = Vector3.Scale(size, transform.lossyScale) * 0.5f;
            Quaternion r = transform.rotation;
            return new[] { r * new Vector3(h.x, 0, 0), r * new Vector3(0, h.y, 0), r * new Vector3(0, 0, h.z) };
        }

        // As Unity's: the world-aligned box that encloses the turned one.
        public override Bounds bounds
        {
            get
            {
                Vector3 e = Vector3.zero;
                foreach (var a in HalfAxes()) e += new Vector3(Mathf.Abs(a.x), Mathf.Abs(a.y), Mathf.Abs(a.z));
                return new Bounds(WorldCenter, e * 2f);
            }
        }

        internal override bool Contains(Vector3 p) => Local.Contains(transform.InverseTransformPoint(p));

        // The point of the box nearest to p.
        internal Vector3 Closest(Vector3 p)
        {
            Vector3 l = transform.InverseTransformPoint(p), min = Local.min, max = Local.max;
            return transform.TransformPoint(new Vector3(
                Mathf.Clamp(l.x, min.x, max.x), Mathf.Clamp(l.y, min.y, max.y), Mathf.Clamp(l.z, min.z, max.z)));
        }

        // The ray in the box's own axes; its distances stay the world's, since the map is linear.
        internal override bool RayHit(Vector3 origin, Vector3 worldDir, out float distance)
        {
            Bounds b = Local;
            Vector3 o = transform.InverseTransformPoint(origin), dir = transform.InverseTransformPoint(origin + worldDir) - o;
            float tmin = 0f, tmax = float.MaxValue;
            distance = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(dir[i]) < 1e-8f)
                {
                    if (o[i] < b.min[i] || o[i] > b.max[i]) return false;
                    continue;
                }
                float t1 = (b.min[i] - o[i]) / dir[i], t2 = (b.max[i] - o[i]) / dir[i];
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                tmin = Mathf.Max(tmin, t1);
                tmax = Mathf.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            distance = tmin;
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal Vector3 WorldCenter => transform.TransformPoint(center);
        internal float WorldRadius
        {
            get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); }
        }
        public override Bounds bounds => new Bounds(WorldCenter, Vector3.one * (2f * WorldRadius));
        internal override bool Contains(Vector3 p) => Vector3.Distance(p, WorldCenter) <= WorldRadius;

        internal override bool RayHit(Vector3 origin, Vector3 dir, out float distance)
        {
            Vector3 oc = origin - WorldCenter;
            float b = Vector3.Dot(oc, dir), c = oc.sqrMagnitude - WorldRadius * WorldRadius;
            float disc = b * b - c;
            distance = 0;
            if (disc < 0) return false;
            distance = -b - Mathf.Sqrt(disc);
            return distance >= 0;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        internal static readonly HashSet<(Collider, Collider)> contacts = new();

        static List<Collider> Colliders() =>
            Scene.objects.Where(go => !go.destroyed && go.activeInHierarchy)
                .SelectMany(go => go.components.OfType<Collider>())
                .Where(c => c.enabled && !c.destroyed).ToList();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            float best = float.MaxValue;
            foreach (var c in Colliders())
            {
                if (c.Contains(origin)) continue;
                if (c.RayHit(origin, dir, out float d) && d <= distance && d < best)
                {
                    best = d;
                    hitInfo = new RaycastHit { collider = c, distance = d, point = origin + dir * d };
                }
            }
            return hitInfo.collider != null;
        }

        static bool Overlap(Collider a, Collider b)
        {
            if (a is SphereCollider sa && b is SphereCollider sb)
                return Vector3.Distance(sa.WorldCenter, sb.WorldCenter) <= sa.WorldRadius + sb.WorldRadius;
            if (a is SphereCollider s1) return SphereBox(s1, (BoxCollider)b);
            if (b is SphereCollider s2) return SphereBox(s2, (BoxCollider)a);
            return BoxBox((BoxCollider)a, (BoxCollider)b);
        }

        static bool SphereBox(SphereCollider s, BoxCollider box) =>
            Vector3.Distance(s.WorldCenter, box.Closest(s.WorldCenter)) <= s.WorldRadius;

        // Separating axes: the two boxes' own axes are enough here.
        static bool BoxBox(BoxCollider a, BoxCollider b)
        {
            Vector3[] ha = a.HalfAxes(), hb = b.HalfAxes();
            Vector3 d = b.WorldCenter - a.WorldCenter;
            foreach (var axis in ha.Concat(hb))
            {
                Vector3 n = axis.normalized;
                float reach = ha.Concat(hb).Sum(h => Mathf.Abs(Vector3.Dot(h, n)));
                if (Mathf.Abs(Vector3.Dot(d, n)) > reach) return false;
            }
            return true;
        }

        // One fixed step: bodies move, then overlapping pairs get their enter and exit messages.
        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            foreach (var go in Scene.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy || !(go.GetComponent<Rigidbody>() is Rigidbody rb) || rb.isKinematic) continue;
                if (rb.useGravity) rb.velocity += gravity * dt;
                rb.velocity *= Mathf.Clamp01(1f - rb.drag * dt);
                // Bodies move by velocity alone, so overlapping non-trigger colliders are never
                // pushed apart or bounced, unlike with Unity's collision response.
                rb.transform.position += rb.velocity * dt;
            }

            var cols = Colliders();
            var bodies = cols.Select(c => c.attachedRigidbody).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    // A kinematic body against a collider with no rigidbody still gets collision
                    // messages here, where Unity sends such a pair only trigger messages.
                    if ((ra == null && rb == null) || ra == rb) continue;
                    if (Overlap(a, b)) now.Add((a, b));
                }
            // Only the Enter and Exit phases exist, while Unity also sends OnTriggerStay and
            // OnCollisionStay on every step that a pair stays in contact.
            foreach (var pair in now)
                if (!contacts.Contains(pair)) Notify(pair, "Enter");
            foreach (var pair in contacts.ToArray())
                if (!now.Contains(pair) && pair.Item1 && pair.Item2 && pair.Item1.enabled && pair.Item2.enabled) Notify(pair, "Exit");
            contacts.Clear();
            contacts.UnionWith(now);
        }

        static void Notify((Collider a, Collider b) pair, string phase)
        {
            bool trigger = pair.a.isTrigger || pair.b.isTrigger;
            // Non-trigger pairs get no exit message, unlike Unity, which sends OnCollisionExit.
            if (!trigger && phase == "Exit") return;
            Deliver(pair.a, pair.b, trigger, phase);
            Deliver(pair.b, pair.a, trigger, phase);
        }

        // The message goes to the collider's object and, if different, to its rigidbody's object.
        static void Deliver(Collider self, Collider other, bool trigger, string phase)
        {
            if (!self || !other) return;
            object arg = trigger ? other : (object)new Collision { collider = other };
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
            Scene.Send(self.gameObject, message, arg);
            var rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) Scene.Send(rb.gameObject, message, arg);
        }
    }
}
