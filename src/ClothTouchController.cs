/*
 * Touching a cloth shows its linked trigger object, removes the cloth and counts it toward the
 * view controller's cloth total.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ClothTouchController : BaseTouchTrigger
{
	public Transform trigger_tran;
	public int id = 1;

	public override void OnTrigger (){
		trigger_tran.gameObject.SetActive (true);
		// Destroy is deferred until the end of the frame, so the count call below still runs.
		Destroy (gameObject);

		Level01Manager.Instance.viewController.CheckClothComplete ();
	}
}
