/*
 * Erases a set of painter canvases along a tool drag and tracks the cleaning with an optional
 * completion checker. At drag begin, particles start and each initialised canvas is switched to
 * erase with this tool's pen and scale. Each drag update draws the projected trigger point on
 * those canvases and on the checker. The start event fires once per stroke while progress is
 * between 0.2 and 0.4, and is_complete is set once progress passes completeRate. Particles stop
 * when the drag tween is over.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScribbleCleanTool : BaseTool
{
    [Header("Scribble Clean Tool")]
    public ParticleSystem draggingParticle;
    public Particle2DSystem draggingParticle2d;
    public RenderTexturePainter[] painterCanvas;
    public Texture2D penTex;

    [Header("Complete Checker")]
    public PaintCompleteChecker check;
    public UnityEvent OnCheckComplete;
    public UnityEvent onCheckStart;//检测开始
    /// <summary>
    /// Keeps onCheckStart to one call per stroke; it is cleared at drag end.
    /// </summary>
    private bool isOnCheckStart;

    /// <summary>
    /// Progress must strictly exceed this value; with 0.9, progress of exactly 0.9 does not
    /// complete.
    /// </summary>
    public float penScale = 1, completeRate = 0.9f;

    public void ResetPainter()
    {
        foreach (var item in painterCanvas)
        {
            item.ResetCanvas();
        }
    }

    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);

        if (draggingParticle)
        {
            draggingParticle.Play();
        }
        if (draggingParticle2d)
        {
            draggingParticle2d.ResetParticle();
            draggingParticle2d.Play();
        }

        // Canvases that are null or not yet initialised are skipped here and in the drawing loops.
        foreach (var item in painterCanvas)
        {
            if (item != null && item.isInited)
            {
                item.penTex = penTex != null ? penTex : item.penTex;
                item.brushScale = penScale;
                item.isErase = true;
            }
        }

        ScribbleTool.DisableCurrentScribbleTool();
    }

    protected override void OnDragTool(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragTool(drag, eventData);
        Transform tar = m_drag.triggerPos != null ? m_drag.triggerPos : m_drag.dragTarget;
        Vector3 pos = Camera.main.WorldToScreenPoint(tar.position);
        foreach (var item in painterCanvas)
        {
            if (item != null && item.isInited)
            {
                item.Drawing(pos);
            }
        }
        if (check)
        {
            check.Drawing(pos, null, false);
            // Because the flag resets each stroke, a new stroke that starts with progress still in
            // the window fires the event again. For example, 0.3 and then 0.35 fires twice, while
            // 0.5 fires nothing.
            if (check.Progress > 0.2f && check.Progress < 0.4f && !isOnCheckStart)
            {
                onCheckStart.Invoke();
                isOnCheckStart = true;
            }
            // Only the flag is set here. OnCheckComplete is raised separately through OnComplete.
            if (!is_complete && check.Progress > completeRate)
            {
                is_complete = true;
            }
        }
    }

    public void OnComplete()
    {
        OnCheckComplete.Invoke();
    }

    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);

        foreach (var item in painterCanvas)
        {
            if (item != null && item.isInited)
            {
                item.EndDraw();
            }
        }
        if (check)
        {
            check.EndDraw();
            isOnCheckStart = false;
        }
    }

    public override void CompleteAction()
    {
        foreach (var item in painterCanvas)
        {
            // Clears every listed canvas, without the initialised check used in the drag loops.
            item.ClearCanvas();
        }
    }

    protected override void OnDragToolTweenOver(UGUIDrag drag)
    {
        base.OnDragToolTweenOver(drag);

        if (draggingParticle)
        {
            draggingParticle.Stop();
        }

        if (draggingParticle2d)
        {
            draggingParticle2d.Stop(false);
        }
    }

    public override void ResetStatus()
    {
        // Resets the completion flag, the checker and all canvases, so progress counts from zero
        // again.
        is_complete = false;
        if (check)
        {
            check.Reset();
        }
        ResetPainter();
    }

    public override void InitStatus()
    {
    }

    void OnDisable()
    {
    }
}
