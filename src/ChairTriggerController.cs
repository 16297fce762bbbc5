/*
 * Handles full contact with the chair trigger by writing a debug log line.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ChairTriggerController : BaseTriggerController
{
	public override void OnMaxContact ()
	{
		Debug.Log ("OnMaxContact~~~");
	}
}
