/*
 * Picking up the towel shows the UI bar and makes the current model unhappy, restoring its normal
 * face 5 s later; dropping it hides the bar.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TowelToolController : BaseToolController
{
	public override void OnPickUp ()
	{
		base.OnPickUp ();

		Level01Manager.Instance.uiController.ShowBar ();
		Level01ModelController model = Level01Manager.Instance.viewController.NowModelController;
		if (model) {
			model.UnHappy ();
			// The model is captured at pick-up, so the face reset goes to that model even if
			// another becomes current.
			Helper.DelayCall (5, ()=>{
				model.NormalFace();
			});
		}
	}

	public override void OnDropDown ()
	{
		base.OnDropDown ();
		Level01Manager.Instance.uiController.HideBar ();
	}
}
