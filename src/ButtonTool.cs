/*
 * Switches a UI element between touch-scale mode and drag mode, and pulses it while it is
 * draggable. Start caches the sibling UGUIDrag and UITouchScale components and the starting x
 * scale, then hooks the drag's pre-begin event. ShowTool enables dragging and starts the pulse,
 * and the first drag stops the pulse and snaps the scale back.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class ButtonTool : MonoBehaviour
{
    private UGUIDrag dragCom;
    private UITouchScale touchScaleCom;
    private float originScale;
    private Sequence seq;

    private void Start()
    {
        dragCom = GetComponent<UGUIDrag>();
        touchScaleCom = GetComponent<UITouchScale>();
        originScale = transform.localScale.x;
        Reset();
        dragCom.OnPrevBeginDragAction += OnOriginScale;
    }

    public void Reset()
    {
        dragCom.enabled = false;
        touchScaleCom.enabled = true;
    }

    public void ShowTool()
    {
        dragCom.enabled = true;
        touchScaleCom.enabled = false;
        OnScale();
    }

    /// <summary>
    /// The scales are absolute: with originScale 0.8 the loop goes to 1.5 and back to 0.8 each
    /// second, and repeats until it is killed.
    /// </summary>
    public void OnScale()
    {
        var tra = transform as RectTransform;
        seq = DOTween.Sequence();
        seq.Append(tra.DOScale(1.5f, 0.5f));
        seq.Append(tra.DOScale(originScale, 0.5f));
        seq.Play().SetLoops(-1);
    }

    public void OnOriginScale(UGUIDrag drag, PointerEventData eventData)
    {
        var tra = transform as RectTransform;
        seq.Kill();
        tra.DOKill();
        tra.localScale = new Vector3(originScale, originScale, originScale);
    }

    private void Update()
    {
    }
}
