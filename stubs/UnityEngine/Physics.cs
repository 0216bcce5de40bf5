// Stand-in for Unity's 2D physics: axis-aligned box colliders (all of them triggers), bodies moved
// by their velocity, queries and trigger messages, with only the members that are called.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        public Vector2 size = new Vector2(1, 1);
        internal Vector2 Min => (Vector2)transform.position + offset - size * 0.5f;
        internal Vector2 Max => (Vector2)transform.position + offset + size * 0.5f;
        /// <summary>
        /// Only the centre is set; Unity's bounds also carry the box's size and extents, which this
        /// stub's struct lacks.
        /// </summary>
        public Bounds bounds => new Bounds { center = (Vector2)transform.position + offset };
    }

    public class BoxCollider2D : Collider2D { }

    public struct Bounds
    {
        public Vector3 center;
    }

    public class Rigidbody2D : Behaviour
    {
        public Vector2 velocity;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
    }

    public struct LayerMask
    {
        // The project's layers after Unity's built-in ones.
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Floor", "Plant", "Zombie", "Zombie Fly" };
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
        public static int NameToLayer(string layerName) => System.Array.IndexOf(names, layerName);
        public static int GetMask(params string[] layerNames) => layerNames.Aggregate(0, (mask, n) => mask | 1 << NameToLayer(n));
    }

    public static class Physics2D
    {
        static HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static void Clear()
        {
            ignored.Clear();
            contacts.Clear();
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            // A false argument is ignored here, so a pair once ignored stays ignored; in Unity,
            // false lets the two layers collide again.
            if (ignore) ignored.Add((System.Math.Min(layer1, layer2), System.Math.Max(layer1, layer2)));
        }

        static List<Collider2D> Colliders(int mask) => Engine.Live<Collider2D>().Where(c => (mask & 1 << c.gameObject.layer) != 0).ToList();

        // A zero direction tests the origin point.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D best = default;
            float nearest = float.MaxValue;
            foreach (Collider2D c in Colliders(layerMask))
            {
                float t0 = 0, t1 = distance;
                if (Slab(origin.x, direction.x, c.Min.x, c.Max.x, ref t0, ref t1) && Slab(origin.y, direction.y, c.Min.y, c.Max.y, ref t0, ref t1) && t0 < nearest)
                {
                    nearest = t0;
                    best = new RaycastHit2D { collider = c, point = origin + direction * t0 };
                }
            }
            return best;
        }

        static bool Slab(float o, float d, float min, float max, ref float t0, ref float t1)
        {
            if (d == 0) return o >= min && o <= max;
            float a = (min - o) / d, b = (max - o) / d;
            t0 = System.Math.Max(t0, System.Math.Min(a, b));
            t1 = System.Math.Min(t1, System.Math.Max(a, b));
            return t0 <= t1;
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) => OverlapCircleAll(point, radius, layerMask).FirstOrDefault();

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) =>
            Colliders(layerMask).Where(c =>
            {
                float dx = System.Math.Clamp(point.x, c.Min.x, c.Max.x) - point.x, dy = System.Math.Clamp(point.y, c.Min.y, c.Max.y) - point.y;
                return dx * dx + dy * dy <= radius * radius;
            }).ToArray();

        static bool Overlap(Collider2D a, Collider2D b) => a.Min.x < b.Max.x && b.Min.x < a.Max.x && a.Min.y < b.Max.y && b.Min.y < a.Max.y;

        // Bodies move, then each pair that starts or stops overlapping is told, when one of the two
        // has a body and the layer matrix lets the layers meet.
        internal static void Step()
        {
            // Bodies move only by velocity times the frame time; a Unity Rigidbody2D also falls
            // under gravity unless its gravity scale is zero or it is not dynamic.
            foreach (Rigidbody2D body in Engine.Live<Rigidbody2D>()) body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
            List<Collider2D> all = Colliders(~0).OrderBy(c => c.id).ToList();
            bool[] hasBody = all.Select(c => c.GetComponent<Rigidbody2D>() != null).ToArray();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    int la = a.gameObject.layer, lb = b.gameObject.layer;
                    if ((hasBody[i] || hasBody[j]) && !ignored.Contains((System.Math.Min(la, lb), System.Math.Max(la, lb))) && Overlap(a, b)) now.Add((a, b));
                }
            HashSet<(Collider2D, Collider2D)> old = contacts;
            contacts = now;
            foreach ((Collider2D a, Collider2D b) in now.Except(old).ToList()) Tell(a, b, "OnTriggerEnter2D");
            foreach ((Collider2D a, Collider2D b) in old.Except(now).ToList()) Tell(a, b, "OnTriggerExit2D");
        }

        static void Tell(Collider2D a, Collider2D b, string message)
        {
            if (a.gameObject.activeInHierarchy) a.gameObject.SendMessage(message, b);
            if (b.gameObject.activeInHierarchy) b.gameObject.SendMessage(message, a);
        }
    }
}
