// Stand-in for UnityEngine's Physics2D queries against enabled 2D colliders on active objects, in world space (no simulation).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics2D
    {
        static IEnumerable<Collider2D> Colliders(int layerMask, float minDepth, float maxDepth) =>
            Player.s_objects.Where(g => g && g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
                .SelectMany(g => g.m_components.OfType<Collider2D>())
                .Where(c => c.enabled && c.transform.position.z >= minDepth && c.transform.position.z <= maxDepth).ToList();

        static Collider2D[] ByDepth(IEnumerable<Collider2D> cs) => cs.OrderBy(c => c.transform.position.z).ToArray();

        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask, float minDepth, float maxDepth) =>
            ByDepth(Colliders(layerMask, minDepth, maxDepth).Where(c => c.Contains(c.Local(point))));

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask, float minDepth, float maxDepth) =>
            ByDepth(Colliders(layerMask, minDepth, maxDepth).Where(c =>
            {
                Vector2 centre = c.Local(point);
                return c.Distance(centre) <= (c.Local(point + new Vector2(radius, 0)) - centre).magnitude;
            }));

        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask, float minDepth, float maxDepth)
        {
            float x0 = Math.Min(pointA.x, pointB.x), x1 = Math.Max(pointA.x, pointB.x), y0 = Math.Min(pointA.y, pointB.y), y1 = Math.Max(pointA.y, pointB.y);
            Vector2[] area = { new Vector2(x0, y0), new Vector2(x1, y0), new Vector2(x1, y1), new Vector2(x0, y1) };
            return ByDepth(Colliders(layerMask, minDepth, maxDepth).Where(c => c.Overlaps(Array.ConvertAll(area, c.Local))));
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 end = origin + direction.normalized * Math.Min(Math.Max(distance, 0), 1e6f);
            var hits = new List<(float, float, Collider2D)>();
            foreach (Collider2D c in Colliders(layerMask, float.NegativeInfinity, float.PositiveInfinity))
            {
                float t = c.Hit(c.Local(origin), c.Local(end));
                if (t >= 0) hits.Add((t, c.transform.position.z, c));
            }
            // Only collider is set in each hit; point, normal, distance and fraction stay zero,
            // unlike Unity.
            return hits.OrderBy(h => h.Item1).ThenBy(h => h.Item2).Select(h => new RaycastHit2D { collider = h.Item3 }).ToArray();
        }
    }
}
