/*
 * Plays a scripted pour and then raises MILK_COMPLETE when a dragged tool reaches maximum contact
 * with the milk bottle trigger. A tool with a SpoonController that holds powder is moved over the
 * bottle, tilted, emptied and sent back. A tool named hot_water is moved, tilted, pours with a
 * particle effect and is sent back. Dragging is turned off on the tool while its scripted tween
 * runs.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

public class MilkBottleTriggerController : BaseTriggerController
{
    public override void OnMaxContact()
    {
        // m_tool is the tool in contact. A tool without a SpoonController falls through to the
        // name check.
        SpoonController ctr = m_tool.GetComponent<SpoonController>();
        if (ctr)
        {
            if (ctr.IsHasFen())
            {
                UGUIDrag drag = m_tool.GetComponent<UGUIDrag>();
                drag.enabled = false;
                // Timeline: 0.6 s move, then 0.3 s tilt to 60 degrees. The powder then shows and
                // the spoon's powder hides over 2 s. After the 2 s wait, the spoon returns and the
                // step completes, about 2.9 s in all.
                Sequence seq = DOTween.Sequence();
                RectTransform rect = drag.transform as RectTransform;
                seq.Append(rect.DOAnchorPos(new Vector2(-52, 113), 0.6f));
                seq.Append(rect.DOLocalRotate(new Vector3(0, 0, 60), 0.3f));
                seq.AppendCallback(() =>
                {
                    MilkPopUp.GetInstance().ShowPowderInBottle();
                    ctr.HideFen(2f);
                });
                seq.AppendInterval(2);
                seq.AppendCallback(() =>
                {
                    drag.BackPosition();
                    Messenger.DispatchEvent(MilkPopUp.MILK_COMPLETE);
                });
                // The trigger destroys itself as soon as the sequence is built, so a powder drop
                // happens once. The sequence tweens the spoon, not this object.
                GameObject.Destroy(this.gameObject);
            }
        }
        else
        {
            if (m_tool.name == "hot_water")
            {
                MilkBottleController milkCtr = GetComponentInParent<MilkBottleController>();
                if (milkCtr)
                {
                    UGUIDrag drag = m_tool.GetComponent<UGUIDrag>();
                    drag.enabled = false;
                    Sequence seq = DOTween.Sequence();
                    RectTransform rect = drag.transform as RectTransform;
                    // The particle system is looked up among the children of the tool's parent and
                    // may not be there, so each use checks it.
                    Particle2DSystem particle = rect.parent.GetComponentInChildren<Particle2DSystem>();
                    seq.Append(rect.DOAnchorPos(new Vector2(18, 107), 0.6f));
                    seq.Append(rect.DOLocalRotate(new Vector3(0, 0, 60), 0.3f));
                    seq.AppendCallback(() =>
                    {
                        if (particle)
                        {
                            particle.ResetParticle();
                            particle.Play();
                        }
                    });
                    seq.AppendInterval(2);
                    seq.AppendCallback(() =>
                    {
                        if (particle)
                        {
                            particle.Stop(false);
                        }
                        drag.BackPosition();
                    });
                    // MILK_COMPLETE comes 1 s after the bottle returns, which is 3.9 s after
                    // contact.
                    seq.AppendInterval(1);
                    seq.AppendCallback(() =>
                    {
                        Messenger.DispatchEvent(MilkPopUp.MILK_COMPLETE);
                    });
                    // Runs alongside the sequence and shows the water one second in, just after
                    // the 0.9 s move and tilt.
                    Helper.DelayCall(1, () =>
                    {
                        milkCtr.ShowHotWater();
                    });
                }
            }
        }
    }
}
