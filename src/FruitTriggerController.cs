/*
 * Runs a juicing routine once the tool makes full contact. Five slice copies are spawned at random
 * offsets, and the first loads the slice sprite for the peeked juice id. When that load finishes,
 * a sequence lifts the cap, moves the tool in, drops falling pieces, destroys the tool, fades the
 * slices in and lowers the cap. has_triggered blocks re-entry from the moment the call runs until
 * the last callback of that sequence clears it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class FruitTriggerController : BaseTriggerController
{
	protected bool has_triggered;
	
	public Transform fruit_clip_contain;
	
	public RectTransform cap;
	
	protected GameObject clip_temp;
	
	protected override void Start()
	{
		base.Start();
		this.has_triggered = false;
		this.clip_temp = (GameObject)Resources.Load("fruit_clip");
	}
	
	/// <summary>
	/// Spawns five copies that share target_img's sprite at (-60, 0). Each drops 100 units over
	/// half a second after an i*0.2 s delay, matched by its sound, and then destroys itself. Its
	/// shrink to 0.4 starts at once.
	/// </summary>
	private void CreateFruitAnimate(Image target_img)
	{
		for (int i = 0; i < 5; i++)
		{
			Transform trans_ = UnityEngine.Object.Instantiate(this.clip_temp.transform);
			trans_.SetParent(this.fruit_clip_contain);
			trans_.localPosition = new Vector3(-60f, 0f, 0f);
			trans_.localScale = Vector3.one;
			Image img = trans_.GetComponent<Image>();
			img.sprite = target_img.sprite;
			img.color = Color.white;
			RectTransform rectTran = trans_ as RectTransform;
			Helper.DelayCall(i * 0.2f, () =>
			{
				AudioManager.Instance.PlaySoundEffect("sound/cut", 1f, 0f);
			});
			rectTran.DOAnchorPosY(rectTran.anchoredPosition.y - 100f, 0.5f).SetDelay(i * 0.2f).OnComplete(() =>
			{
				UnityEngine.Object.Destroy(trans_.gameObject);
			});
			rectTran.DOScale(0.4f, 0.5f);
		}
	}
	
	public override void OnMaxContact()
	{
		if (this.has_triggered)
		{
			return;
		}
		UGUIDrag drag = this.m_tool.GetComponent<UGUIDrag>();
		drag.enabled = false;
		RectTransform tool_tran = this.m_tool.transform as RectTransform;
		int juiceId = JuicePopUp.GetInstance().PeekId();
		int fruit_cnt = 5;
		Transform[] trans_all = new Transform[fruit_cnt];
		for (int i = 0; i < fruit_cnt; i++)
		{
			float dx = UnityEngine.Random.Range(-20f, 20f);
			// The offsets keep each copy within 20 units either side horizontally and up to 20
			// below -90 vertically.
			float dy = UnityEngine.Random.Range(0f, -20f);
			Transform trans_ = UnityEngine.Object.Instantiate(this.clip_temp.transform);
			trans_.SetParent(this.fruit_clip_contain);
			trans_.localPosition = new Vector3(-60f + dx, -90f + dy, 0f);
			trans_.localScale = Vector3.one;
			trans_all[i] = trans_;
		}
		Image img = trans_all[0].GetComponent<Image>();
		string url_ = string.Format("lv2/fruit_juice/shuiguo/qiepian_{0}.png", juiceId);
		base.StartCoroutine(Helper.ChangeSpriteAsync(url_, img, 0, () =>
		{
			img.SetNativeSize();
			float cap_y = 87f;
			Sequence s1 = DOTween.Sequence();
			AudioManager.Instance.PlaySoundEffect("sound/cover", 1f, 0f);
			s1.Append(cap.DOAnchorPosY(cap_y + 60f, 0.4f));
			s1.Append(tool_tran.DOAnchorPos(new Vector2(-90f, -24f), 0.3f));
			s1.AppendCallback(() =>
			{
				this.CreateFruitAnimate(img);
				this.m_tool.GetComponent<Image>().DOFade(0f, 1f);
			});
			s1.AppendInterval(0.2f);
			s1.AppendCallback(() =>
			{
				UnityEngine.Object.Destroy(this.m_tool);
			});
			s1.AppendCallback(() =>
			{
				img.DOFade(1f, 0.2f);
				// Starts at 1 because the first copy already holds the sprite; each later fade
				// lags by j*0.2 s.
				for (int j = 1; j < fruit_cnt; j++)
				{
					Image img2 = trans_all[j].GetComponent<Image>();
					img2.sprite = img.sprite;
					img2.SetNativeSize();
					img2.DOFade(1f, 0.2f).SetDelay(j * 0.2f);
				}
			});
			s1.AppendInterval(1.0f);
			s1.AppendCallback(() =>
			{
				AudioManager.Instance.PlaySoundEffect("sound/cover", 1f, 0f);
			});
			s1.Append(cap.DOAnchorPosY(cap_y, 0.4f));
			s1.AppendCallback(() =>
			{
				this.has_triggered = false;
			});
		}, false));
		// Dispatched right after the sprite load is started, not after the animation finishes.
		Messenger.DispatchEvent("juice_popup_complete");
		this.has_triggered = true;
	}
}
