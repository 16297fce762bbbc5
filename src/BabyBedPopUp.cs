using UnityEngine;
using DG.Tweening;

/// <summary>
/// 婴儿床弹窗
/// </summary>
public class BabyBedPopUp : PinTuPopUp {
	/// <summary>
	/// 判断是否拼图完成
	/// </summary>
	/// <returns><c>true</c>, if pin tu complete was ised, <c>false</c> otherwise.</returns>
	public override bool IsPinTuComplete ()
	{
		// The puzzle counts as complete when at most one child is left in the piece container.
		return tool_contain.childCount <= 1;
	}

    protected override void OnPinTuComplete()
    {
        base.OnPinTuComplete();
		Helper.DelayCall (1f, () => {
			// The one-second delay lets the completion effect play before the UI moves on.
			Messenger.DispatchEvent("BedComplete");
		});
    }
}
