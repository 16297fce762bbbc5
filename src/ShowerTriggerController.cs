/*
 * Runs the shower. It disables dragging and fills both shower images and the bar over ani_time.
 * When the fill completes, it returns the tool, stops its sounds, shows water, destroys the
 * images' parent and dispatches lv01_step_complete.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

// 淋浴器控制类
public class ShowerTriggerController : BaseTriggerController
{
	public Image shower_bottom;
	public Image shower_top;

	protected float ani_time = 6f;

	// 触发器状态切换
	public override void OnMaxContact()
	{
		this.isFinish = true;
		UGUIDrag drag = this.m_tool.GetComponent<UGUIDrag>();
		if (drag)
		{
			drag.enabled = false;
		}

		// 准备动画 
		Level01Manager.Instance.uiController.ShowShowerBar(this.ani_time);
		this.shower_bottom.DOFillAmount(1f, this.ani_time);
		// Only the top fill's completion drives the reset. Both fills share ani_time, which is 6
		// by default.
		this.shower_top.DOFillAmount(1f, this.ani_time).OnComplete(delegate
		{

			// 框体与动画复位
			if (drag)
			{
				drag.enabled = true;
				drag.BackPosition();
			} BaseTool baseTool = this.m_tool.GetComponent<BaseTool>();
			if (baseTool)
			{
				baseTool.StopSounds();
			}
			Level01Manager.Instance.viewController.ShowWater();
			UnityEngine.Object.Destroy(this.shower_bottom.transform.parent.gameObject);
			Level01Manager.Instance.uiController.HideShowBar();
			Messenger.DispatchEvent("lv01_step_complete");
		});
	}
}
