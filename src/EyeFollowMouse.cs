/*
 * Pulls the object toward the mouse pointer while the left button is held, clamped to a box around
 * its starting local position. When the button is up, it eases the object back to that start.
 */
using UnityEngine;

public class EyeFollowMouse : MonoBehaviour
{

    Vector3 m_Pos;
    private float m_MinX;
    private float m_MinY;
    private float m_MaxX;
    private float m_MaxY;
    public float radiusX = 1;
    public float radiusY = 1;
    public float followDamp = 2;
    public float backDamp = 10;

    void Start()
    {
        m_Pos = transform.localPosition;
        // The box is fixed from the start position: a start x of 2 with radiusX 1 keeps x within
        // 1..3.
        m_MaxX = m_Pos.x + radiusX;
        m_MaxY = m_Pos.y + radiusY;
        m_MinX = m_Pos.x - radiusX;
        m_MinY = m_Pos.y - radiusY;
    }

    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            var dir = Camera.main.ScreenToWorldPoint(Input.mousePosition) - transform.position;
            dir.z = 0;

            // Normalizing makes each target one unit away, however far the pointer is.
            dir = dir.normalized;

            var vec3 = transform.localPosition + dir;
            vec3.x = Mathf.Clamp(vec3.x, m_MinX, m_MaxX);
            vec3.y = Mathf.Clamp(vec3.y, m_MinY, m_MaxY);
            vec3.z = transform.localPosition.z;

            transform.localPosition = Vector3.Lerp(transform.localPosition, vec3, followDamp * Time.deltaTime);
        }
        else
        {
            transform.localPosition = Vector3.Lerp(transform.localPosition, m_Pos, backDamp * Time.deltaTime);
        }
    }
}
