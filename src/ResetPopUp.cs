/*
 * Confirmation popup for resetting map progress. No just closes; Yes resets the map level in
 * UnlockManager, then resets the page manager, then closes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ResetPopUp : BasePopUp
{
	public Image bg;

	public Image cha;
	public Image gou;

	protected override void OnStart()
	{
		base.OnStart();
		bg.sprite = loadedSprite["UI/map/reset_all_progress.png"];

		cha.sprite = loadedSprite["UI/map/cha.png"];
		gou.sprite = loadedSprite["UI/map/gou.png"];
	}
	public void OnClickNo()
	{
		Close();
	}

	public void OnClickYes()
	{
		UnlockManager.instance.ResetMapLevel();

		GamePageManager.GetInstance().Reset();

		Close();

	}

	public override void Close()
	{
		base.Close();
	}
}
