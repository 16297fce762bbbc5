/*
 * Opens the nappy popup and makes the parent baby unhappy, unless an object tagged PopUp already
 * exists.
 */
using UnityEngine;

// 尿检测触发器控制
public class NappyTriggerController : BaseTriggerController
{
	// 触发器回调
	public override void OnMaxContact()
	{
		if (GameObject.FindGameObjectWithTag("PopUp"))
		{
			return;
		}
		BaseModelController ctr = GetComponentInParent<BaseModelController>();
		if (ctr)
		{
			ctr.UnHappy();
		}
		Helper.RandomBabyUnhappy();
		BasePopUp.Show<NappyPopUp>("NappyPopUp", null);
	}
}
