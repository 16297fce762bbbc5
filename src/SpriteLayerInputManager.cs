using UnityEngine;

/// <summary>
/// Reads the pointer each frame, finds the topmost 2D collider under a press (by sorting order)
/// and sends it OnDown, then OnMove for each frame the pointer moves while held, then OnUp, each
/// with a TouchEvent in world space. Presses over UI are ignored.
/// </summary>
public class SpriteLayerInputManager : MonoBehaviour
{
    public class TouchEvent
    {
        public Vector3 position;
        public Vector3 pressPosition;
        public Vector3 detal;
        public GameObject pressObject;
    }

    TouchEvent m_touch;

    void Update()
    {
        Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        pos.z = 0;
        if (Input.GetMouseButtonDown(0))
        {
            m_touch = null;
            if (InputUtil.CheckMouseOnUI())
            {
                return;
            }
            RaycastHit2D[] hits = Physics2D.RaycastAll(pos, Vector2.zero, 0f, -1);
            if (hits.Length == 0)
            {
                return;
            }
            m_touch = new TouchEvent();
            m_touch.position = pos;
            m_touch.pressPosition = pos;
            m_touch.detal = Vector3.zero;
            m_touch.pressObject = Helper.SortArrayByOrderInLayer(hits)[0].collider.gameObject;
            Send("OnDown");
        }
        else if (m_touch != null && Input.GetMouseButton(0))
        {
            Vector3 detal = pos - m_touch.position;
            if (detal.magnitude > 0f)
            {
                m_touch.position = pos;
                m_touch.detal = detal;
                Send("OnMove");
            }
        }
        else if (m_touch != null)
        {
            Send("OnUp");
            m_touch = null;
        }
    }

    void Send(string method)
    {
        if (m_touch.pressObject == null)
        {
            m_touch = null;
            return;
        }
        m_touch.pressObject.SendMessage(method, m_touch, SendMessageOptions.DontRequireReceiver);
    }
}
