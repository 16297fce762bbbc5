/*
 * When the oil spot is touched, hides the tip, cheers the parent model, grows and then fades the
 * oil sprite while the ointment sound plays, and reports the step complete.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BBOilTouchTriggerController : BaseTouchTrigger
{
	public SpriteRenderer oil;

	public override void OnTrigger (){
		Level01Manager.Instance.uiController.HideTip ();
		BaseModelController ctr = GetComponentInParent<BaseModelController> ();
		if (ctr) {
			ctr.Happy (false);
		}
		// Timeline: 0.8 s scale-up, 1 s hold, 0.8 s fade, so the step-complete event fires about
		// 2.6 s after the touch.
		Sequence mySequence = DOTween.Sequence ();
		mySequence.Append (oil.transform.DOScale(1.5f,0.8f));
		mySequence.AppendInterval (1f);
		mySequence.Append (oil.DOFade (0,0.8f));
		mySequence.AppendCallback(()=>{
			Messenger.DispatchEvent ("lv01_step_complete");
		});
		AudioManager.Instance.PlaySoundEffect ("sound/ointment");
	}
}
