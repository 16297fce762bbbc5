/*
 * When the baby tool reaches a tub side, this disables its dragging and jumps it into place while
 * shrinking it. It then shows water with voice and splash sounds, and one interval later
 * dispatches lv01_step_complete. The baby model's sort order, facing and mood switch at the same
 * time.
 */
using DG.Tweening;
using UnityEngine;

// 宝宝放入浴盆触发器控制
public class Lv01ModelTriggerController : BaseTriggerController
{
	protected float x = -0.7f;
	protected float y = 0.01f;

	public enum Direct
	{
		Left,
		Right
	}

	public Direct dir;

	// 触发回调
	public override void OnMaxContact()
	{
		if (dir == Direct.Right)
		{
			x = 2.13f;
		}
		SpriteDrag drag = this.m_tool.GetComponent<SpriteDrag>();
		drag.enabled = false;
		float scale = 0.6948001f;
		Sequence seq = DOTween.Sequence();
		Helper.RandomBabyHappy();
		seq.Append(this.m_tool.transform.DOLocalJump(new Vector3(this.x, this.y, 0f), 1f, 1, 0.8f, false));
		seq.Join(this.m_tool.transform.DOScale(scale, 0.8f));

		// 水流动画和声音
		seq.AppendCallback(delegate
		{
			Level01Manager.Instance.PlayLevelVo(11);
			Helper.DelayCall(0.2f, delegate ()
			{
				AudioManager.Instance.PlaySoundEffect("sound/splash", 1f, 0f);
			});
			Level01Manager.Instance.uiController.ShowWater();
		});
		// The step completes 1 after the water callback, which itself follows the 0.8 jump.
		seq.AppendInterval(1f);
		seq.AppendCallback(delegate
		{
			Messenger.DispatchEvent("lv01_step_complete");
		});
		Level01Manager.Instance.viewController.DownBabyContain();
		Level01ModelController model = this.m_tool.GetComponent<Level01ModelController>();
		if (model)
		{
			model.ChangeZorderToWash();
			// The enum is cast to an int: Left gives 0 and Right gives 1.
			model.ChangeDir((int)this.dir);
			model.Happy(false);
		}
	}
}
