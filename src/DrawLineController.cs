/*
 * Feeds left mouse input to a RenderTexturePainter. A press calls ClickDraw in click mode, holding
 * the button calls Drawing otherwise, and releasing it always calls EndDraw.
 */
using UnityEngine;
using System.Collections;

public class DrawLineController : MonoBehaviour
{
    public RenderTexturePainter painter;
    bool m_isEraser;
    bool m_clickDraw;
    IEnumerator Start()
    {
        // 如果有指哪打哪，需要处于渲染完成后
        yield return new WaitForEndOfFrame();
        if (painter)
        {
            m_isEraser = painter.isErase;
        }
    }

    void Update()
    {
        // m_clickDraw picks between one ClickDraw per press and continuous Drawing while the
        // button is held; both calls pass null for their optional arguments.
        if (Input.GetMouseButtonDown(0) && painter && m_clickDraw)
        {
                painter.ClickDraw(Input.mousePosition, null, null, painter.brushScale, null, null);
        }
        if (Input.GetMouseButton(0) && painter && !m_clickDraw)
        {
                painter.Drawing(Input.mousePosition, null);
        }
        if (Input.GetMouseButtonUp(0) && painter)
        {
                painter.EndDraw();
        }
    }
}
