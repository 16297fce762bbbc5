using UnityEngine;

/// <summary>
/// Coverage of a scrub or paint: every stroke marks the check points (in this object's local space)
/// that lie within one grid step of it. Progress is marked points over all points.
/// </summary>
public class PaintCompleteChecker : MonoBehaviour
{
    public ScribbleCheckData checkData;

    private bool[] m_marked;
    private int m_markedCount;
    private bool m_hasLast;
    private Vector2 m_lastPoint;

    public float Progress
    {
        get
        {
            int total = checkData != null ? checkData.checkPoints.Count : 0;
            return total == 0 ? 0f : (float)m_markedCount / total;
        }
    }

    /// <summary>
    /// Marks along the line from the previous point of the stroke.
    /// </summary>
    public void Drawing(Vector3 screenPos, Camera camera, bool isClick)
    {
        if (m_marked == null)
        {
            m_marked = new bool[checkData.checkPoints.Count];
            m_markedCount = 0;
        }
        Vector2 point = transform.InverseTransformPoint(Camera.main.ScreenToWorldPoint(screenPos));
        Vector2 from = m_hasLast ? m_lastPoint : point;
        float reach = checkData.gridSize.x * 0.01f;
        for (int i = 0; i < m_marked.Length; i++)
        {
            if (!m_marked[i] && DistanceToSegment(checkData.checkPoints[i], from, point) < reach)
            {
                m_marked[i] = true;
                m_markedCount++;
            }
        }
        m_lastPoint = point;
        m_hasLast = true;
    }

    public void EndDraw()
    {
        m_hasLast = false;
    }

    public void Reset()
    {
        m_marked = null;
        m_markedCount = 0;
        m_hasLast = false;
    }

    static float DistanceToSegment(Vector2 p, Vector2 a, Vector2 b)
    {
        Vector2 ab = b - a;
        float len = ab.sqrMagnitude;
        float t = len > 0f ? Mathf.Clamp01(((p.x - a.x) * ab.x + (p.y - a.y) * ab.y) / len) : 0f;
        return Vector2.Distance(p, a + ab * t);
    }
}
