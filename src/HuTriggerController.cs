/*
 * Lets a spoon scoop from the hu bowl once the burnt step is complete. Each scoop fills an empty
 * spoon and shrinks the hu child. The third scoop fades the child out, flags the spoon as final
 * and restarts the count.
 */
using DG.Tweening;
using UnityEngine;

// hu碗触发器处理
public class HuTriggerController : BaseTriggerController
{
	private int contact_index;
	private const int MAX_CONTACT_INDEX = 3;

	public override void OnMaxContact()
	{
		if (!Level02Manager.Instance.uiController.IsBurntComplete)
		{
			return;
		}
		Level02SpoonController spoon = this.m_tool.GetComponent<Level02SpoonController>();

		// 检测状态
		if (spoon.GetSpoonState() == Level02SpoonController.SpoonState.Full)
		{
			return;
		}

		// 勺子状态切换为满
		spoon.OnChangeFull();

		// 累加接触次数，缩小hu
		this.contact_index++;
		float[] sizes = new float[]
		{
			1f,
			0.8f,
			0.6f,
			0f
		};
		float scale = sizes[this.contact_index];
		Transform child = Helper.GetChildByName(transform, "hu");

		// hu消失逻辑
		if (this.contact_index >= MAX_CONTACT_INDEX)
		{
			if (child)
			{
				child.GetComponent<SpriteRenderer>().DOFade(0f, 1f);
				child.DOScale(scale, 1f);
			}
			spoon.IsFinalSpoon = true;
			this.contact_index = 0;
		}
		else if (child)
		{
			child.DOScale(scale, 1f);
		}
	}
}
