/*
 * When the dragged tool reaches full contact, plays a scripted pour. Dragging is switched off, and
 * the tool moves and tilts. The water image fills over two seconds with particles and a looping
 * sound. Then the effects stop, the tool returns, and juice_popup_complete fires.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class CupTriggerController : BaseTriggerController {

	public Image water;
	private string pour_id;

	public override void OnMaxContact ()
	{
		UGUIDrag drag = m_tool.GetComponent<UGUIDrag> ();
		if (drag) {
			drag.enabled = false;

			RectTransform drag_tran = drag.transform as RectTransform;
			Particle2DSystem particle = m_tool.GetComponentInChildren<Particle2DSystem> ();

			Sequence drag_seq = DOTween.Sequence ();
			drag_seq.Append(drag_tran.DOAnchorPos (new Vector2 (-40f, -70f), 0.5f));
			drag_seq.Append (drag_tran.DOLocalRotate (new Vector3 (0f, 0f, -60f), 0.3f));
			drag_seq.AppendCallback (() => {
				water.DOFillAmount(1f, 2f);
				if(particle){
					particle.ResetParticle();
					particle.Play();
				}
				// The GUID is kept so that the next step can stop this looping sound, and it is
				// cleared after that stop.
				pour_id = AudioManager.Instance.PlayMusic("sound/pour", 1f, true, false);
			});
			drag_seq.AppendInterval(2f);
			drag_seq.AppendCallback (() => {
				if(particle){
					particle.Stop(false);
				}
				if(pour_id != null){
					AudioManager.Instance.StopMusicByGUID(pour_id);
					pour_id = null;
				}
			});
			drag_seq.AppendInterval(0.5f);
			drag_seq.AppendCallback (() => {
				drag.BackPosition();
			});
			
			drag_seq.AppendInterval(0.5f);
			drag_seq.AppendCallback (() => {
				Messenger.DispatchEvent("juice_popup_complete");
			});
		}

	}
}
