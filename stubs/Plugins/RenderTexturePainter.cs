// Stand-in for the render-texture painter: keeps its settings, materials and canvas and the points drawn (as strokes); no pixels.
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class RenderTexturePainter : MonoBehaviour
{
    /// <summary>Paint starts the canvas from sourceTexture; Scribble draws on a blank canvas.</summary>
    public enum PaintType { Paint, Scribble }

    /// <summary>Screen points drawn in one go, painting or erasing.</summary>
    public class Stroke
    {
        public bool isErase;
        public List<Vector3> points = new List<Vector3>();
    }

    public PaintType paintType;
    public bool isAutoInit = true;
    public bool isAutoDestroy = true;
    public bool useSourceTexSize = true;
    public int canvasWidth = 512;
    public int canvasHeight = 512;
    public Shader paintShader;
    public Shader scribbleShader;
    public Texture2D sourceTexture;
    public Texture2D maskTexture;
    public Texture2D penTex;
    public Color penColor = Color.white;
    public Color canvasColor = Color.white;
    public float colorChangeRate;
    public float brushScale = 1;
    public bool isErase;
    public string sortingLayerName = "Default";
    public int sortingOrder;

    public Material penMat { get; private set; }
    public Material canvasMat { get; private set; }
    public RenderTexture renderTexture { get; private set; }
    public bool isInited { get; private set; }

    /// <summary>Everything drawn since the last clear, oldest first.</summary>
    public readonly List<Stroke> strokes = new List<Stroke>();

    private Stroke m_stroke;

    void Start()
    {
        if (isAutoInit && !isInited)
        {
            Init();
        }
    }

    public void Init()
    {
        if (useSourceTexSize && sourceTexture)
        {
            canvasWidth = sourceTexture.width;
            canvasHeight = sourceTexture.height;
        }
        Shader shader = paintType == PaintType.Scribble ? scribbleShader : paintShader;
        penMat = new Material(shader);
        canvasMat = new Material(shader);
        renderTexture = new RenderTexture(canvasWidth, canvasHeight, 0);
        canvasMat.mainTexture = renderTexture;
        strokes.Clear();
        isInited = true;
    }

    /// <summary>Continues the current stroke with a line to screenPos (a new stroke after EndDraw or a pen switch).</summary>
    public void Drawing(Vector3 screenPos, Camera camera = null)
    {
        if (!isInited)
        {
            return;
        }
        if (m_stroke == null || m_stroke.isErase != isErase)
        {
            m_stroke = NewStroke();
        }
        m_stroke.points.Add(screenPos);
    }

    /// <summary>Stamps once at screenPos, with pen (or penTex) scaled by scale and drawn through drawMat.</summary>
    public void ClickDraw(Vector3 screenPos, Camera camera = null, Texture pen = null, float scale = 1, Material drawMat = null, Texture2D mask = null)
    {
        if (!isInited)
        {
            return;
        }
        NewStroke().points.Add(screenPos);
        m_stroke = null;
    }

    public void EndDraw()
    {
        m_stroke = null;
    }

    /// <summary>Empties the canvas.</summary>
    public void ClearCanvas()
    {
        strokes.Clear();
        m_stroke = null;
    }

    /// <summary>Back to the source picture, with nothing drawn.</summary>
    public void ResetCanvas()
    {
        ClearCanvas();
    }

    /// <summary>Re-applies sourceTexture, which covers the drawing.</summary>
    public void UpdateSource()
    {
        ClearCanvas();
    }

    Stroke NewStroke()
    {
        Stroke stroke = new Stroke();
        stroke.isErase = isErase;
        strokes.Add(stroke);
        return stroke;
    }

    void OnDestroy()
    {
        if (isAutoDestroy && isInited)
        {
            Destroy(renderTexture);
            Destroy(penMat);
            Destroy(canvasMat);
        }
    }
}
