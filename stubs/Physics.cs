// Stand-in for Unity's 2D physics (UnityEngine): Rigidbody2D, Collider2D, BoxCollider2D, Physics2D's
// raycast and LayerMask. Boxes are axis-aligned around their object's position; the step that moves
// bodies and reports triggers is in StandIn.Engine.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;

        /// <summary>
        /// Boxes here ignore the object's rotation and scale, unlike Unity, where a BoxCollider2D
        /// turns and scales with its transform.
        /// </summary>
        internal Vector2 center => (Vector2)transform.position + offset;

        internal bool Live => !destroyed && enabled && gameObject.activeInHierarchy;

        internal bool Overlaps(BoxCollider2D other) =>
            Math.Abs(center.x - other.center.x) < (size.x + other.size.x) / 2
            && Math.Abs(center.y - other.center.y) < (size.y + other.size.y) / 2;

        /// <summary>Distance along the unit ray to this box (slab method), or null when it misses.</summary>
        internal float? Hit(Vector2 origin, Vector2 direction)
        {
            float near = 0, far = float.PositiveInfinity;
            float[] o = { origin.x, origin.y }, d = { direction.x, direction.y };
            float[] lo = { center.x - size.x / 2, center.y - size.y / 2 }, hi = { center.x + size.x / 2, center.y + size.y / 2 };
            for (var i = 0; i < 2; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                    {
                        return null;
                    }
                    continue;
                }
                var t1 = (lo[i] - o[i]) / d[i];
                var t2 = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far ? near : null;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity)
        {
            direction = direction.normalized;
            var hit = GameObject.world.SelectMany(g => g.components.OfType<BoxCollider2D>())
                .Where(box => box.Live && box.gameObject.layer != 2)
                .Select(box => (box, at: box.Hit(origin, direction)))
                .Where(h => h.at is not null && h.at <= distance)
                .OrderBy(h => h.at)
                .FirstOrDefault();
            return new RaycastHit2D { collider = hit.box };
        }
    }

    public static class LayerMask
    {
        /// <summary>
        /// Only Default and Ignore Raycast are known here; other built-in layers such as Water or
        /// UI give -1, unlike Unity.
        /// </summary>
        public static int NameToLayer(string layerName) => layerName switch
        {
            "Default" => 0,
            "Ignore Raycast" => 2,
            _ => -1
        };
    }
}
