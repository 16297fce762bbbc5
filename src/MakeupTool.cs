/*
 * Lets the user erase one or two painter canvases with a white pen along a drag, while a matching
 * temporary scribble painter records the same stroke. InitPainter runs at each drag begin; it sets
 * up or refreshes the main canvases and then rebuilds the temporary painters through
 * CreateTempPainter. Every drag update sends one screen position to each main canvas and its
 * temporary painter. At drag end, each temporary painter's render texture is drawn once onto its
 * main canvas with ClickDraw, and then the temporary painter is destroyed. So each stroke needs a
 * fresh InitPainter before any drag updates arrive.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MakeupTool : BaseTool
{
    [Space]
    [Header("Makeup Tool")]
    public RenderTexturePainter painterCanvas;
    /// <summary>
    /// Both main canvases get this pen texture. The temporary painters use it only when it is not
    /// null; otherwise they take the main canvas's own pen texture.
    /// </summary>
    public Texture2D penTex;
    public Texture2D sourceTex;
    /// <summary>
    /// ResetStatus puts this texture back onto the first canvas.
    /// </summary>
    public Texture2D originTex;
    /// <summary>
    /// Key into BasePageManager.loadedTexture2D, used whenever sourceTex is not assigned.
    /// </summary>
    public string sourceTexPath;

    /// <summary>
    /// Optional second canvas. When painterCanvas2 is not assigned, no temporary painter is built
    /// for it and every step for it is skipped.
    /// </summary>
    [Header("第二个")]
    public RenderTexturePainter painterCanvas2;
    public Texture2D sourceTex2;
    public string sourceTexPath2;

    /// <summary>
    /// Main canvases get penScale * 0.9, but temporary painters get penScale unchanged. For
    /// example, penScale 1 gives 0.9 on the main canvas and 1 on the temporary one.
    /// </summary>
    public float penScale = 1;
    /// <summary>
    /// These fields exist only from InitPainter until OnDragToolEnd destroys them. OnDragTool uses
    /// m_tempPainterCanvas without a null check, so it relies on a drag begin having run first.
    /// </summary>
    protected RenderTexturePainter m_tempPainterCanvas;
    protected RenderTexturePainter m_tempPainterCanvas2;

    /// <summary>
    /// 初始化画布
    /// </summary>
    public void InitPainter()
    {
        // The first time through, the source texture is chosen and Init() is called. In this
        // branch the dictionary lookup by sourceTexPath runs whenever sourceTex is unset, with no
        // empty-string guard.
        if (!painterCanvas.isInited)
        {
            if (sourceTex)
            {
                painterCanvas.sourceTexture = sourceTex;
            }
            else
            {
                painterCanvas.sourceTexture = BasePageManager.loadedTexture2D[sourceTexPath];
            }

            // In Scribble mode the chosen texture only supplies a width and height. The canvas
            // then starts from a new blank ARGB32 texture of that size, with no mipmaps.
            if (painterCanvas.paintType == RenderTexturePainter.PaintType.Scribble)
            {
                Texture2D texture = new Texture2D(painterCanvas.sourceTexture.width, painterCanvas.sourceTexture.height, TextureFormat.ARGB32, false);
                //  去除黑边
                texture.wrapMode = TextureWrapMode.Repeat;
                painterCanvas.sourceTexture = texture;
            }

            painterCanvas.Init();
        }
        else
        {
            // On an already initialised canvas, only the source texture is swapped, and only when
            // sourceTex or a non-empty path exists. Init() is not called again and no blank
            // texture is made.
            if (sourceTex)
            {
                painterCanvas.sourceTexture = sourceTex;
            }
            else if (!string.IsNullOrEmpty(sourceTexPath))
            {
                painterCanvas.sourceTexture = BasePageManager.loadedTexture2D[sourceTexPath];
            }
        }

        // Pen settings are reapplied on every call, so values changed elsewhere, such as isErase
        // being cleared at drag end, are restored before the next stroke.
        painterCanvas.penColor = Color.white;
        painterCanvas.canvasColor = Color.white;
        painterCanvas.isErase = true;
        painterCanvas.penTex = penTex;
        painterCanvas.brushScale = penScale*0.9F;
        painterCanvas.penMat.SetFloat("_Cutoff", 0.99f);


        if (painterCanvas2)
        {
            if (!painterCanvas2.isInited)
            {
                if (sourceTex2)
                {
                    painterCanvas2.sourceTexture = sourceTex2;
                }
                else
                {
                    painterCanvas2.sourceTexture = BasePageManager.loadedTexture2D[sourceTexPath2];
                }

                if (painterCanvas2.paintType == RenderTexturePainter.PaintType.Scribble)
                {
                    Texture2D texture = new Texture2D(painterCanvas2.sourceTexture.width, painterCanvas2.sourceTexture.height, TextureFormat.ARGB32, false);
                    //  去除黑边
                    texture.wrapMode = TextureWrapMode.Repeat;
                    painterCanvas2.sourceTexture = texture;
                }

                painterCanvas2.Init();
            }
            else
            {
                if (sourceTex2)
                {
                    painterCanvas2.sourceTexture = sourceTex2;
                }
                else if (!string.IsNullOrEmpty(sourceTexPath2))
                {
                    painterCanvas2.sourceTexture = BasePageManager.loadedTexture2D[sourceTexPath2];
                }
            }

            painterCanvas2.penColor = Color.white;
            painterCanvas2.canvasColor = Color.white;
            painterCanvas2.isErase = true;
            painterCanvas2.penTex = penTex;
            painterCanvas2.brushScale = penScale * 0.9F;
            painterCanvas2.penMat.SetFloat("_Cutoff", 0.99f);
        }

        // Runs after both canvases are set up, because the temporary painters copy their sorting,
        // size, shaders, mask and transforms.
        CreateTempPainter();
    }

    protected override void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);

        currentTool = this;

        // Called on every drag begin, so each stroke gets new temporary painters to replace the
        // ones destroyed at the previous drag end.
        InitPainter();
    }

    public override void ResetStatus()
    {
        if (painterCanvas)
        {
            // Only the first canvas is restored. UpdateSource is called after assigning the
            // texture.
            painterCanvas.sourceTexture = originTex;
            painterCanvas.UpdateSource();
        }
    }

    /// <summary>
    /// 生成缓存画笔
    /// </summary>
    protected virtual void CreateTempPainter()
    {
        // Removes any leftover temporary painters, so repeated calls never leave more than one per
        // canvas.
        if (m_tempPainterCanvas != null)
        {
            GameObject.DestroyImmediate(m_tempPainterCanvas.gameObject);
            m_tempPainterCanvas = null;
        }

        if (m_tempPainterCanvas2 != null)
        {
            GameObject.DestroyImmediate(m_tempPainterCanvas2.gameObject);
            m_tempPainterCanvas2 = null;
        }

        GameObject go = new GameObject("temp paint canvas");
        m_tempPainterCanvas = go.AddComponent<RenderTexturePainter>();
        m_tempPainterCanvas.sortingLayerName = painterCanvas.sortingLayerName;
        m_tempPainterCanvas.sortingOrder = painterCanvas.sortingOrder;
        // The temporary painter copies the main canvas's width and height and turns
        // useSourceTexSize off. It is always of Scribble type, whatever the main canvas's type.
        m_tempPainterCanvas.useSourceTexSize = false;
        m_tempPainterCanvas.canvasWidth = painterCanvas.canvasWidth;
        m_tempPainterCanvas.canvasHeight = painterCanvas.canvasHeight;
        m_tempPainterCanvas.paintShader = painterCanvas.paintShader;
        m_tempPainterCanvas.scribbleShader = painterCanvas.scribbleShader;
        m_tempPainterCanvas.paintType = RenderTexturePainter.PaintType.Scribble;
        if (sourceTex)
        {
            m_tempPainterCanvas.sourceTexture = sourceTex;
        }
        else
        {
            m_tempPainterCanvas.sourceTexture = BasePageManager.loadedTexture2D[sourceTexPath];
        }
        m_tempPainterCanvas.penTex = penTex != null?penTex:painterCanvas.penTex;
        m_tempPainterCanvas.maskTexture = painterCanvas.maskTexture;
        m_tempPainterCanvas.brushScale = penScale;
        // Auto-init is turned off so that Init() runs only after every field above is assigned.
        // isAutoDestroy is set on the painter.
        m_tempPainterCanvas.isAutoInit = false;
        m_tempPainterCanvas.isAutoDestroy = true;
        m_tempPainterCanvas.transform.parent = painterCanvas.transform.parent;
        // Same parent, scale and rotation as the main canvas, nudged 0.0001 along the parent's -z
        // so the two do not sit on exactly the same plane.
        m_tempPainterCanvas.transform.localPosition = painterCanvas.transform.localPosition + new Vector3(0, 0, -0.0001f);
        m_tempPainterCanvas.transform.localScale = painterCanvas.transform.localScale;
        m_tempPainterCanvas.transform.localRotation = painterCanvas.transform.localRotation;
        m_tempPainterCanvas.Init();
        m_tempPainterCanvas.penMat.SetFloat("_Cutoff", 0.99f);

        // Shares the main canvas's mesh, so both painters cover the same shape.
        m_tempPainterCanvas.GetComponent<MeshFilter>().sharedMesh = painterCanvas.GetComponent<MeshFilter>().sharedMesh;

        if (painterCanvas2 && m_tempPainterCanvas2 == null)
        {
            GameObject go2 = new GameObject("temp paint canvas");
            m_tempPainterCanvas2 = go2.AddComponent<RenderTexturePainter>();
            m_tempPainterCanvas2.sortingLayerName = painterCanvas2.sortingLayerName;
            m_tempPainterCanvas2.sortingOrder = painterCanvas2.sortingOrder;
            m_tempPainterCanvas2.useSourceTexSize = false;
            m_tempPainterCanvas2.canvasWidth = painterCanvas2.canvasWidth;
            m_tempPainterCanvas2.canvasHeight = painterCanvas2.canvasHeight;
            m_tempPainterCanvas2.paintShader = painterCanvas2.paintShader;
            m_tempPainterCanvas2.scribbleShader = painterCanvas2.scribbleShader;
            m_tempPainterCanvas2.paintType = RenderTexturePainter.PaintType.Scribble;
            if (sourceTex2)
            {
                m_tempPainterCanvas2.sourceTexture = sourceTex2;
            }
            else
            {
                m_tempPainterCanvas2.sourceTexture = BasePageManager.loadedTexture2D[sourceTexPath2];
            }
            m_tempPainterCanvas2.penTex = penTex != null ? penTex : painterCanvas2.penTex;
            m_tempPainterCanvas2.maskTexture = painterCanvas2.maskTexture;
            m_tempPainterCanvas2.brushScale = penScale;
            m_tempPainterCanvas2.isAutoInit = false;
            m_tempPainterCanvas2.isAutoDestroy = true;
            m_tempPainterCanvas2.transform.parent = painterCanvas2.transform.parent;
            m_tempPainterCanvas2.transform.localPosition = painterCanvas2.transform.localPosition + new Vector3(0, 0, -0.0001f);
            m_tempPainterCanvas2.transform.localScale = painterCanvas2.transform.localScale;
            m_tempPainterCanvas2.transform.localRotation = painterCanvas2.transform.localRotation;
            m_tempPainterCanvas2.Init();
            m_tempPainterCanvas2.penMat.SetFloat("_Cutoff", 0.99f);

            m_tempPainterCanvas2.GetComponent<MeshFilter>().sharedMesh = painterCanvas2.GetComponent<MeshFilter>().sharedMesh;
        }
    }

    protected override void OnDragTool(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragTool(drag, eventData);

        // Uses the drag's trigger point when one is set, otherwise the dragged object. Its world
        // position is projected through Camera.main to screen space.
        Transform tar = m_drag.triggerPos != null ? m_drag.triggerPos:m_drag.dragTarget;
        Vector3 pos = Camera.main.WorldToScreenPoint(tar.position);

        // Main and temporary painters receive the identical screen point, so the stroke recorded
        // on the temporary painter matches the one erased on the main canvas.
        painterCanvas.Drawing(pos);
        m_tempPainterCanvas.Drawing(pos);

        if (m_tempPainterCanvas2)
        {
            painterCanvas2.Drawing(pos);
            m_tempPainterCanvas2.Drawing(pos);
        }
    }

    protected override void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);

        // Erasing is switched off before compositing; InitPainter turns it back on at the next
        // drag begin.
        painterCanvas.isErase = false;
        // The values 1 and 0 are written into the temporary material's _BlendSrc and _BlendDst
        // properties before that material is passed to ClickDraw.
        m_tempPainterCanvas.canvasMat.SetFloat("_BlendSrc", 1);
        m_tempPainterCanvas.canvasMat.SetFloat("_BlendDst", 0);
        // Draws the temporary painter's whole render texture onto the main canvas in one call. The
        // temporary painter's own screen position is used as the draw point, together with
        // Camera.main, a scale of 1 and its canvas material.
        painterCanvas.ClickDraw(Camera.main.WorldToScreenPoint(m_tempPainterCanvas.transform.position), Camera.main, m_tempPainterCanvas.renderTexture, 1, m_tempPainterCanvas.canvasMat);
        painterCanvas.EndDraw();

        m_tempPainterCanvas.EndDraw();
        // Destroyed immediately and nulled, so the next CreateTempPainter starts clean and
        // OnDragTool finds no stale painter.
        GameObject.DestroyImmediate(m_tempPainterCanvas.gameObject);
        m_tempPainterCanvas = null;

        if (m_tempPainterCanvas2)
        {
            painterCanvas2.isErase = false;
            m_tempPainterCanvas2.canvasMat.SetFloat("_BlendSrc", 1);
            m_tempPainterCanvas2.canvasMat.SetFloat("_BlendDst", 0);
            painterCanvas2.ClickDraw(Camera.main.WorldToScreenPoint(m_tempPainterCanvas2.transform.position), Camera.main, m_tempPainterCanvas2.renderTexture, 1, m_tempPainterCanvas2.canvasMat);
            painterCanvas2.EndDraw();

            m_tempPainterCanvas2.EndDraw();
            GameObject.DestroyImmediate(m_tempPainterCanvas2.gameObject);
            m_tempPainterCanvas2 = null;
        }
    }
}
