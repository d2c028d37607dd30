// Stand-in for Unity's 2D physics: axis-aligned boxes, blocking moves, collision and trigger messages, ray and circle queries.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Component
    {
        public bool isTrigger;
        /// <summary>
        /// Every collider here is an axis-aligned box of this size times the absolute local scale,
        /// with rotation ignored; in Unity a size belongs to BoxCollider2D, not to every
        /// Collider2D.
        /// </summary>
        public Vector2 size = new Vector2(1, 1);

        internal Vector2 Half => new Vector2(size.x * System.Math.Abs(transform.localScale.x) / 2, size.y * System.Math.Abs(transform.localScale.y) / 2);
    }

    public class Rigidbody2D : Component
    {
        /// <summary>
        /// Only velocity is modelled: no gravity, mass or drag act on it, as they do in Unity by
        /// default, and a blocked move leaves the velocity unchanged.
        /// </summary>
        public Vector2 velocity;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public GameObject gameObject => collider.gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
    }

    public static class LayerMask
    {
        /// <summary>
        /// Only "Block" is known, as layer 8, and any other name gives -1, whereas Unity looks the
        /// name up among the project's layers.
        /// </summary>
        public static int NameToLayer(string layerName) => layerName == "Block" ? 8 : -1;
    }

    public static class Physics2D
    {
        const float Hair = 0.01f;
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset()
        {
            contacts.Clear();
            touching.Clear();
        }

        static List<Collider2D> colliders;
        static int collidersOf = -1;

        // the scene's colliders, listed again only when objects come or go
        static List<Collider2D> Colliders()
        {
            if (collidersOf != Engine.changes)
            {
                collidersOf = Engine.changes;
                colliders = Engine.live.Select(o => o.GetComponent<Collider2D>()).Where(c => c != null).ToList();
            }
            return colliders;
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            Vector2 ha = a.Half, hb = b.Half;
            Vector3 pa = a.transform.position, pb = b.transform.position;
            return System.Math.Abs(pa.x - pb.x) < ha.x + hb.x - Hair && System.Math.Abs(pa.y - pb.y) < ha.y + hb.y - Hair;
        }

        static (Collider2D, Collider2D) Pair(Collider2D a, Collider2D b) => a.gameObject.id < b.gameObject.id ? (a, b) : (b, a);

        // one step: each rigidbody moves x then y, then trigger messages for the pairs that overlap
        internal static void Simulate()
        {
            List<Collider2D> colliders = Colliders();
            HashSet<(Collider2D, Collider2D)> blocked = new HashSet<(Collider2D, Collider2D)>();
            Rigidbody2D[] bodies = Engine.live.Select(o => o.GetComponent<Rigidbody2D>()).Where(b => b != null).ToArray();
            foreach (Rigidbody2D body in bodies)
            {
                Move(body.gameObject, new Vector3(body.velocity.x * Engine.Step, 0, 0), colliders, blocked);
                Move(body.gameObject, new Vector3(0, body.velocity.y * Engine.Step, 0), colliders, blocked);
            }
            contacts = blocked;

            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            foreach (Collider2D a in bodies.Select(b => b.GetComponent<Collider2D>()).Where(c => c != null))
            {
                foreach (Collider2D b in colliders)
                {
                    if (a != b && (a.isTrigger || b.isTrigger) && Overlap(a, b))
                    {
                        now.Add(Pair(a, b));
                    }
                }
            }
            foreach ((Collider2D a, Collider2D b) in now)
            {
                string message = touching.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                a.gameObject.SendMessage(message, b);
                b.gameObject.SendMessage(message, a);
            }
            foreach ((Collider2D a, Collider2D b) in touching.Where(p => !now.Contains(p)))
            {
                if (!a.gameObject.destroyed && !b.gameObject.destroyed)
                {
                    a.gameObject.SendMessage("OnTriggerExit2D", b);
                    b.gameObject.SendMessage("OnTriggerExit2D", a);
                }
            }
            touching = now;
        }

        // a move that would make a solid collider overlap another solid one is not made
        static void Move(GameObject obj, Vector3 delta, List<Collider2D> colliders, HashSet<(Collider2D, Collider2D)> blocked)
        {
            if (delta.x == 0 && delta.y == 0)
            {
                return;
            }
            Collider2D me = obj.GetComponent<Collider2D>();
            obj.transform.position += delta;
            if (me == null || me.isTrigger)
            {
                return;
            }
            List<Collider2D> hits = colliders.Where(c => c != me && !c.isTrigger && Overlap(me, c)).ToList();
            if (hits.Count == 0)
            {
                return;
            }
            obj.transform.position -= delta;
            foreach (Collider2D other in hits)
            {
                // Only OnCollisionEnter2D is sent, once for each new blocked pair; Unity also
                // sends OnCollisionStay2D and OnCollisionExit2D.
                if (blocked.Add(Pair(me, other)) && !contacts.Contains(Pair(me, other)))
                {
                    me.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = other });
                    other.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = me });
                }
            }
        }

        // nearest first; 0 where the origin is inside
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Colliders())
            {
                Vector3 p = c.transform.position;
                Vector2 h = c.Half;
                float near = 0, far = distance;
                bool missed = !Slab(origin.x, direction.x, p.x - h.x, p.x + h.x, ref near, ref far)
                    || !Slab(origin.y, direction.y, p.y - h.y, p.y + h.y, ref near, ref far);
                if (!missed)
                {
                    hits.Add(new RaycastHit2D { collider = c, distance = near });
                }
            }
            return hits.OrderBy(hit => hit.distance).ToArray();
        }

        static bool Slab(float origin, float direction, float low, float high, ref float near, ref float far)
        {
            if (direction == 0)
            {
                return origin > low && origin < high;
            }
            float t1 = (low - origin) / direction, t2 = (high - origin) / direction;
            near = System.Math.Max(near, System.Math.Min(t1, t2));
            far = System.Math.Min(far, System.Math.Max(t1, t2));
            return near <= far;
        }

        // of the colliders the circle overlaps, the one whose centre is nearest, the newest of equals
        public static Collider2D OverlapCircle(Vector2 point, float radius)
        {
            Collider2D best = null;
            float bestDistance = float.MaxValue;
            foreach (Collider2D c in Colliders())
            {
                Vector3 p = c.transform.position;
                Vector2 h = c.Half;
                float dx = System.Math.Max(System.Math.Abs(point.x - p.x) - h.x, 0), dy = System.Math.Max(System.Math.Abs(point.y - p.y) - h.y, 0);
                float centre = Vector3.Distance(new Vector3(point.x, point.y, 0), new Vector3(p.x, p.y, 0));
                if (dx * dx + dy * dy < radius * radius && centre <= bestDistance)
                {
                    best = c;
                    bestDistance = centre;
                }
            }
            return best;
        }
    }
}
