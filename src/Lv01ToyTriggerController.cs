/*
 * On any contact, shows the toys in both the UI and the scene, plays the toy sound, completes the
 * tool and makes both babies happy.
 */
using UnityEngine;

// 洗澡玩具触发处理
public class Lv01ToyTriggerController : BaseTriggerController
{
	public Level01ModelController left_controller;
	public Level01ModelController right_controller;

	// 触发接触回调
	public override void OnMaxContact()
	{
		Level01Manager.Instance.uiController.ShowToys();
		Level01Manager.Instance.viewController.ShowToy();
		AudioManager.Instance.PlaySoundEffect("sound/toy", 1f, 0f);
		this.m_tool.GetComponent<CollisionTriggerTool>().CompleteTool();
		this.left_controller.Happy(false);
		this.right_controller.Happy(false);
	}
}
