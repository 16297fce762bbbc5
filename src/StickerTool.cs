/*
 * A BaseTool for stickers. When a drag of the tool ends, it hides the dragging tip, sends the page
 * view back to its current page if there is one, and raises m_OnToolEnd. It then converts the
 * release point from screen space to a world point on this object's rect plane, passes it to
 * CreateStickOnGameView and stops sounds.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;


/// <summary>
/// Sticker tool.贴纸工具
/// </summary>
public class StickerTool : BaseTool
{

    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        HideDraggingTip();
        // m_isDragTool stays true only when a page view exists.
        m_isDragTool = true;
        if (m_pageView)
        {
            m_pageView.GotoPage(m_pageView.currentPage, true);
        }
        else
        {
            m_isDragTool = false;
        }

        if (drag)
        {
            m_OnToolEnd.Invoke();
        }
        var img = drag.gameObject.GetComponent<Image>();
        var pos = this.transform.position;
        // pos starts as this object's position and is replaced by the point where the screen ray
        // meets this RectTransform's plane.
        RectTransformUtility.ScreenPointToWorldPointInRectangle(this.transform as RectTransform, eventData.position, Camera.main, out pos);
        CreateStickOnGameView(pos);
        StopSounds();
    }

    public void CreateStickOnGameView(Vector3 pos)
    {
    }
}
