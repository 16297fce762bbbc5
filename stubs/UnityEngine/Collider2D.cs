// Stand-in for UnityEngine's 2D box collider as a shape for the Physics2D queries, and RaycastHit2D.
using System;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        const float Eps = 1e-5f;

        // The outline in local space.
        internal abstract Vector2[] Outline { get; }

        internal Vector2 Local(Vector2 world) => transform.InverseTransformPoint(new Vector3(world.x, world.y, transform.position.z));

        // Distance from a local point to the shape, 0 inside.
        internal float Distance(Vector2 p)
        {
            Vector2[] o = Outline;
            if (InPoly(o, p)) return 0;
            float d = float.MaxValue;
            for (int i = 0, j = o.Length - 1; i < o.Length; j = i++) d = Math.Min(d, SegDist(p, o[j], o[i]));
            return d;
        }

        internal bool Contains(Vector2 p) => Distance(p) <= Eps;

        // Whether the shape meets a local polygon.
        internal bool Overlaps(Vector2[] q)
        {
            Vector2[] o = Outline;
            for (int i = 0, j = q.Length - 1; i < q.Length; j = i++)
            {
                if (Contains(q[i])) return true;
                for (int k = 0, l = o.Length - 1; k < o.Length; l = k++) if (Cross(q[j], q[i], o[l], o[k]) >= 0) return true;
            }
            return Array.Exists(o, v => InPoly(q, v));
        }

        // The fraction along the local segment a-b where it first meets the shape, or -1.
        internal float Hit(Vector2 a, Vector2 b)
        {
            if (Contains(a)) return 0;
            Vector2[] o = Outline;
            float best = -1;
            for (int i = 0, j = o.Length - 1; i < o.Length; j = i++)
            {
                float t = Cross(a, b, o[j], o[i]);
                if (t >= 0 && (best < 0 || t < best)) best = t;
            }
            return best;
        }

        static bool InPoly(Vector2[] p, Vector2 q)
        {
            bool inside = false;
            for (int i = 0, j = p.Length - 1; i < p.Length; j = i++)
                if ((p[i].y > q.y) != (p[j].y > q.y) && q.x < (p[j].x - p[i].x) * (q.y - p[i].y) / (p[j].y - p[i].y) + p[i].x) inside = !inside;
            return inside;
        }

        static float SegDist(Vector2 q, Vector2 a, Vector2 b)
        {
            Vector2 ab = b - a, aq = q - a;
            float t = ab.sqrMagnitude > 0 ? Mathf.Clamp01((aq.x * ab.x + aq.y * ab.y) / ab.sqrMagnitude) : 0;
            return (a + ab * t - q).magnitude;
        }

        // The fraction along a-b where it crosses c-d, or -1.
        static float Cross(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
        {
            Vector2 r = b - a, s = d - c, ac = c - a;
            float den = r.x * s.y - r.y * s.x;
            if (den == 0) return -1;
            float t = (ac.x * s.y - ac.y * s.x) / den, u = (ac.x * r.y - ac.y * r.x) / den;
            return t >= 0 && t <= 1 && u >= 0 && u <= 1 ? t : -1;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        /// <summary>
        /// The box is always centred on its transform here, since Unity's offset and edgeRadius are
        /// absent.
        /// </summary>
        internal override Vector2[] Outline
        {
            get
            {
                float x = size.x / 2, y = size.y / 2;
                return new[] { new Vector2(-x, -y), new Vector2(x, -y), new Vector2(x, y), new Vector2(-x, y) };
            }
        }
    }

    /// <summary>
    /// Carries only the collider in this stub. Unity's hit also gives point, normal, distance and
    /// fraction.
    /// </summary>
    public struct RaycastHit2D
    {
        public Collider2D collider;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }
}
