/*
 * Once the bell puzzle is finished, announces BellComplete one second later.
 */
using UnityEngine;
using DG.Tweening;

public class BellPopUp : PinTuPopUp {

	protected override void OnPinTuComplete()
	{
		base.OnPinTuComplete ();
		Helper.DelayCall (1f, () => {
			Messenger.DispatchEvent("BellComplete");
		});
	}
}
