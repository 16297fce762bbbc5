/*
 * Drives the baby oil tool's picture: picking it up shows one sprite, and dropping it fires the
 * drop-down event, fades the background images back to full opacity and shows another sprite.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BBOilToolController : BaseToolController
{
	protected override IEnumerator StartAni ()
	{
		yield return new WaitForEndOfFrame ();
	}

	public override void OnPickUp ()
	{
		base.OnPickUp ();
		string res_path = "lv1/tools/baby-oil_3.png";
		StartCoroutine (Helper.ChangeSpriteAsync (res_path, tool,0,null,false));
	}

	public override void OnDropDown ()
	{
		if (on_drop_down_event != null) {
			on_drop_down_event.Invoke ();
		}

		if (bgs != null) {
			foreach (Image img in bgs) {
				img.DOFade (1, 0.02f);
			}
		}

		// The event and background fades above still run when no tool image is set; only the
		// sprite swap is skipped.
		if (tool == null) {
			return;
		}

		string res_path = "lv1/tools/baby-oil_2.png";
		StartCoroutine (Helper.ChangeSpriteAsync (res_path, tool,0,null,false));
	}
}
