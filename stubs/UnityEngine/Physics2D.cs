// Stand-in for the engine's 2D physics (Rigidbody2D, Collider2D, CircleCollider2D, BoxCollider2D,
// Physics2D queries and trigger messages). Not a physics engine: bodies move by their velocity,
// shapes are circles and axis-aligned boxes, and a trigger that starts to overlap sends OnTriggerEnter2D.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float drag;
        public float mass = 1f;
        public float gravityScale;
        public bool isKinematic;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            velocity += mode == ForceMode2D.Impulse ? force / mass : force / mass * Time.fixedDeltaTime;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        private static int nextId;
        internal readonly int id = ++nextId;
        public bool isTrigger;
        public Vector2 offset;

        internal Vector3 worldCenter => transform.TransformPoint(offset);
        internal float scale { get { var s = transform.lossyScale; return Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); } }
        public abstract Bounds bounds { get; }
        internal abstract bool Overlaps(Vector2 center, float radius);
        internal abstract bool Overlaps(Bounds box);
        internal abstract float Ray(Vector2 origin, Vector2 direction);
        internal bool active => enabledState && !destroyed && go.activeInHierarchy;
        internal bool Overlaps(Collider2D other) =>
            other is CircleCollider2D c ? Overlaps((Vector2)c.worldCenter, c.radius * c.scale) : Overlaps(other.bounds);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        public override Bounds bounds { get { float r = radius * scale; return new Bounds(worldCenter, new Vector3(2 * r, 2 * r)); } }
        internal override bool Overlaps(Vector2 center, float r)
        {
            float sum = radius * scale + r;
            return ((Vector2)worldCenter - center).sqrMagnitude <= sum * sum;
        }
        internal override bool Overlaps(Bounds box)
        {
            Vector2 c = worldCenter;
            var nearest = new Vector2(Mathf.Clamp(c.x, box.min.x, box.max.x), Mathf.Clamp(c.y, box.min.y, box.max.y));
            float r = radius * scale;
            return (nearest - c).sqrMagnitude <= r * r;
        }
        internal override float Ray(Vector2 origin, Vector2 d)
        {
            Vector2 m = origin - (Vector2)worldCenter;
            float r = radius * scale, c = m.sqrMagnitude - r * r;
            if (c <= 0) return 0f;
            float b = m.x * d.x + m.y * d.y, disc = b * b - c;
            if (b > 0 || disc < 0) return float.PositiveInfinity;
            return -b - Mathf.Sqrt(disc);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public override Bounds bounds
        {
            get { var s = transform.lossyScale; return new Bounds(worldCenter, new Vector3(size.x * Mathf.Abs(s.x), size.y * Mathf.Abs(s.y))); }
        }
        internal override bool Overlaps(Vector2 center, float r)
        {
            var b = bounds;
            var nearest = new Vector2(Mathf.Clamp(center.x, b.min.x, b.max.x), Mathf.Clamp(center.y, b.min.y, b.max.y));
            return (nearest - center).sqrMagnitude <= r * r;
        }
        internal override bool Overlaps(Bounds box) => bounds.Intersects(box);
        internal override float Ray(Vector2 o, Vector2 d)
        {
            var b = bounds;
            float tmin = 0f, tmax = float.PositiveInfinity;
            for (int axis = 0; axis < 2; axis++)
            {
                float oa = axis == 0 ? o.x : o.y, da = axis == 0 ? d.x : d.y;
                float lo = axis == 0 ? b.min.x : b.min.y, hi = axis == 0 ? b.max.x : b.max.y;
                if (Math.Abs(da) < 1e-8f) { if (oa < lo || oa > hi) return float.PositiveInfinity; continue; }
                float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            return tmin <= tmax ? tmin : float.PositiveInfinity;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
        public Transform transform => collider != null ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        private static HashSet<long> touching = new HashSet<long>();

        internal static void Reset() { touching = new HashSet<long>(); }

        private static IEnumerable<Collider2D> Active(int layerMask) =>
            Engine.colliders.Where(c => c.active && (layerMask & (1 << c.go.layer)) != 0);

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = -1) =>
            Active(layerMask).FirstOrDefault(c => c.Overlaps(point, radius));

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = -1) =>
            Active(layerMask).Where(c => c.Overlaps(point, radius)).ToArray();

        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask = -1)
        {
            var box = new Bounds(point, size);
            return Active(layerMask).Where(c => c.Overlaps(box)).ToArray();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -1)
        {
            var d = direction.normalized;
            var hit = new RaycastHit2D { distance = float.PositiveInfinity };
            foreach (var c in Active(layerMask))
            {
                float t = c.Ray(origin, d);
                if (t <= distance && t < hit.distance)
                    hit = new RaycastHit2D { collider = c, distance = t, point = origin + d * t };
            }
            if (hit.collider == null) hit.distance = 0;
            return hit;
        }

        /// <summary>Moves the bodies by their velocity (parents first, each to its own world position), then sends trigger enters.</summary>
        internal static void Step(float dt)
        {
            var moving = Engine.bodies.Where(b => !b.destroyed && b.go.activeInHierarchy).OrderBy(b => b.transform.depth).ToList();
            var targets = moving.Select(b => b.transform.position + (Vector3)(b.velocity * dt)).ToList();
            for (int i = 0; i < moving.Count; i++)
            {
                moving[i].transform.position = targets[i];
                if (moving[i].drag > 0) moving[i].velocity *= 1f / (1f + moving[i].drag * dt);
            }
            SendTriggers();
        }

        private static void SendTriggers()
        {
            var active = Engine.colliders.Where(c => c.active).ToList();
            var listening = active.Where(c => Handles(c.go)).ToList();
            var now = new HashSet<long>();
            var enters = new List<(Collider2D, Collider2D)>();
            foreach (var a in listening)
            {
                var ab = a.bounds;
                bool aBody = a.GetComponentInParent<Rigidbody2D>() != null;
                foreach (var b in active)
                {
                    if (b.go == a.go || !(a.isTrigger || b.isTrigger)) continue;
                    if (!aBody && b.GetComponentInParent<Rigidbody2D>() == null) continue;
                    if (!ab.Intersects(b.bounds) || !a.Overlaps(b)) continue;
                    long key = a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;
                    if (now.Add(key) && !touching.Contains(key)) enters.Add((a, b));
                }
            }
            touching = now;
            foreach (var (a, b) in enters)
            {
                if (a.active && b.active) Engine.SendMessage(a.go, "OnTriggerEnter2D", b);
                if (a.active && b.active && Handles(b.go)) Engine.SendMessage(b.go, "OnTriggerEnter2D", a);
            }
        }

        private static readonly Dictionary<Type, bool> handlers = new Dictionary<Type, bool>();

        private static bool Handles(GameObject g)
        {
            foreach (var mb in g.components.OfType<MonoBehaviour>())
            {
                var t = mb.GetType();
                if (!handlers.TryGetValue(t, out bool h))
                {
                    h = false;
                    for (var bt = t; bt != null && bt != typeof(MonoBehaviour) && !h; bt = bt.BaseType)
                        h = bt.GetMethod("OnTriggerEnter2D", System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic) != null;
                    handlers[t] = h;
                }
                if (h) return true;
            }
            return false;
        }
    }
}
