/*
 * Once the baby oil tool reaches full contact, locks dragging and animates the bottle pouring onto
 * the model while the oil fades in. It then returns the tool, shows the oil tip for the current
 * model and reports the step complete.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BBOilTriggerController : BaseTriggerController
{
	public SpriteRenderer oil;
	public int dir;

	public override void OnMaxContact ()
	{
		UGUIDrag drag = m_tool.GetComponent<UGUIDrag> ();
		drag.enabled = false;
		// Read when contact completes, so the tip matches the model being worked on at that
		// moment.
		dir = Level01Manager.Instance.viewController.UseModelIndex;
		float px = 50;
		float py = 112;
		RectTransform rt =  m_tool.transform as RectTransform;
		Sequence mySequence = DOTween.Sequence ();
		// Move 0.6 s, tilt 0.4 s with the oil fading in alongside, hold 0.5 s, untilt 0.5 s,
		// release the tool, wait 0.5 s: the tip appears about 2.5 s after contact.
		mySequence.Append (rt.DOAnchorPos(new Vector2(px,py),0.6f));
		mySequence.Append (rt.DOLocalRotate(new Vector3(0,0,60),0.4f));
		mySequence.Join (oil.DOFade(1,0.4f));
		mySequence.AppendInterval (0.5f);
		mySequence.Append (rt.DOLocalRotate(new Vector3(0,0,0),0.5f));
		mySequence.AppendCallback (()=>{
			drag.enabled = true;
			drag.BackPosition();
		});
		mySequence.AppendInterval (0.5f);
		mySequence.AppendCallback (()=>{
			Level01Manager.Instance.uiController.ShowTipBBOil (dir);
			Messenger.DispatchEvent("lv01_step_complete");
		});
	}
}
