using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// Press feedback for a UI element: shrinks to 0.9 of baseScale while pressed, returns to
/// baseScale on release and raises onTouchClick on a click.
/// </summary>
public class UITouchScale : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
    const float TOUCH_SCALE = 0.9f;
    const float SCALE_TIME = 0.1f;

    public Vector3 baseScale = Vector3.one;
    public UnityEvent onTouchClick = new UnityEvent();

    Tween m_tween;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (enabled)
        {
            ScaleTo(baseScale * TOUCH_SCALE);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (enabled)
        {
            ScaleTo(baseScale);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (enabled)
        {
            onTouchClick.Invoke();
        }
    }

    void ScaleTo(Vector3 scale)
    {
        if (m_tween != null)
        {
            m_tween.Kill();
        }
        m_tween = transform.DOScale(scale, SCALE_TIME);
    }
}
