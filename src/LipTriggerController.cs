/*
 * When a dragged item reaches full contact with a baby's lips and that baby's need_id is 6, shows
 * a large lip item that shrinks into place. It then returns the dragged tool, counts a tool use
 * and tells the model its need was met.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class LipTriggerController : BaseTriggerController {

	public Transform naizui;

	protected bool has_show_naizui = false;
	public override void OnMaxContact ()
	{
		
		Level04ModelController m_model = GetComponentInParent<Level04ModelController> ();
		int naizui_type = 6;
		if (m_model && m_model.CheckCanUseToy (naizui_type) && !has_show_naizui){
			ShowNaiZuiAni ();
			m_model.OnGetTool ();
		}
	}

	protected void ShowNaiZuiAni()
	{
		string naizui_res_url = "Lv4/10.png";
		AudioManager.Instance.PlaySoundEffect ("vo/level04/4_3"); 
		StartCoroutine (Helper.ChangeSpriteAsync (naizui_res_url, naizui.GetComponent<SpriteRenderer>(), 0, null, false));
		naizui.localScale = new Vector3 (3f, 3f, 3f);
		naizui.DOScale (1f, 0.6f).SetEase (Ease.OutBack);
		m_tool.GetComponent<UGUIDrag> ().BackPosition ();
		Helper.DelayCall (1f, () => {
			m_tool.GetComponent<Image> ().raycastTarget = true;
		});
		naizui.DOScale (0f, 0.5f).SetDelay(10f).OnComplete (() => {
			has_show_naizui = false;
		});
		Messenger.DispatchEvent ("OnFinishTool");
		// Blocks repeat drops until the item shrinks away 10.5 seconds later, after the 10 second
		// delay plus the 0.5 second tween.
		has_show_naizui = true;
	}
}
