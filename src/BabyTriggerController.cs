/*
 * When contact maxes out, disables sprite dragging, jumps the tool to this trigger's local
 * position while scaling it to 0.5, then dispatches BabyMoveComplete.
 */
using UnityEngine;
using DG.Tweening;

public class BabyTriggerController : BaseTriggerController
{
  public override void OnMaxContact()
  {
    m_tool.GetComponent<SpriteDrag>().enabled = false;
    var seq = m_tool.transform.DOLocalJump(transform.localPosition, 1, 1, 0.6f).OnComplete(() =>
    {
      Messenger.DispatchEvent("BabyMoveComplete");
    });
    float scale = 0.5f;
    m_tool.transform.DOScale(new Vector3(scale, scale, scale), 0.6f);
  }
}
