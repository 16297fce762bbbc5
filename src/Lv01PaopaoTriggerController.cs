/*
 * Toggles a foam sprite depending on the tool. The shower fades visible foam out and marks it
 * clear. Any other tool fades hidden foam in and marks it not clear. isAni blocks new contacts for
 * fade_time. Each branch plays its voice line only the first time. Every accepted contact
 * completes the tool.
 */
using DG.Tweening;
using UnityEngine;

// fade触发器控制
public class Lv01PaopaoTriggerController : FadeTriggerController
{
	private bool isAni;
	private bool isShowerClear = true;
	private bool is_play_vo;
	private bool is_playtool_vo;

	public bool IsClear()
	{
		return this.isShowerClear;
	}

	public override void OnMaxContact()
	{
		if (this.isAni)
		{
			return;
		}
		BaseModelController ctr = this.GetComponentInParent<BaseModelController>();
		if (m_tool.name == "shower")
		{
			this.isAni = true;
			SpriteRenderer spr = gameObject.GetComponent<SpriteRenderer>();
			float alpha = spr.color.a;
			// Only a sprite that is almost fully opaque fades out. Mid-fade alphas are left as
			// they are, while the mood and voice still run.
			if (alpha >= 0.9f)
			{
                // 可见-》不可见
                this.FadeOut(gameObject, this.fade_time, 0f);

				Helper.DelayCall(this.fade_time, delegate
				{
					if (ctr)
					{
						ctr.PlayCompleteParticle(new Vector2(-0.7f, 0.73f));
					}
				});
				this.isShowerClear = true;
			}
			if (ctr)
			{
				ctr.Happy(false);
			}
			if (!this.is_play_vo)
			{
				Level01Manager.Instance.PlayLevelVo14();
				this.is_play_vo = true;
			}
		}
		else
		{
			this.isAni = true;
			SpriteRenderer spr = gameObject.GetComponent<SpriteRenderer>();
			float alpha = spr.color.a;
			// Only a sprite that is almost transparent fades in.
			if (alpha <= 0.1f)
			{
                // 不可见-》可见
                this.FadeIn(gameObject, this.fade_time);
				Helper.DelayCall(this.fade_time, delegate
				{
					if (ctr)
					{
						ctr.PlayCompleteParticle(new Vector2(-0.7f, 0.73f));
					}
				});
				this.isShowerClear = false;
			}
			if (!this.is_playtool_vo)
			{
				Level01Manager.Instance.PlayLevelVo15();
				this.is_playtool_vo = true;
			}
			if (ctr)
			{
				ctr.UnHappy();
			}
		}
		// Lifts the contact lock once the fade has had time to finish.
		Helper.DelayCall(this.fade_time, delegate
		{
			this.isAni = false;
		});
		this.m_tool.GetComponent<CollisionTriggerTool>().CompleteTool();
	}
}
