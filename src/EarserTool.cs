/*
 * Drives one or more paint canvases from a dragged tool and draws along its path. On each drag
 * step, the tool's trigger point (or its drag target when no trigger point is set) is converted to
 * a screen point through the main camera and drawn on every initialised canvas. Drag end closes
 * each stroke. The particle starts with the drag and stops only when the drag's tween finishes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class EarserTool : BaseTool
{
    [Space]
    [Header("Earser Tool")]
    public RenderTexturePainter[] painterCanvas;
    public ParticleSystem dragingParticle;

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);
        if (dragingParticle)
        {
            dragingParticle.Play();
        }
    }

    protected override void OnDragTool(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragTool(drag, eventData);
        var pos = m_drag.triggerPos != null ? m_drag.triggerPos : m_drag.dragTarget;
        foreach (var item in painterCanvas)
        {
            if (item.isInited)
            {
                item.Drawing(Camera.main.WorldToScreenPoint(pos.position));
            }
        }
    }

    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);
        foreach (var item in painterCanvas)
        {
            if (item.isInited)
            {
                item.EndDraw();
            }
        }
    }

    protected override void OnDragToolTweenOver(UGUIDrag drag)
    {
        base.OnDragToolTweenOver(drag);
        if (dragingParticle)
        {
            dragingParticle.Stop();
        }
    }

    /// <summary>
    /// Left empty, so base.ResetStatus does not run for this tool.
    /// </summary>
    public override void ResetStatus()
    {
    }


    public override void InitStatus()
    {
    }
}
