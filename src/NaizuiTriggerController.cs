/*
 * Handles a pacifier dropped on a baby. The tool named naizui_pink counts as need 2 with its own
 * sprite, and any other tool counts as need 1. A match plays the pacifier sound, scales the
 * pacifier in from double size, returns the tool, counts a use and calls OnGetTool.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class NaizuiTriggerController : BaseTriggerController {

	public Transform naizui;

	protected bool has_show_naizui = false;
	public override void OnMaxContact ()
	{
		Level04ModelController m_model = GetComponentInParent<Level04ModelController> ();
		int naizui_type = 1;
		if ("naizui_pink" == m_tool.name) {
			naizui_type = 2;
		}
		if (m_model && m_model.CheckCanUseNaizui (naizui_type) && !has_show_naizui){
			ShowNaiZuiAni ();
			m_model.OnGetTool ();
		}
	}

	protected void ShowNaiZuiAni()
	{
		string naizui_res_url = "Lv4/8.png";
		if ("naizui_pink" == m_tool.name) {
			naizui_res_url = "Lv4/8_3.png";
		}
		AudioManager.Instance.PlaySoundEffect ("sound/pacifier"); 
		StartCoroutine (Helper.ChangeSpriteAsync (naizui_res_url, naizui.GetComponent<SpriteRenderer>(), 0, null, false));
		naizui.localScale = new Vector3 (2f, 2f, 2f);
		naizui.DOScale (1f, 0.6f).SetEase (Ease.OutBack);
		m_tool.GetComponent<UGUIDrag> ().BackPosition ();
		Helper.DelayCall (1f, () => {
			m_tool.GetComponent<Image> ().raycastTarget = true;
		});
		naizui.DOScale (0f, 0.5f).SetDelay(10f).OnComplete (() => {
			has_show_naizui = false;
		});
		Messenger.DispatchEvent ("OnFinishTool");
		// Cleared only when the shrink finishes 10.5 seconds later, so this baby ignores further
		// pacifier drops until then.
		has_show_naizui = true;
	}
}
