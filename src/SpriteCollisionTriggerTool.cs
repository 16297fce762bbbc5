using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The SpriteDrag counterpart of CollisionTriggerTool: turns on the drag's hover messages, raises
/// onHover while the drag is over one of cols (kept in hoverCollider2D), and re-raises the drag's
/// begin and end as onBeginDrag / onEndDrag.
/// </summary>
public class SpriteCollisionTriggerTool : MonoBehaviour
{
    public Collider2D[] cols;
    public Collider2D hoverCollider2D;
    public UnityEvent onBeginDrag = new UnityEvent();
    public UnityEvent onEndDrag = new UnityEvent();
    public UnityEvent onHover = new UnityEvent();

    void Start()
    {
        SpriteDrag drag = GetComponent<SpriteDrag>();
        if (drag)
        {
            drag.sendHoverEvent = true;
            drag.onHoverMethodName = "OnSpriteToolHover";
            drag.onHoverOutMethodName = "OnSpriteToolHoverOut";
        }
    }

    // Also reached with the dragged GameObject when another sprite drag hovers this one.
    void OnSpriteToolHover(object hoverObjs)
    {
        Collider2D[] hits = hoverObjs as Collider2D[];
        if (!enabled || hits == null)
        {
            return;
        }
        foreach (Collider2D hit in hits)
        {
            foreach (Collider2D col in cols)
            {
                if (hit == col)
                {
                    hoverCollider2D = hit;
                    onHover.Invoke();
                    return;
                }
            }
        }
        hoverCollider2D = null;
    }

    void OnSpriteToolHoverOut()
    {
        hoverCollider2D = null;
    }

    void OnDragBegan()
    {
        hoverCollider2D = null;
        onBeginDrag.Invoke();
    }

    void OnDragEnd()
    {
        onEndDrag.Invoke();
    }
}
