// Stand-in for UnityEngine's Matrix4x4: translation-rotation-scale matrices applied to points.
namespace UnityEngine
{
    public struct Matrix4x4
    {
        Vector3 m_t, m_s; Quaternion m_r;
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) => new Matrix4x4 { m_t = pos, m_r = q, m_s = s };
        public Vector3 MultiplyPoint(Vector3 p) => m_r * Vector3.Scale(m_s, p) + m_t;
    }
}
