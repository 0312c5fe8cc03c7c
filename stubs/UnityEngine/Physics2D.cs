// Stand-in for Unity's 2D physics: rigidbodies moved by velocity, overlap queries, trigger-enter messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
    }

    public class ConstantForce2D : Behaviour { }

    /// <summary>The 3D sphere collider that the landmark points may carry; only looked up and destroyed.</summary>
    public class SphereCollider : Component { }

    public struct ContactFilter2D
    {
        public bool useTriggers;

        public ContactFilter2D NoFilter() => new ContactFilter2D { useTriggers = true };
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }

        public int OverlapCollider(ContactFilter2D contactFilter, List<Collider2D> results) =>
            Physics2D.OverlapCollider(this, contactFilter, results);

        internal abstract Vector2 Extents { get; }
        internal virtual bool Round => false;
        internal bool Live => !destroyed && enabledValue && gameObject.activeInHierarchy;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override bool Round => true;

        internal override Vector2 Extents
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
                return new Vector2(r, r);
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);

        internal override Vector2 Extents => new Vector2(Math.Abs(size.x * transform.lossyScale.x) / 2, Math.Abs(size.y * transform.lossyScale.y) / 2);
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };

        internal override Vector2 Extents
        {
            get
            {
                float w = points.Max(p => Math.Abs(p.x)), h = points.Max(p => Math.Abs(p.y));
                return new Vector2(Math.Abs(w * transform.lossyScale.x), Math.Abs(h * transform.lossyScale.y));
            }
        }
    }

    public static class Physics2D
    {
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset() => touching = new HashSet<(Collider2D, Collider2D)>();

        public static int OverlapCollider(Collider2D collider, ContactFilter2D contactFilter, List<Collider2D> results)
        {
            results.Clear();
            if (!collider.Live) return 0;
            foreach (var other in AllColliders())
                if (other != collider && (contactFilter.useTriggers || !other.isTrigger) && Overlap(collider, other))
                    results.Add(other);
            return results.Count;
        }

        private static IEnumerable<Collider2D> AllColliders() =>
            EngineLoop.objects.ToArray().SelectMany(o => o.components.OfType<Collider2D>()).Where(c => c.Live).ToArray();

        /// <summary>
        /// Every shape is treated as a circle or an axis-aligned box around its transform position,
        /// with rotation ignored. Polygons and rotated boxes therefore overlap by their bounding
        /// extents, not by their true outline as in Unity.
        /// </summary>
        internal static bool Overlap(Collider2D a, Collider2D b)
        {
            Vector3 pa = a.transform.position, pb = b.transform.position;
            Vector2 ea = a.Extents, eb = b.Extents;
            float dx = Math.Abs(pa.x - pb.x), dy = Math.Abs(pa.y - pb.y);
            if (a.Round && b.Round) return dx * dx + dy * dy < (ea.x + eb.x) * (ea.x + eb.x);
            if (a.Round || b.Round)
            {
                Vector2 box = a.Round ? eb : ea;
                float r = a.Round ? ea.x : eb.x, cx = Math.Max(dx - box.x, 0), cy = Math.Max(dy - box.y, 0);
                return cx * cx + cy * cy < r * r;
            }
            return dx < ea.x + eb.x && dy < ea.y + eb.y;
        }

        /// <summary>One physics step: velocities move their objects, then new trigger contacts are sent.</summary>
        internal static void Simulate(float step)
        {
            foreach (var body in EngineLoop.objects.ToArray().Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Rigidbody2D>()).Where(b => b != null))
            {
                // Bodies only move by their velocity here. No gravity, drag, mass or collision
                // response is applied, unlike Unity's 2D physics.
                body.transform.position += (Vector3)body.velocity * step;
            }
            var colliders = AllColliders().ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            for (int j = i + 1; j < colliders.Count; j++)
            {
                Collider2D a = colliders[i], b = colliders[j];
                if (a.gameObject == b.gameObject || !Overlap(a, b)) continue;
                now.Add((a, b));
                // Only the first step of a trigger overlap is reported, as OnTriggerEnter2D. Unity
                // also sends OnTriggerStay2D and OnTriggerExit2D, and collision messages for solid
                // pairs, none of which happen here.
                if (touching.Contains((a, b)) || !(a.isTrigger || b.isTrigger)) continue;
                if (a.GetComponent<Rigidbody2D>() == null && b.GetComponent<Rigidbody2D>() == null) continue;
                Notify(a.gameObject, b);
                Notify(b.gameObject, a);
            }
            touching = now;
        }

        private static void Notify(GameObject target, Collider2D other)
        {
            foreach (var behaviour in target.components.OfType<MonoBehaviour>().ToArray())
                if (!behaviour.destroyed && behaviour.awoken) behaviour.Send("OnTriggerEnter2D", other);
        }
    }
}
