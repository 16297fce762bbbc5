using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A knob turned by dragging: the element rotates about its pivot by the change of the pointer's
/// angle around it, raising OnRotateAction each drag frame and OnEndRotateAction on release.
/// </summary>
public class UGUIRotate : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public event Action<UGUIRotate, PointerEventData> OnRotateAction;
    public event Action<UGUIRotate, PointerEventData> OnEndRotateAction;

    bool m_isRotating;
    float m_lastPointerAngle;

    /// <summary>
    /// The knob's z angle in degrees, from -180 to 180.
    /// </summary>
    public float GetAngle()
    {
        float z = transform.localEulerAngles.z;
        return z > 180f ? z - 360f : z;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!enabled)
        {
            return;
        }
        m_isRotating = true;
        m_lastPointerAngle = PointerAngle(eventData.position);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!m_isRotating || !enabled)
        {
            return;
        }
        float angle = PointerAngle(eventData.position);
        float delta = angle - m_lastPointerAngle;
        if (delta > 180f)
        {
            delta -= 360f;
        }
        else if (delta < -180f)
        {
            delta += 360f;
        }
        m_lastPointerAngle = angle;
        transform.Rotate(0, 0, delta);
        if (OnRotateAction != null)
        {
            OnRotateAction(this, eventData);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!m_isRotating)
        {
            return;
        }
        m_isRotating = false;
        if (OnEndRotateAction != null)
        {
            OnEndRotateAction(this, eventData);
        }
    }

    float PointerAngle(Vector2 screenPos)
    {
        Camera cam = InputUtil.GetEventCamera(this);
        Vector2 dir = screenPos - RectTransformUtility.WorldToScreenPoint(cam, transform.position);
        return Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
    }
}
