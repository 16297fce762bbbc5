/*
 * Washes foam off a set of FoamTools while dragged, and reports once when the last foam is gone.
 * Drag begin starts the shower particle and releases whichever FoamTool is current. Each drag step
 * removes foam near the trigger point, and the particle stops when the drag tween ends.
 */
using UnityEngine.Events;
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;

public class FoamCleanTool : BaseTool
{
    [Space]
    [Header("Foam Clean Tool")]
    public ParticleSystem showerParticle;
    public FoamTool[] foamTools;
    public UnityEvent onCleanComplete;

    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);
        if (showerParticle)
        {
            showerParticle.Play();
        }
        FoamTool.DisableCurrentFoamTool();  
    }

    protected override void OnDragTool(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragTool(drag, eventData);
        // Foam is counted before and after removal, so completion fires only on the step that
        // clears the last foam. For example, 2 before and 0 after fires, while the next step sees
        // 0 before and skips.
        int foamCount = 0;
        for (int j = 0; j < foamTools.Length; j++)
        {
            foamCount += foamTools[j].foamCount;
        }
        for (int i = 0; i < foamTools.Length; i++)
        {
            foamTools[i].RemoveFoam(m_drag.triggerPos.position, drag.triggerRadius);       
        }
        int offCount = 0;
        for (int i = 0; i < foamTools.Length; i++)
        {
            offCount += foamTools[i].foamCount;
        }
        if (foamCount > 0 && offCount == 0)
        {
            onCleanComplete.Invoke();
            is_complete = true;
        }
        
    }

    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);
    }

    protected override void OnDragToolTweenOver(UGUIDrag drag)
    {
        base.OnDragToolTweenOver(drag);
        if (showerParticle)
        {
            showerParticle.Stop();
        }
    }

    public override void ResetStatus()
    {
        base.ResetStatus();
    }

    public override void InitStatus()
    {
    }

    /// <summary>
    /// Ends any drag state when the component is disabled, passing null event data.
    /// </summary>
    void OnDisable()
    {
        OnDragToolEnd(m_drag, null);
    }
}
