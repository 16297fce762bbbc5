/*
 * Lets a UI element follow the pointer, then tweens it home or leaves it where it was dropped.
 * OnBeginDrag passes the gates, records the origin with CacheOrigin, lifts the element into a drag
 * parent and stores the pointer offset; OnDrag moves it by that offset and may send hover
 * messages; OnEndDrag calls BackPosition or RestoreParent. m_isDragging and m_isTweening, shared
 * with BackPosition, decide whether a new drag keeps the old origin.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// Drags a UI element with the pointer. While dragging it is lifted to dragingParentNode (or the
/// nearest Canvas) and, with sendHoverEvent, tells its own GameObject which 2D colliders lie under
/// triggerPos. On release it tweens back to where the drag started.
/// </summary>
public class UGUIDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Seconds for the return; position, scale and rotation share it so they land together.
    /// </summary>
    const float BACK_TIME = 0.3f;

    public Transform dragTarget;
    /// <summary>
    /// When null, the nearest Canvas on or above dragTarget is used instead, unless dragTarget is
    /// that Canvas itself.
    /// </summary>
    public RectTransform dragingParentNode;
    /// <summary>
    /// When false, release only puts the element back under its original parent and sibling index,
    /// keeping the world position it was dropped at.
    /// </summary>
    public bool releaseAutoBack = true;
    public bool needDragReset = true;

    [Header("Hover")]
    public bool sendHoverEvent;
    public string onHoverMethodName = "OnHover";
    public string onHoverOutMethodName = "OnHoverOut";
    public Transform triggerPos;
    public float triggerRadius = 1f;

    /// <summary>
    /// Raised before the canDrag and DragValidCheckEvent gates, so it fires even for drags that are
    /// then refused.
    /// </summary>
    public event Action<UGUIDrag, PointerEventData> OnPrevBeginDragAction;
    public event Action<UGUIDrag, PointerEventData> OnBeginDragAction;
    public event Action<UGUIDrag, PointerEventData> OnDragAction;
    public event Action<UGUIDrag, PointerEventData> OnEndDragAction;
    public event Action<UGUIDrag> OnTweenStartAction;
    public event Action<UGUIDrag> OnTweenOverAction;
    /// <summary>
    /// Handlers are called one by one so each result counts; the first false cancels the drag.
    /// </summary>
    public event Func<PointerEventData, bool> DragValidCheckEvent;

    public bool canDrag { get { return m_canDrag; } set { m_canDrag = value; } }
    public bool isDragging { get { return m_isDragging; } }

    bool m_canDrag = true;
    bool m_isDragging;
    bool m_isTweening;
    bool m_isHover;
    Tween m_backTween;
    Vector3 m_originPos;
    Vector3 m_originScale = Vector3.one;
    Vector3 m_originEuler;
    Transform m_originParent;
    int m_originIndex;
    /// <summary>
    /// World-space gap between the element and the grab point, so the element does not snap its
    /// pivot to the pointer.
    /// </summary>
    Vector3 m_dragOffset;

    void Awake()
    {
        if (dragTarget == null)
        {
            dragTarget = transform;
        }
    }

    void Start()
    {
        CacheOrigin();
    }

    public Vector3 GetOriginScale()
    {
        return m_originScale;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!enabled || !gameObject.activeInHierarchy)
        {
            return;
        }
        if (OnPrevBeginDragAction != null)
        {
            OnPrevBeginDragAction(this, eventData);
        }
        if (!m_canDrag)
        {
            return;
        }
        if (DragValidCheckEvent != null)
        {
            foreach (Func<PointerEventData, bool> check in DragValidCheckEvent.GetInvocationList())
            {
                if (!check(eventData))
                {
                    return;
                }
            }
        }
        if (m_isTweening)
        {
            // Caught while flying home: the origin of the last drag still holds.
            m_backTween.Kill();
            m_isTweening = false;
        }
        else if (!m_isDragging)
        {
            // A begin that arrives while already dragging keeps the first origin instead of
            // caching the lifted state.
            CacheOrigin();
        }

        Transform dragParent = dragingParentNode;
        if (dragParent == null)
        {
            Canvas canvas = dragTarget.GetComponentInParent<Canvas>();
            dragParent = canvas != null && canvas.transform != dragTarget ? canvas.transform : null;
        }
        if (dragParent != null)
        {
            if (dragTarget.parent != dragParent)
            {
                dragTarget.SetParent(dragParent);
            }
            dragTarget.SetAsLastSibling();
        }

        // Example: target at (5,0,0) grabbed at (4,1,0) gives offset (1,-1,0); moving the pointer
        // to (6,1,0) then places the target at (7,0,0).
        m_dragOffset = dragTarget.position - PointerToWorld(eventData.position);
        m_isDragging = true;
        m_isHover = false;
        if (OnBeginDragAction != null)
        {
            OnBeginDragAction(this, eventData);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!m_isDragging || !enabled)
        {
            return;
        }
        dragTarget.position = PointerToWorld(eventData.position) + m_dragOffset;
        if (OnDragAction != null)
        {
            OnDragAction(this, eventData);
        }
        if (sendHoverEvent && m_isDragging)
        {
            Transform point = triggerPos != null ? triggerPos : dragTarget;
            // Layer mask -1 takes every layer, and only colliders whose z lies between -100 and
            // 100 count.
            Collider2D[] hits = Physics2D.OverlapPointAll(point.position, -1, -100, 100);
            if (hits.Length > 0)
            {
                // OnHover is sent on every drag frame that finds an overlap, with the colliders
                // found; OnHoverOut only once when overlaps stop.
                m_isHover = true;
                gameObject.SendMessage(onHoverMethodName, hits, SendMessageOptions.DontRequireReceiver);
            }
            else if (m_isHover)
            {
                m_isHover = false;
                gameObject.SendMessage(onHoverOutMethodName, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!m_isDragging || !enabled)
        {
            return;
        }
        // Cleared before OnEndDragAction so a listener sees the drag as over and may call
        // BackPosition itself.
        m_isDragging = false;
        if (OnEndDragAction != null)
        {
            OnEndDragAction(this, eventData);
        }
        // A listener that disabled the drag or started the return itself has taken the element over.
        if (!enabled || m_isTweening)
        {
            return;
        }
        if (releaseAutoBack)
        {
            BackPosition();
        }
        else
        {
            RestoreParent();
        }
    }

    /// <summary>
    /// Tweens the element back to its origin (position, scale, rotation, parent) and raises the
    /// tween start and over actions.
    /// </summary>
    public void BackPosition()
    {
        // Public so listeners can start the return; any return already running is killed first,
        // and m_isTweening then keeps OnEndDrag from starting another.
        m_isDragging = false;
        m_isHover = false;
        if (m_backTween != null)
        {
            m_backTween.Kill();
        }
        // Reparented first because m_originPos and m_originEuler are local to the original parent.
        RestoreParent();
        m_isTweening = true;
        if (OnTweenStartAction != null)
        {
            OnTweenStartAction(this);
        }
        Sequence seq = DOTween.Sequence();
        seq.Append(dragTarget.DOLocalMove(m_originPos, BACK_TIME));
        seq.Join(dragTarget.DOScale(m_originScale, BACK_TIME));
        seq.Join(dragTarget.DOLocalRotate(m_originEuler, BACK_TIME));
        // Killing the sequence, as a new drag catching it does, skips this callback, so
        // OnTweenOverAction is not raised for that return.
        seq.OnComplete(() =>
        {
            m_isTweening = false;
            m_backTween = null;
            if (OnTweenOverAction != null)
            {
                OnTweenOverAction(this);
            }
        });
        m_backTween = seq;
    }

    void CacheOrigin()
    {
        m_originPos = dragTarget.localPosition;
        m_originScale = dragTarget.localScale;
        m_originEuler = dragTarget.localEulerAngles;
        m_originParent = dragTarget.parent;
        m_originIndex = 0;
        if (m_originParent != null)
        {
            for (int i = 0; i < m_originParent.childCount; i++)
            {
                if (m_originParent.GetChild(i) == dragTarget)
                {
                    m_originIndex = i;
                }
            }
        }
    }

    void RestoreParent()
    {
        if (m_originParent != null && dragTarget.parent != m_originParent)
        {
            dragTarget.SetParent(m_originParent);
            dragTarget.SetSiblingIndex(m_originIndex);
        }
    }

    Vector3 PointerToWorld(Vector2 screenPos)
    {
        Camera cam = InputUtil.GetEventCamera(this);
        Vector3 world;
        // Projects the screen point onto the plane of dragTarget's rectangle through the event
        // camera, so motion stays in that plane.
        RectTransformUtility.ScreenPointToWorldPointInRectangle(dragTarget as RectTransform, screenPos, cam, out world);
        return world;
    }
}
