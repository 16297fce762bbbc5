/*
 * Scrolls a horizontal strip of pages by moving content's anchored x. m_originX is the content x
 * of page 0, and page n sits at m_originX - n * pageWidth. Drags move the content within the first
 * and last page, and release rounds to the nearest page and tweens there; GotoPage does the same
 * for a chosen page.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// A horizontal paged strip: content holds one child a page, each pageWidth wide. Drags, its own
/// or handed on by tools, scroll it; on release it snaps to the nearest page.
/// </summary>
public class PageView : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    const float PAGE_TIME = 0.3f;

    public RectTransform content;
    public float pageWidth;
    public int currentPage;

    float m_originX;
    float m_startX;
    float m_pressX;
    bool m_isDragging;

    int PageCount { get { return Mathf.Max(1, content.childCount); } }

    void Awake()
    {
        if (content != null)
        {
            // Works back from the starting page to page 0: x -800 on page 2 with width 400 gives
            // an origin of 0.
            m_originX = content.anchoredPosition.x + currentPage * pageWidth;
        }
    }

    public void GotoPage(int page, bool anim)
    {
        if (content == null)
        {
            return;
        }
        m_isDragging = false;
        currentPage = Mathf.Clamp(page, 0, PageCount - 1);
        float x = m_originX - currentPage * pageWidth;
        content.DOKill();
        content.DOAnchorPosX(x, PAGE_TIME);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (content == null || !enabled)
        {
            return;
        }
        content.DOKill();
        m_isDragging = true;
        m_startX = content.anchoredPosition.x;
        m_pressX = PointerX(eventData.position);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!m_isDragging)
        {
            return;
        }
        float x = m_startX + PointerX(eventData.position) - m_pressX;
        // Clamped between the last page's position and the first page's, so the strip cannot be
        // dragged past either end.
        x = Mathf.Clamp(x, m_originX - (PageCount - 1) * pageWidth, m_originX);
        content.anchoredPosition = new Vector2(x, content.anchoredPosition.y);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!m_isDragging)
        {
            return;
        }
        // For example, origin 0, width 400 and content x -620 give 1.55, which rounds to page 2.
        GotoPage(Mathf.RoundToInt((m_originX - content.anchoredPosition.x) / pageWidth), true);
    }

    float PointerX(Vector2 screenPos)
    {
        Camera cam = InputUtil.GetEventCamera(this);
        Vector3 world;
        RectTransformUtility.ScreenPointToWorldPointInRectangle(content, screenPos, cam, out world);
        // Pointer x is taken in the parent's space, the space content's anchored position moves
        // in, so pointer movement maps straight onto content movement.
        return content.parent.InverseTransformPoint(world).x;
    }
}
