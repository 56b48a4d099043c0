// Stand-in for the engine's 2D physics: colliders and bodies hold their values; trigger/collision messages and queries come from the colliders' world bounds, with no contact solving.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    [Flags] internal enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezePosition = 3, FreezeAll = 7 }

    /// <summary>A mask of layers (bit n = layer n). Layers 0, 1, 2, 4 and 5 have the engine's built-in names; the player may name others.</summary>
    public struct LayerMask
    {
        static readonly string[] names = new string[32];
        static LayerMask() { names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI"; }
        int m_Mask;
        /// <summary>
        /// Only the five built-in names resolve here, so any user layer name gives -1, while the
        /// engine also resolves names defined in the project's tag and layer settings.
        /// </summary>
        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
    }

    public sealed class Rigidbody2D : Component
    {
        Vector2? m_movePosition;
        float? m_moveRotation;
        public RigidbodyType2D bodyType { get; set; }
        internal bool simulated { get; set; } = true;
        internal Vector2 velocity { get; set; }
        internal float angularVelocity { get; set; }
        internal float drag { get; set; }
        internal float angularDrag { get; set; } = 0.05f;
        internal float gravityScale { get; set; } = 1f;
        internal RigidbodyConstraints2D constraints { get; set; }
        internal bool freezeRotation { get => (constraints & RigidbodyConstraints2D.FreezeRotation) != 0; set => constraints = value ? constraints | RigidbodyConstraints2D.FreezeRotation : constraints & ~RigidbodyConstraints2D.FreezeRotation; }
        bool asleep;
        internal Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
        internal float rotation { get => transform.eulerAngles.z; set => transform.rotation = Quaternion.Euler(0f, 0f, value); }

        /// <summary>Moves the body one step: MovePosition/MoveRotation targets, else velocity (with gravity when dynamic).</summary>
        internal void Step(float dt)
        {
            if (!simulated || bodyType == RigidbodyType2D.Static) { m_movePosition = null; m_moveRotation = null; return; }
            if (bodyType == RigidbodyType2D.Dynamic && !asleep)
            {
                velocity += Physics2D.gravity * gravityScale * dt;
                if (drag > 0f) velocity *= 1f / (1f + dt * drag);
                if (angularDrag > 0f) angularVelocity *= 1f / (1f + dt * angularDrag);
            }
            Vector2 v = velocity;
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0f;
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0f;
            if (m_movePosition.HasValue) { position = m_movePosition.Value; m_movePosition = null; }
            else if (v != Vector2.zero && !asleep) position += v * dt;
            if (m_moveRotation.HasValue) { rotation = m_moveRotation.Value; m_moveRotation = null; }
            else if (angularVelocity != 0f && !freezeRotation && !asleep) rotation += angularVelocity * dt;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        internal Rigidbody2D attachedRigidbody
        {
            get { for (var t = transform; t != null; t = t.parent) { var rb = t.GetComponent<Rigidbody2D>(); if (rb != null) return rb; } return null; }
        }
        internal bool Live => enabled && gameObject != null && gameObject.activeInHierarchy && !destroyed;
        protected Vector3 Scale => transform.lossyScale;

        /// <summary>The collider's world box (rotation taken into account by boxing the rotated shape).</summary>
        internal Bounds bounds
        {
            get
            {
                var pts = WorldOutline();
                if (pts.Length == 0) return new Bounds(transform.position, Vector3.zero);
                var b = new Bounds(pts[0], Vector3.zero);
                foreach (var p in pts) b.Encapsulate(p);
                return b;
            }
        }
        /// <summary>The shape's outline in world space (a circle gives its box).</summary>
        internal abstract Vector3[] WorldOutline();
        internal virtual bool ContainsPoint(Vector2 p) => PolygonContains(WorldOutline(), p);
        internal virtual bool Circle(out Vector2 center, out float radius) { center = default(Vector2); radius = 0f; return false; }

        internal static bool PolygonContains(Vector3[] poly, Vector2 p)
        {
            if (poly.Length < 3) return false;
            bool inside = false;
            for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
                if ((poly[i].y > p.y) != (poly[j].y > p.y) && p.x < (poly[j].x - poly[i].x) * (p.y - poly[i].y) / (poly[j].y - poly[i].y) + poly[i].x)
                    inside = !inside;
            return inside;
        }
        internal Vector3[] Local(params Vector2[] pts) => pts.Select(p => transform.TransformPoint(new Vector3(p.x + offset.x, p.y + offset.y, 0f))).ToArray();
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override Vector3[] WorldOutline()
        {
            Vector2 h = size * 0.5f;
            return Local(new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), new Vector2(h.x, h.y), new Vector2(-h.x, h.y));
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal override bool Circle(out Vector2 center, out float r)
        {
            center = transform.TransformPoint(new Vector3(offset.x, offset.y, 0f));
            Vector3 s = Scale;
            r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            return true;
        }
        internal override Vector3[] WorldOutline()
        {
            Circle(out Vector2 c, out float r);
            return new Vector3[] { new Vector2(c.x - r, c.y - r), new Vector2(c.x + r, c.y - r), new Vector2(c.x + r, c.y + r), new Vector2(c.x - r, c.y + r) };
        }
        internal override bool ContainsPoint(Vector2 p) { Circle(out Vector2 c, out float r); return (p - c).sqrMagnitude <= r * r; }
    }


    internal struct ContactPoint2D
    {
        internal Vector2 m_Point, m_Normal, m_RelativeVelocity;
        internal Collider2D m_Collider, m_OtherCollider;
        public Vector2 point => m_Point;
        public Vector2 normal => m_Normal;
        public Collider2D collider => m_Collider;
        internal Rigidbody2D rigidbody => m_Collider?.attachedRigidbody;
        /// <summary>
        /// Always true here, while the engine reports false for a contact whose collision response
        /// an effector or script has disabled.
        /// </summary>
        public bool enabled => true;
    }

    public class Collision2D
    {
        internal Collider2D m_Collider, m_OtherCollider;
        internal ContactPoint2D[] m_Contacts = new ContactPoint2D[0];
        internal Vector2 m_RelativeVelocity;
        internal Rigidbody2D rigidbody => m_Collider?.attachedRigidbody;
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : m_Collider?.gameObject;
    }

    internal struct RaycastHit2D
    {
        internal Vector2 m_Centroid, m_Point, m_Normal;
        internal float m_Distance, m_Fraction;
        internal Collider2D m_Collider;
        internal float distance { get => m_Distance; set => m_Distance = value; }
        internal Rigidbody2D rigidbody => m_Collider?.attachedRigidbody;
    }

    /// <summary>2D physics. <see cref="Simulate"/> steps it: bodies move by their velocity, then overlapping colliders
    /// (one with a Rigidbody2D, unless <see cref="requireRigidbody"/> is false) get OnTrigger*2D / OnCollision*2D messages.</summary>
    public static class Physics2D
    {
        internal const int DefaultRaycastLayers = -5;
        internal static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
        internal static bool queriesHitTriggers { get; set; } = true;
        internal static bool queriesStartInColliders { get; set; } = true;
        internal static bool callbacksOnDisable { get; set; } = true;
        public static bool autoSimulation { get; set; } = true;
        /// <summary>When true (the engine's rule), a pair makes contact only if one of its colliders has a Rigidbody2D.</summary>
        internal static bool requireRigidbody { get; set; } = true;

        static readonly int[] ignoreMask = new int[32];
        internal static bool GetIgnoreLayerCollision(int layer1, int layer2) => (ignoreMask[layer1] & (1 << layer2)) != 0;

        /// <summary>Pairs compared by reference (destroyed objects compare equal under the engine's ==).</summary>
        sealed class PairComparer : IEqualityComparer<(Collider2D, Collider2D)>
        {
            public bool Equals((Collider2D, Collider2D) x, (Collider2D, Collider2D) y) => ReferenceEquals(x.Item1, y.Item1) && ReferenceEquals(x.Item2, y.Item2);
            public int GetHashCode((Collider2D, Collider2D) p) => p.Item1.GetInstanceID() * 31 + p.Item2.GetInstanceID();
        }
        static readonly PairComparer pairs = new PairComparer();
        static readonly HashSet<(Collider2D, Collider2D)> ignoredPairs = new HashSet<(Collider2D, Collider2D)>(pairs);
        static (Collider2D, Collider2D) Key(Collider2D a, Collider2D b) => a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);

        // ---- geometry -----------------------------------------------------------------------------
        internal static Collider2D[] AllLive() => Object.FindObjectsOfType<Collider2D>().Where(c => c.Live).ToArray();
        internal static bool Overlaps(Collider2D a, Collider2D b)
        {
            bool ac = a.Circle(out Vector2 ca, out float ra), bc = b.Circle(out Vector2 cb, out float rb);
            if (ac && bc) return (ca - cb).sqrMagnitude <= (ra + rb) * (ra + rb);
            if (ac) return CircleBox(ca, ra, b.bounds);
            if (bc) return CircleBox(cb, rb, a.bounds);
            // Two non-circle shapes are tested on their axis-aligned world bounds here, as is a
            // circle against a box, so a rotated box counts its bounding corners as overlap; the
            // engine tests the actual shapes.
            Bounds x = a.bounds, y = b.bounds;
            return x.min.x <= y.max.x && x.max.x >= y.min.x && x.min.y <= y.max.y && x.max.y >= y.min.y;
        }
        static bool CircleBox(Vector2 c, float r, Bounds b)
        {
            float dx = c.x - Mathf.Clamp(c.x, b.min.x, b.max.x), dy = c.y - Mathf.Clamp(c.y, b.min.y, b.max.y);
            return dx * dx + dy * dy <= r * r;
        }
        static bool CanTouch(Collider2D a, Collider2D b)
        {
            if (a.gameObject == b.gameObject) return false;
            var ra = a.attachedRigidbody; var rb = b.attachedRigidbody;
            if (ra != null && ra == rb) return false;
            // Any Rigidbody2D, whatever its bodyType, makes a pair eligible here, whereas in the
            // engine non-trigger contacts between a kinematic body and a static or kinematic one
            // need useFullKinematicContacts.
            if (requireRigidbody && ra == null && rb == null) return false;
            if ((ra != null && !ra.simulated) || (rb != null && !rb.simulated)) return false;
            if (GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer)) return false;
            return !ignoredPairs.Contains(Key(a, b));
        }
        internal static bool Touching(Collider2D a, Collider2D b) => contacts.Contains(Key(a, b)) || (a.Live && b.Live && CanTouch(a, b) && Overlaps(a, b));

        // ---- stepping -----------------------------------------------------------------------------
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>(pairs);

        /// <summary>Moves the bodies by one step, then sends the enter/stay/exit messages of the pairs that overlap.</summary>
        public static bool Simulate(float step)
        {
            foreach (var rb in Object.FindObjectsOfType<Rigidbody2D>()) if (rb.gameObject.activeInHierarchy) rb.Step(step);
            var live = AllLive();
            var now = new HashSet<(Collider2D, Collider2D)>(pairs);
            for (int i = 0; i < live.Length; i++)
                for (int j = i + 1; j < live.Length; j++)
                    if (CanTouch(live[i], live[j]) && Overlaps(live[i], live[j])) now.Add(Key(live[i], live[j]));
            var before = contacts;
            contacts = now;
            foreach (var pair in before.Where(p => !now.Contains(p)).ToArray())
            {
                var (a, b) = pair;
                bool aGone = ReferenceEquals(a, null) || a.destroyed || a.gameObject == null, bGone = ReferenceEquals(b, null) || b.destroyed || b.gameObject == null;
                if (!callbacksOnDisable && (!a.Live || !b.Live)) continue;
                Send(pair, "Exit", aGone, bGone);
            }
            foreach (var pair in now) Send(pair, before.Contains(pair) ? "Stay" : "Enter", false, false);
            return true;
        }
        static void Send((Collider2D, Collider2D) pair, string phase, bool skipA, bool skipB)
        {
            var (a, b) = pair;
            bool trigger = a.isTrigger || b.isTrigger;
            if (trigger)
            {
                if (!skipA) Deliver(a, "OnTrigger" + phase + "2D", b);
                if (!skipB) Deliver(b, "OnTrigger" + phase + "2D", a);
                return;
            }
            if (!skipA) Deliver(a, "OnCollision" + phase + "2D", MakeCollision(a, b));
            if (!skipB) Deliver(b, "OnCollision" + phase + "2D", MakeCollision(b, a));
        }
        static Collision2D MakeCollision(Collider2D self, Collider2D other)
        {
            Vector2 ps = self.bounds.center, po = other.bounds.center;
            Vector2 n = (ps - po).normalized;
            var vs = self.attachedRigidbody?.velocity ?? Vector2.zero; var vo = other.attachedRigidbody?.velocity ?? Vector2.zero;
            // Each collision carries a single contact at the midpoint between the two bounds
            // centres, with its normal along the line from the other centre to this one; the
            // engine computes points and normals from the touching surfaces.
            var cp = new ContactPoint2D { m_Point = (ps + po) * 0.5f, m_Normal = n, m_Collider = other, m_OtherCollider = self, m_RelativeVelocity = vo - vs };
            return new Collision2D { m_Collider = other, m_OtherCollider = self, m_Contacts = new[] { cp }, m_RelativeVelocity = vo - vs };
        }
        static void Deliver(Collider2D target, string message, object arg)
        {
            var go = target.gameObject;
            if (go == null || go.destroyed) return;
            go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            var rb = target.attachedRigidbody;
            if (rb != null && rb.gameObject != go && !rb.gameObject.destroyed) rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        // ---- queries ------------------------------------------------------------------------------
        static IEnumerable<Collider2D> Candidates(int layerMask, float minDepth, float maxDepth) =>
            AllLive().Where(c => ((1 << c.gameObject.layer) & layerMask) != 0 && (queriesHitTriggers || !c.isTrigger)
                              && c.transform.position.z >= minDepth && c.transform.position.z <= maxDepth);

        /// <summary>
        /// Results come in scene search order here, while the engine sorts them by increasing z.
        /// </summary>
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity) =>
            Candidates(layerMask, minDepth, maxDepth).Where(c => c.ContainsPoint(point)).ToArray();

        internal static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            Vector2 d = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (var c in Candidates(layerMask, minDepth, maxDepth))
            {
                if (!queriesStartInColliders && c.ContainsPoint(origin)) continue;
                if (!RayHit(c, origin, d, out float t, out Vector2 n) || t > distance) continue;
                hits.Add(new RaycastHit2D { m_Collider = c, m_Distance = t, m_Point = origin + d * t, m_Centroid = origin + d * t, m_Normal = n, m_Fraction = float.IsInfinity(distance) ? 0f : t / distance });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        /// <summary>Where a ray (unit direction) enters the collider's circle or box.</summary>
        static bool RayHit(Collider2D c, Vector2 o, Vector2 d, out float t, out Vector2 normal)
        {
            t = 0f; normal = -d;
            if (c.Circle(out Vector2 cc, out float r))
            {
                Vector2 m = o - cc;
                float b = Vector2.Dot(m, d), q = Vector2.Dot(m, m) - r * r;
                if (q <= 0f) { t = 0f; return true; }
                if (b > 0f) return false;
                float disc = b * b - q;
                if (disc < 0f) return false;
                t = -b - Mathf.Sqrt(disc);
                normal = (o + d * t - cc).normalized;
                return true;
            }
            // A box is hit on its axis-aligned world bounds here, so a rotated box is entered at
            // its bounding box, unlike the engine, which casts against the rotated shape.
            Bounds bx = c.bounds;
            float tmin = 0f, tmax = float.PositiveInfinity;
            Vector2 nrm = -d;
            for (int axis = 0; axis < 2; axis++)
            {
                float oa = o[axis], da = d[axis], lo = bx.min[axis], hi = bx.max[axis];
                if (Math.Abs(da) < 1e-9f) { if (oa < lo || oa > hi) return false; continue; }
                float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
                float sign = -1f;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; sign = 1f; }
                if (t1 > tmin) { tmin = t1; nrm = axis == 0 ? new Vector2(sign, 0f) : new Vector2(0f, sign); }
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            t = tmin; normal = nrm;
            return true;
        }
    }
}
