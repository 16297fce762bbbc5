/*
 * Drags a sticker sprite in one of two modes, chosen when the drag begins. A grab near the
 * sprite's position moves it, while a grab further out rotates and scales it about its start
 * position. During the drag, position changes are smoothed by a damping factor that rises from 0.3
 * toward 1. When hover events are enabled, the handler reports overlapping colliders by
 * SendMessage. drag_target is set at drag begin and is required by the drag and mouse-up handlers,
 * and DOTween animations on the target are killed at begin and end.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 贴纸控制器
/// </summary>
public class PasterController : SpriteDrag
{
    /// <summary>
    /// Chosen once per drag in OnMouseBeginDrag and not changed until the next drag begins.
    /// </summary>
    public enum DragType
    {
        Move,
        RotateScale
    }

    /// <summary>
    /// Pointer world position from the previous drag update. Rotation and scaling compare it with
    /// the current one.
    /// </summary>
    protected Vector3 lastFramePos;
    public DragType dragType;
    public Transform drag_tips;
    /// <summary>
    /// Cleared in Start and set at each drag begin. The drag and mouse-up handlers return early
    /// while it is null.
    /// </summary>
    protected Transform drag_target;

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        if(drag_tips)
            Helper.Hide(drag_tips);
        drag_target = null;
    }

    protected override void OnBeforeTouch()
    {
    }

    protected override void OnMouseBeginDrag()
    {
        // Set before the enabled and pressed check, so even an aborted begin lets the drag handler
        // proceed to its own checks.
        drag_target = transform;
        if (!enabled || m_isDown == false)
            return;
        
        // Lerp factor for position smoothing. It starts low and OnMouseDragHandler raises it by
        // 0.01 per update.
        m_dragMoveDamp = 0.3f;
        m_canDrag = true;
        m_isDragging = true;
        dragTarget.DOKill();
        m_cachePosition = dragTarget.position;
        m_cacheScale = dragTarget.localScale;
        m_cacheRotation = dragTarget.localEulerAngles;

        // Scale and rotation tweens run only when the factors differ from their neutral values, 1
        // and 0.
        if (dragChangeScale != 1)
        {
            dragTarget.DOScale(m_cacheScale * dragChangeScale, 0.25f);
        }

        if (dragChangeRotate != 0)
        {
            dragTarget.DOLocalRotate(m_cacheRotation + new Vector3(0, 0, dragChangeRotate), 0.4f);
        }

        // Shifts the target by dragOffsetZ along z for the drag. m_cachePosition keeps the
        // pre-drag position, which serves as the pivot for rotate and scale.
        dragTarget.position += new Vector3(0, 0, dragOffsetZ);
        m_currentPosition = m_cachePosition;
        m_dragOffset = Vector3.zero;

        // Moves every child sprite to the drag sorting layer and raises its order by
        // dragChangeOrder.
        SpriteRenderer[] spArray = dragTarget.GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < spArray.Length; i++)
        {
            spArray[i].sortingLayerName = dragSortLayerName;
            spArray[i].sortingOrder += dragChangeOrder;
        }

        m_screenPosition = rayCastCamera.WorldToScreenPoint(dragTarget.position);

        // Grab offset from the pointer to the sprite. When isDragOriginPoint is set it stays zero,
        // so with a positive x scale the drag is always a Move.
        if (!isDragOriginPoint)
        {
            m_dragOffset = dragTarget.position - rayCastCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, m_screenPosition.z));
        }

        m_screenPosition = rayCastCamera.WorldToScreenPoint(dragTarget.position);
        Vector3 currentScreenSpace = new Vector3(Input.mousePosition.x, Input.mousePosition.y, m_screenPosition.z);

        m_currentPosition = rayCastCamera.ScreenToWorldPoint(currentScreenSpace);
        lastFramePos = m_currentPosition;

        // The threshold scales with the sprite's x scale. At scale 1, a grab 0.8 from the position
        // gives RotateScale and a grab 0.5 gives Move; at scale 2, the cut-off becomes 1.4.
        if (m_dragOffset.magnitude >= 0.7f*dragTarget.localScale.x)
        {
            dragType = DragType.RotateScale;
        }
        else
        {
            dragType = DragType.Move;
        }

        DoBeingDragAction();
    }

    /*
         * 缩放和旋转拖拽的算法：
         *  z轴的旋转：（当前点和开始点的连线）绕我们图片中心点的起始位置开始到当前点 旋转的角度
         *  scale 缩放：（当前点和开始点的连线） 上一帧和 当前帧的距离 的差 作为缩放系数
         * 
         * 
        */
    protected override void OnMouseDragHandler()
    {
        // A drag can arrive without an earlier begin, so the begin logic is run lazily here.
        if (enabled && !m_isDragging)
        {
            OnMouseBeginDrag();
        }

        if (!drag_target)
            return;

        if (!enabled || !m_isDragging)
        {
            return;
        }

        // Starting at 0.3, the factor reaches about 1 after 70 updates. From then on the target
        // follows the pointer without smoothing.
        if (m_dragMoveDamp < 1.0f)
        {
            m_dragMoveDamp += 0.01f;
        }

        lastFramePos = m_currentPosition;

        m_screenPosition = rayCastCamera.WorldToScreenPoint(dragTarget.position);
        Vector3 currentScreenSpace = new Vector3(Input.mousePosition.x, Input.mousePosition.y, m_screenPosition.z);
        m_currentPosition = rayCastCamera.ScreenToWorldPoint(currentScreenSpace);

        // Damped point toward the raw pointer, computed before any grab offset is added. Only the
        // rotation branch uses it.
        Vector3 speedPos = Vector3.Lerp(dragTarget.position, m_currentPosition, m_dragMoveDamp);
        if (dragType == DragType.Move)   // 直接移动
        {
            // The target lerps toward the pointer plus either the measured grab offset or the
            // configured dragOffset.
            if (!isDragOriginPoint)
            {
                m_currentPosition = m_currentPosition + m_dragOffset;
            }
            else
            {
                m_currentPosition = m_currentPosition + (Vector3)dragOffset;
            }
            dragTarget.position = Vector3.Lerp(dragTarget.position, m_currentPosition, m_dragMoveDamp);
        }
        else
        {
            // 旋转和缩放分离
            // 求当前点和上一点的 z 轴的 叉积， z为正 则说明我们的旋转方向是顺时针，z为负则说明是逆时针
            Vector3 cross = Vector3.Cross(lastFramePos - m_cachePosition, speedPos - m_cachePosition);
            // The z of the cross product of the two arms from the start position takes its sign
            // from the pointer's turn direction. Its size grows with both arm lengths, and times
            // 10 it becomes the degrees passed to Rotate.
            float angle = cross.z * 10;
            dragTarget.transform.Rotate(0,0, angle);

            //缩放计算
            float disNum = (m_currentPosition - m_cachePosition).magnitude - (lastFramePos - m_cachePosition).magnitude;
            // The scale changes by how much the pointer's distance from the start position changed
            // since the last update. For example, going from 1.0 to 1.2 away at scale 1 gives 1.2.
            Vector3 ca = dragTarget.transform.localScale + new Vector3(disNum, disNum, disNum);
            float max = 2.0f;
            float min = 0.3f;
            float ff = ca.x;
            // Only the x component is clamped to 0.3–2 and applied to all axes, so the sticker
            // always ends up uniformly scaled.
            ff = Mathf.Clamp(ff, min, max);
            ca = new Vector3(ff, ff, ff);
            dragTarget.transform.localScale = ca;
        }

        if (sendHoverEvent)
        {
            Collider2D[] objArray = null;
            if (triggerType == TriggerType.Point)
            {
                objArray = Physics2D.OverlapPointAll(triggerPos.position, dropRayCastMask, -100, 100);
            }
            else if (triggerType == TriggerType.Circle)
            {
                objArray = Physics2D.OverlapCircleAll(triggerPos.position, triggerRadius, dropRayCastMask, -100, 100);
            }
            else if (triggerType == TriggerType.Range)
            {
                // Builds opposite corners of a box of half-size triggerRange, then moves and
                // rotates them by triggerPos. The two resulting points bound the area that is
                // queried.
                Vector2 p1 = new Vector2(-triggerRange.x, triggerRange.y);
                Vector2 p2 = new Vector2(triggerRange.x, -triggerRange.y);

                Matrix4x4 tranM = Matrix4x4.TRS(triggerPos.position, triggerPos.rotation, Vector3.one);
                p1 = tranM.MultiplyPoint(p1);
                p2 = tranM.MultiplyPoint(p2);

                objArray = Physics2D.OverlapAreaAll(p1, p2, dropRayCastMask, -100, 100);
            }

            if (objArray != null && objArray.Length > 0)
            {
                foreach (Collider2D obj in objArray)
                {
                    // Every overlapped collider except this object receives the dragged object.
                    // With dropIgnoreBottom, the loop stops after the first element, even if that
                    // element is this object.
                    if (obj.gameObject != gameObject)
                    {
                        obj.SendMessage(onHoverMethodName, dragTarget.gameObject, SendMessageOptions.DontRequireReceiver);
                    }

                    if (dropIgnoreBottom)
                    {
                        break;
                    }
                }

                // This object then receives the whole array, or the hover-out message when nothing
                // overlaps.
                gameObject.SendMessage(onHoverMethodName, objArray, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                gameObject.SendMessage(onHoverOutMethodName, SendMessageOptions.DontRequireReceiver);
            }
        }

    }

    protected override void OnMouseUpHandler()
    {
        if (!drag_target)
            return;
        // The pressed flag is cleared even when no drag was in progress.
        m_isDown = false;
        if (!enabled || !m_isDragging)
        {
            return;
        }

        m_isDragging = false;
        dragTarget.DOKill();
        DoEndDragAction();

        // Clears the shared single-drag flag once the drag has ended.
        GameData.GetInstance().IsDragOne = false;
    }
}
