/*
 * When the dragged tool reaches full contact, this marks the trigger finished and plays a cutting
 * routine. The sprite prefix, slice count and spacing all come from the HuPopUp ItemId. One
 * DOTween sequence moves and pulses the tool once per slice and swaps the matching child Image to
 * that slice's sprite. It then sends the tool back and, one second later, dispatches the
 * cut-complete event.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class CutTriggerController : BaseTriggerController
{
	protected Image[] all_img;
	
	public int id;
	
	public CutTriggerController()
	{
		this.id = 1;
	}
	
	protected override void Start()
	{
		base.Start();
		// Index i-1 serves slice i, so this array needs at least cnt entries or the loop throws.
		this.all_img = base.GetComponentsInChildren<Image>();
	}
	
	public override void OnMaxContact()
	{
		UnityEngine.Debug.Log("OnMaxContact~~~");
		this.isFinish = true;
		string spritePrefix = "luopo";
		switch (HuPopUp.GetInstance().ItemId)
		{
		case 1:
			spritePrefix = "luopo";
			break;
		case 2:
			spritePrefix = "nangua";
			break;
		case 3:
			spritePrefix = "xilanhua";
			break;
		case 4:
			spritePrefix = "niuyou";
			break;
		case 5:
			spritePrefix = "pingguo";
			break;
		case 6:
			spritePrefix = "tudou";
			break;
		}
		UGUIDrag drag = this.m_tool.GetComponent<UGUIDrag>();
		if (drag)
		{
			drag.enabled = false;
			Helper.DelayCall(1.0f, () =>
			{
				drag.enabled = true;
			});
			Sequence s = DOTween.Sequence();
			this.m_tool.transform.localPosition = transform.localPosition;
			// ItemId 1 gives six slices, 2 gives four, and any other value gives five.
			int cnt = HuPopUp.GetInstance().ItemId == 1 ? 6 : HuPopUp.GetInstance().ItemId == 2 ? 4 : 5;
			RectTransform trans = this.m_tool.transform as RectTransform;
			float deltaX = 21.6f;
			float baseY = -75.2f;
			float space = 20f;
			switch (HuPopUp.GetInstance().ItemId)
			{
			case 1:
				deltaX = 41f;
			break;
			case 2:
				deltaX = 41f;
				space = 30f;
			break;
			case 3:
				deltaX = 21.6f;
				space = 15f;
			break;
			case 4:
				deltaX = 54f;
				space = 25f;
			break;
			case 5:
				deltaX = 44f;
				space = 15f;
			break;
			case 6:
				deltaX = 44f;
				space = 25f;
			break;
			}
			float scale = 1.5f;
			for (int i = 1; i <= cnt; i++)
			{
				string url = string.Format("lv2/zuohuhu/qiecai/cut/{0}_{1}.png", spritePrefix, i);
				Image img = this.all_img[i - 1];
				// For ItemId 2, deltaX 41 and space 30 put the four cuts at x 41, 11, -19 and -49,
				// all at y -75.2.
				s.Append(trans.DOAnchorPos(new Vector2(deltaX - (i - 1) * space, baseY), 0.4f));
				s.Join(trans.DOScale(scale, 0.2f));
				s.AppendCallback(() =>
				{
					AudioManager.Instance.PlaySoundEffect("sound/cut", 1f, 0f);
				});
				s.Append(trans.DOScale(Vector3.one, 1.0f));
				s.AppendCallback(() =>
				{
					base.StartCoroutine(Helper.ChangeSpriteAsync(url, img, 0, () =>
					{
						img.SetNativeSize();
					}, false));
				});
			}
			s.AppendCallback(() =>
			{
				drag.BackPosition();
			});
			s.AppendInterval(1.0f);
			s.AppendCallback(() =>
			{
				Messenger.DispatchEvent("check_burnt_popup_cut_complete");
			});
		}
	}
}
