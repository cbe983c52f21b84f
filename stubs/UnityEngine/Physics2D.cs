// Stand-in for the Unity engine: 2D colliders in world space, trigger messages and raycasts.
// No rigid-body motion: a Rigidbody2D only marks the objects whose overlaps raise triggers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType;
        public bool isKinematic;
        public float torque;

        /// <summary>
        /// Only adds to the torque field, so nothing turns, unlike Unity, which applies the torque
        /// to the body's rotation.
        /// </summary>
        public void AddTorque(float value) { torque += value; }
    }

    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;

        protected Collider2D()
        {
            Physics2D.colliders.Add(this);
        }

        internal Vector2 center { get { return transform.TransformPoint(offset); } }

        internal bool live { get { return !destroyed && enabledFlag && gameObject.activeInHierarchy; } }

        internal abstract bool Contains(Vector2 point);

        // distance along the ray where it enters this collider, or -1
        internal abstract float Enter(Vector2 origin, Vector2 direction, float distance);

        // a collider as a box or a circle: half size (or radius in x) in world units
        internal abstract Vector2 Extent();
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Vector2 Extent()
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            return new Vector2(r, r);
        }

        internal override bool Contains(Vector2 point) { return Vector2.Distance(point, center) <= Extent().x; }

        internal override float Enter(Vector2 origin, Vector2 direction, float distance)
        {
            if (Contains(origin)) return 0;
            Vector2 m = origin - center;
            float r = Extent().x;
            float b = m.x * direction.x + m.y * direction.y;
            float c = m.x * m.x + m.y * m.y - r * r;
            float disc = b * b - c;
            if (disc < 0) return -1;
            float t = -b - (float)Math.Sqrt(disc);
            return t >= 0 && t <= distance ? t : -1;
        }
    }

    /// <summary>
    /// The box stays aligned with the world axes whatever the transform's rotation, unlike Unity,
    /// where a BoxCollider2D turns with its transform.
    /// </summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2 Extent()
        {
            Vector3 s = transform.lossyScale;
            return new Vector2(size.x * Math.Abs(s.x) / 2, size.y * Math.Abs(s.y) / 2);
        }

        internal override bool Contains(Vector2 point)
        {
            Vector2 e = Extent(), c = center;
            return Math.Abs(point.x - c.x) <= e.x && Math.Abs(point.y - c.y) <= e.y;
        }

        internal override float Enter(Vector2 origin, Vector2 direction, float distance)
        {
            Vector2 e = Extent(), c = center;
            float near = 0, far = distance;
            float[] o = { origin.x - c.x, origin.y - c.y }, d = { direction.x, direction.y }, h = { e.x, e.y };
            for (int i = 0; i < 2; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (Math.Abs(o[i]) > h[i]) return -1;
                    continue;
                }
                float t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far ? near : -1;
        }
    }

    public struct LayerMask
    {
        static readonly string[] names =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Enemy", "PlayerTower", "",
            "UIDropBox", "BulletWall", "", "Grid", "EndLine", "Blackhole", "PlayerMissile", "BossMissile"
        };

        public int value;

        /// <summary>
        /// Layer names come from this fixed table, not from the project's settings as in Unity.
        /// </summary>
        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics2D
    {
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static bool InMask(Collider2D c, int layerMask) { return (layerMask & (1 << c.gameObject.layer)) != 0; }

        static Collider2D[] Live()
        {
            colliders.RemoveAll(c => c.destroyed);
            return colliders.FindAll(c => c.live).ToArray();
        }

        // With a zero direction this tests the point, as the scripts use it.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D[] hits = RaycastAll(origin, direction, distance, layerMask);
            return hits.Length > 0 ? hits[0] : new RaycastHit2D();
        }

        // The colliders that the segment crosses, nearest first.
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 dir = direction.normalized;
            if (dir == Vector2.zero) distance = 0;
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Live())
            {
                if (!InMask(c, layerMask)) continue;
                float t = c.Enter(origin, dir, distance);
                if (t >= 0) hits.Add(new RaycastHit2D { collider = c, distance = t, point = origin + dir * t });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            Vector2 ea = a.Extent(), eb = b.Extent(), ca = a.center, cb = b.center;
            bool circleA = a is CircleCollider2D, circleB = b is CircleCollider2D;
            if (circleA && circleB) return Vector2.Distance(ca, cb) <= ea.x + eb.x;
            if (!circleA && !circleB) return Math.Abs(ca.x - cb.x) <= ea.x + eb.x && Math.Abs(ca.y - cb.y) <= ea.y + eb.y;
            Collider2D box = circleA ? b : a;
            Vector2 c = circleA ? ca : cb, bc = box.center, be = box.Extent();
            var nearest = new Vector2(Mathf.Clamp(c.x, bc.x - be.x, bc.x + be.x), Mathf.Clamp(c.y, bc.y - be.y, bc.y + be.y));
            return Vector2.Distance(nearest, c) <= (circleA ? ea.x : eb.x);
        }

        static bool HasBody(Collider2D c) { return c.GetComponentInParent<Rigidbody2D>() != null; }

        // Each fixed step: OnTriggerEnter2D on a pair's first step, OnTriggerStay2D after, to both sides.
        internal static void Step()
        {
            // Every overlap that involves a body raises trigger messages, since there is no
            // isTrigger flag, and bodyType and isKinematic are never read. A pair that stops
            // overlapping just drops out of touching with no OnTriggerExit2D. Unity, by contrast,
            // sends collision messages for pairs without a trigger and sends OnTriggerExit2D when
            // a pair separates.
            Collider2D[] live = Live();
            var now = new HashSet<(Collider2D, Collider2D)>();
            var pairs = new List<(Collider2D, Collider2D)>();
            var bodies = Array.FindAll(live, HasBody);
            foreach (Collider2D a in bodies)
            {
                foreach (Collider2D b in live)
                {
                    if (a == b || a.gameObject == b.gameObject) continue;
                    var key = a.GetHashCode() < b.GetHashCode() ? (a, b) : (b, a);
                    if (now.Contains(key) || !Overlap(a, b)) continue;
                    now.Add(key);
                    pairs.Add(key);
                }
            }
            foreach (var pair in pairs)
            {
                string message = touching.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                Deliver(pair.Item1, pair.Item2, message);
                Deliver(pair.Item2, pair.Item1, message);
            }
            touching = now;
        }

        static void Deliver(Collider2D to, Collider2D other, string message)
        {
            if (!to.live || !other.live) return;
            to.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
        }
    }
}
