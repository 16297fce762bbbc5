/*
 * Plays the bath cream use on full contact. The tool moves to a fixed spot and tilts while its
 * child particle system sprays, and the bubble sprite fades in and bounces. Then the tool returns
 * and the step is reported complete; the bubble starts hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BubbleTriggerController : BaseTriggerController
{
	public SpriteRenderer bubble;

	protected override void Start ()
	{
		base.Start ();
		// Alpha 0 keeps the bubble invisible until the 1 s fade-in in OnMaxContact.
		bubble.color = new Color(255,255,255,0);
	}

	public override void OnMaxContact ()
	{
		UGUIDrag drag = m_tool.GetComponent<UGUIDrag> ();
		if (drag) {
			drag.enabled = false;
		}
		BathCreamController ctr = m_tool.GetComponent<BathCreamController> ();
		// The particle system is optional; both callbacks that use it check it first.
		Particle2DSystem particle2D = m_tool.GetComponentInChildren<Particle2DSystem>();
		RectTransform rt = m_tool.transform as RectTransform;
		float px = 189;
		float py = 38;
		Sequence mySequence = DOTween.Sequence ();
		mySequence.Append (rt.DOAnchorPos(new Vector2(px,py),0.6f));
		mySequence.AppendCallback (()=>{
			ctr.OnUse();
			Level01Manager.Instance.PlayLevelVo(9);
		});
		mySequence.Append (rt.DOLocalRotate(new Vector3(0,0,60),0.4f));
		mySequence.AppendCallback (()=>{
			if(particle2D){
				particle2D.ResetParticle();
				particle2D.Play();
			}
		});
		mySequence.Append (bubble.DOFade(1,1f));
		mySequence.AppendCallback (()=>{
			Helper.PlayDownTop(bubble.transform,1,0.05f);
		});
		// Runs straight after the bounce callback, so spraying stops as soon as the bubble is
		// fully shown.
		mySequence.AppendCallback (()=>{
			if(particle2D){
				particle2D.Stop();
			}
			ctr.OnNormal();
		});
		// After 0.6 s the tool is released and sent back; 0.6 s later the step-complete event
		// fires.
		mySequence.AppendInterval (0.6f);
		mySequence.AppendCallback (()=>{
			drag.enabled =true;
			drag.BackPosition();
		});
		mySequence.AppendInterval (0.6f);
		mySequence.AppendCallback(()=>{
			Messenger.DispatchEvent("lv01_step_complete");
		});
	}
}
