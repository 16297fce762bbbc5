/*
 * A draggable pen that paints onto RenderTexturePainter canvases. Drag begin claims the shared
 * currentTool slot and pushes the pen settings into each initialised canvas, each drag step draws
 * at the screen point of triggerPos or the drag target, and drag end ends the stroke. Only the
 * current tool paints, so once another tool takes currentTool or DisableCurrentScribbleTool clears
 * it, later drag steps no longer draw.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Pen tool that scribbles on its painter canvases while dragged. It registers itself as the
/// current tool; a disabled pen stops drawing until it is picked up again.
/// </summary>
public class ScribbleTool : BaseTool
{
    [Space]
    [Header("Scribble Tool")]
    public RenderTexturePainter[] painterCanvas;
    public Texture2D penTex;
    public Color penColor = Color.white;
    public float penScale = 1;

    public static void DisableCurrentScribbleTool()
    {
        // Does nothing unless the current tool is a pen.
        ScribbleTool tool = BaseTool.currentTool as ScribbleTool;
        if (tool != null)
        {
            tool.ResetAnim();
            BaseTool.currentTool = null;
            tool.EndDraw();
            if (tool.tool_used_sprite != null)
            {
                // The idle picture is put back only when a used sprite is set.
                tool.tool_default_Image.sprite = tool.m_tool_default_sprite;
            }
        }
    }

    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);
        currentTool = this;
        foreach (var item in painterCanvas)
        {
            if (item != null && item.isInited)
            {
                // A null penTex keeps the canvas's existing pen texture.
                item.penTex = penTex != null ? penTex : item.penTex;
                item.penColor = penColor;
                item.brushScale = penScale;
                // Clearing isErase makes a canvas left in erase mode paint again.
                item.isErase = false;
            }
        }
    }

    protected override void OnDragTool(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragTool(drag, eventData);
        if (currentTool != this)
        {
            return;
        }
        // Paints where triggerPos is, falling back to the drag target.
        Transform tar = m_drag.triggerPos != null ? m_drag.triggerPos : m_drag.dragTarget;
        Vector3 pos = Camera.main.WorldToScreenPoint(tar.position);
        foreach (var item in painterCanvas)
        {
            if (item != null && item.isInited)
            {
                item.Drawing(pos);
            }
        }
    }

    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);
        EndDraw();
    }

    public override void ResetStatus()
    {
        base.ResetStatus();
        ResetAnim();
        if (currentTool == this)
        {
            currentTool = null;
        }
        foreach (var item in painterCanvas)
        {
            if (item != null && item.isInited)
            {
                // Resetting the pen also clears every initialised canvas.
                item.ResetCanvas();
            }
        }
    }

    void EndDraw()
    {
        foreach (var item in painterCanvas)
        {
            if (item != null && item.isInited)
            {
                item.EndDraw();
            }
        }
    }
}
