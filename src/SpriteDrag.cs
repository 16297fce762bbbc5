/*
 * Lets a world sprite be pressed and dragged with the mouse, polled in Update. A press counts only
 * if no other SpriteDrag holds the GameData drag slot, the pointer is not on UI, and this is the
 * first enabled SpriteDrag met among the sorted raycast hits. Drag begin caches the transform and
 * sorting, applies the drag scale, rotation, z offset and sorting, and claims GameData. Each held
 * frame eases toward the pointer and can send hover messages. Release tweens scale and rotation
 * back, optionally the position, then restores sorting.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Drags a world sprite with the mouse: pressed on its collider (topmost draggable wins, one sprite
/// at a time through GameData), it follows the pointer, sends hover messages from triggerPos and,
/// with releaseAutoBack, tweens back on release. Tells its GameObject "OnDragBegan"/"OnDragEnd".
/// </summary>
public class SpriteDrag : MonoBehaviour
{
    public enum TriggerType
    {
        Point,
        Circle,
        Range
    }

    const float BACK_TIME = 0.3f;

    public Camera rayCastCamera;
    public Transform dragTarget;
    public bool releaseAutoBack = true;

    [Header("Drag")]
    public float dragChangeScale = 1f;
    public float dragChangeRotate;
    public float dragOffsetZ;
    public string dragSortLayerName;
    public int dragChangeOrder;
    public bool isDragOriginPoint;
    public Vector2 dragOffset;

    [Header("Hover")]
    public bool sendHoverEvent;
    public string onHoverMethodName = "OnHover";
    public string onHoverOutMethodName = "OnHoverOut";
    public Transform triggerPos;
    public TriggerType triggerType;
    public float triggerRadius = 1f;
    public Vector2 triggerRange;
    /// <summary>
    /// -1 selects every layer.
    /// </summary>
    public LayerMask dropRayCastMask = -1;
    public bool dropIgnoreBottom;

    public bool canDrag { get { return m_canDrag; } set { m_canDrag = value; } }

    protected bool m_isDown;
    protected bool m_canDrag = true;
    protected bool m_isDragging;
    /// <summary>
    /// Lerp factor toward the pointer each frame; 1 means the sprite sits exactly on it.
    /// </summary>
    protected float m_dragMoveDamp = 1f;
    protected Vector3 m_cachePosition;
    protected Vector3 m_cacheScale;
    protected Vector3 m_cacheRotation;
    protected Vector3 m_currentPosition;
    protected Vector3 m_dragOffset;
    protected Vector3 m_screenPosition;

    Vector3 m_pressMouse;
    SpriteRenderer[] m_renderers;
    string[] m_layerNames;

    protected virtual void Start()
    {
        if (dragTarget == null)
        {
            dragTarget = transform;
        }
        if (rayCastCamera == null)
        {
            rayCastCamera = Camera.main;
        }
        if (triggerPos == null)
        {
            triggerPos = dragTarget;
        }
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Cleared on every press, so a press that misses this sprite never continues an
            // earlier drag.
            m_isDown = false;
            m_pressMouse = Input.mousePosition;
            if (m_canDrag && IsPressOnMe())
            {
                OnBeforeTouch();
                m_isDown = true;
            }
        }
        else if (m_isDown)
        {
            if (Input.GetMouseButton(0))
            {
                if (!m_isDragging)
                {
                    // The drag begins on the first frame the button is still held after the press,
                    // not on the press frame itself.
                    OnMouseBeginDrag();
                }
                OnMouseDragHandler();
            }
            else
            {
                OnMouseUpHandler();
            }
        }
    }

    void OnDisable()
    {
        // A drag cut off by disabling ends without events; the sprite stays where it is.
        m_isDown = false;
        m_isDragging = false;
        GameData data = GameData.GetInstance();
        // Only the owner clears the shared slot.
        if (data.m_drag == this)
        {
            data.m_drag = null;
            data.IsDragOne = false;
        }
    }

    bool IsPressOnMe()
    {
        GameData data = GameData.GetInstance();
        // Another sprite holding the slot blocks the press; a set IsDragOne with no owner does
        // not.
        if ((data.IsDragOne && data.m_drag != null && data.m_drag != this) || InputUtil.CheckMouseOnUI())
        {
            return false;
        }
        Vector3 point = rayCastCamera.ScreenToWorldPoint(Input.mousePosition);
        // A zero-length ray from the pointer's world point returns every collider under it.
        RaycastHit2D[] hits = Physics2D.RaycastAll(point, Vector2.zero, 0f, -1);
        foreach (RaycastHit2D hit in Helper.SortArrayByOrderInLayer(hits))
        {
            SpriteDrag drag = hit.collider.GetComponentInParent<SpriteDrag>();
            if (drag != null && drag.enabled)
            {
                // The first hit with an enabled SpriteDrag decides, and GetComponentInParent lets
                // a child collider stand for its parent's SpriteDrag.
                return drag == this;
            }
        }
        return false;
    }

    protected virtual void OnBeforeTouch()
    {
    }

    protected virtual void OnMouseBeginDrag()
    {
        if (!enabled || !m_isDown || !m_canDrag)
        {
            return;
        }
        // Following starts at 0.3 of the gap a frame and grows by 0.01 each drag frame, reaching 1
        // after about 70 frames.
        m_dragMoveDamp = 0.3f;
        m_isDragging = true;
        // Running tweens, such as a return from the last release, are killed first, so the cache
        // takes the pose they were stopped at.
        dragTarget.DOKill();
        m_cachePosition = dragTarget.position;
        m_cacheScale = dragTarget.localScale;
        m_cacheRotation = dragTarget.localEulerAngles;
        if (dragChangeScale != 1)
        {
            dragTarget.DOScale(m_cacheScale * dragChangeScale, 0.25f);
        }
        if (dragChangeRotate != 0)
        {
            dragTarget.DOLocalRotate(m_cacheRotation + new Vector3(0, 0, dragChangeRotate), 0.4f);
        }
        // The z offset is added after caching, so the return tween restores the original z.
        dragTarget.position += new Vector3(0, 0, dragOffsetZ);

        m_renderers = dragTarget.GetComponentsInChildren<SpriteRenderer>();
        m_layerNames = new string[m_renderers.Length];
        // Each renderer's layer name is saved; the order shift is undone by subtraction in
        // RestoreSorting.
        for (int i = 0; i < m_renderers.Length; i++)
        {
            m_layerNames[i] = m_renderers[i].sortingLayerName;
            if (!string.IsNullOrEmpty(dragSortLayerName))
            {
                m_renderers[i].sortingLayerName = dragSortLayerName;
            }
            m_renderers[i].sortingOrder += dragChangeOrder;
        }

        // The target's screen depth makes ScreenToWorldPoint land on the target's own depth.
        m_screenPosition = rayCastCamera.WorldToScreenPoint(dragTarget.position);
        // The grab offset is taken where the press landed, however far the pointer moved since.
        m_currentPosition = rayCastCamera.ScreenToWorldPoint(new Vector3(m_pressMouse.x, m_pressMouse.y, m_screenPosition.z));
        // Without isDragOriginPoint the grab point is kept: pressing 0.5 left of centre keeps the
        // sprite 0.5 right of the pointer.
        m_dragOffset = isDragOriginPoint ? (Vector3)dragOffset : dragTarget.position - m_currentPosition;
        DoBeingDragAction();
    }

    protected virtual void OnMouseDragHandler()
    {
        if (!enabled || !m_isDragging || !m_canDrag)
        {
            return;
        }
        if (m_dragMoveDamp < 1f)
        {
            m_dragMoveDamp += 0.01f;
        }
        m_screenPosition = rayCastCamera.WorldToScreenPoint(dragTarget.position);
        m_currentPosition = rayCastCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, m_screenPosition.z)) + m_dragOffset;
        dragTarget.position = Vector3.Lerp(dragTarget.position, m_currentPosition, m_dragMoveDamp);

        if (!sendHoverEvent)
        {
            return;
        }
        // The hover test runs at triggerPos, which Start sets to the drag target when unset.
        Collider2D[] hits = OverlapTrigger(triggerType, triggerPos, triggerRadius, triggerRange, dropRayCastMask);
        if (hits.Length == 0)
        {
            // Sent to this object every frame nothing is under the trigger.
            gameObject.SendMessage(onHoverOutMethodName, SendMessageOptions.DontRequireReceiver);
            return;
        }
        foreach (Collider2D hit in hits)
        {
            // Each hit collider other than this object is told the dragged object;
            // dropIgnoreBottom stops after the first collider in the returned array.
            if (hit.gameObject != gameObject)
            {
                hit.SendMessage(onHoverMethodName, dragTarget.gameObject, SendMessageOptions.DontRequireReceiver);
            }
            if (dropIgnoreBottom)
            {
                break;
            }
        }
        // This object then gets the whole hit array, which SpriteCollisionTriggerTool reads.
        gameObject.SendMessage(onHoverMethodName, hits, SendMessageOptions.DontRequireReceiver);
    }

    protected virtual void OnMouseUpHandler()
    {
        m_isDown = false;
        if (!m_isDragging)
        {
            return;
        }
        m_isDragging = false;
        dragTarget.DOKill();
        DoEndDragAction();
        // IsDragOne is cleared here; m_drag was cleared in DoEndDragAction only if this sprite
        // held it.
        GameData.GetInstance().IsDragOne = false;

        // Scale and rotation return on every release; position returns only with releaseAutoBack.
        dragTarget.DOScale(m_cacheScale, BACK_TIME);
        dragTarget.DOLocalRotate(m_cacheRotation, BACK_TIME);
        if (releaseAutoBack)
        {
            // Sorting comes back when the return tween completes, so the sprite stays drawn on the
            // drag layer while flying back.
            dragTarget.DOMove(m_cachePosition, BACK_TIME).OnComplete(RestoreSorting);
        }
        else
        {
            RestoreSorting();
        }
    }

    void RestoreSorting()
    {
        // Null once sorting has already been restored.
        if (m_renderers == null)
        {
            return;
        }
        for (int i = 0; i < m_renderers.Length; i++)
        {
            // Renderers destroyed during the drag are skipped.
            if (m_renderers[i] != null)
            {
                m_renderers[i].sortingLayerName = m_layerNames[i];
                m_renderers[i].sortingOrder -= dragChangeOrder;
            }
        }
        m_renderers = null;
    }

    protected void DoBeingDragAction()
    {
        GameData data = GameData.GetInstance();
        data.m_drag = this;
        data.IsDragOne = true;
        gameObject.SendMessage("OnDragBegan", SendMessageOptions.DontRequireReceiver);
    }

    protected void DoEndDragAction()
    {
        GameData data = GameData.GetInstance();
        if (data.m_drag == this)
        {
            data.m_drag = null;
        }
        gameObject.SendMessage("OnDragEnd", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// The 2D colliders under a trigger point: the point itself, a circle of radius, or a box of
    /// half extents range turned with the point.
    /// </summary>
    public static Collider2D[] OverlapTrigger(TriggerType type, Transform point, float radius, Vector2 range, int mask)
    {
        if (type == TriggerType.Circle)
        {
            // Colliders are searched between depths -100 and 100 in all three tests.
            return Physics2D.OverlapCircleAll(point.position, radius, mask, -100, 100);
        }
        if (type == TriggerType.Range)
        {
            // Corners (-x, +y) and (+x, -y) go to world space with the point's position and
            // rotation; OverlapAreaAll tests the axis-aligned box they span. Range (1, 0.5)
            // unturned at the origin gives (-1, 0.5) and (1, -0.5).
            Matrix4x4 tranM = Matrix4x4.TRS(point.position, point.rotation, Vector3.one);
            Vector2 p1 = tranM.MultiplyPoint(new Vector2(-range.x, range.y));
            Vector2 p2 = tranM.MultiplyPoint(new Vector2(range.x, -range.y));
            return Physics2D.OverlapAreaAll(p1, p2, mask, -100, 100);
        }
        // Point is the fallback for any other type.
        return Physics2D.OverlapPointAll(point.position, mask, -100, 100);
    }
}
