/*
 * Handles the shower tool. Picking it up flips the shower image around Y, raises the line's canvas
 * to the UI sorting layer and notifies the UI. Dropping it returns the line to Default, stops any
 * child particle system and notifies the UI.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ShowerController : BaseToolController
{
	protected Image image;
	public Image line;

	protected override void Start ()
	{
		base.Start ();
		image = GetComponent<Image> ();
	}

	public override void OnPickUp ()
	{
		// A 0.02 s tween, so the mirror is effectively instant.
		image.transform.DORotate (new Vector3 (0, 180, 0), 0.02F);
		line.GetComponent<Canvas> ().sortingLayerName = "UI";
		Level01Manager.Instance.uiController.HideTip ();
		Level01Manager.Instance.uiController.OnPickUpShower ();
	}

	public override void OnPreDrop ()
	{
		base.OnPreDrop ();
	}

	public override void OnDropDown ()
	{
		line.GetComponent<Canvas> ().sortingLayerName = "Default";
		ParticleSystem ps = GetComponentInChildren<ParticleSystem> ();
		if (ps) {
			ps.Stop ();
		}
		Level01Manager.Instance.uiController.OnDropDownShower ();
	}
}
