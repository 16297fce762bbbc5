/*
 * Picking up this tool also hides the current on-screen tip.
 */
using UnityEngine;

public class PaperToolController : BaseToolController {

	public override void OnPickUp ()
	{
		base.OnPickUp ();
		Level04Manager.Instance.uiController.HideTip ();
	}
}
