/*
 * Handles a toy dropped on a baby: toy_cat counts as need 4 and any other toy as need 3, each with
 * its own sprite. A match shows the toy, returns the dragged item, counts a use and calls
 * OnGetTool.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ToyTriggerController : BaseTriggerController {

	public Transform naizui;

	protected bool has_show_naizui = false;
	public override void OnMaxContact ()
	{
		Level04ModelController m_model = GetComponentInParent<Level04ModelController> ();
		int naizui_type = 3;
		if ("toy_cat" == m_tool.name) {
			naizui_type = 4;
		}
		if (m_model && m_model.CheckCanUseToy (naizui_type) && !has_show_naizui){
			ShowNaiZuiAni ();
			m_model.OnGetTool ();
		}
	}

	protected void ShowNaiZuiAni()
	{
		string naizui_res_url = "Lv4/9.png";
		if ("toy_cat" == m_tool.name) {
			naizui_res_url = "Lv4/9_1.png";
		}
		// Unlike the pacifier and lip versions, the scale-in is passed as the sprite load's
		// callback and settles at 2 rather than 1.
		StartCoroutine (Helper.ChangeSpriteAsync (naizui_res_url, naizui.GetComponent<SpriteRenderer>(), 0, () => {
			naizui.localScale = new Vector3 (3f, 3f, 3f);
			naizui.DOScale (2f, 0.6f).SetEase (Ease.OutBack);
		}, false));
		m_tool.GetComponent<UGUIDrag> ().BackPosition ();
		Helper.DelayCall (1f, () => {
			m_tool.GetComponent<Image> ().raycastTarget = true;
		});
		naizui.DOScale (0f, 0.5f).SetDelay(10f).OnComplete (() => {
			has_show_naizui = false;
		});
		Messenger.DispatchEvent ("OnFinishTool");
		has_show_naizui = true;
	}
}
