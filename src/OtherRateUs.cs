/*
 * A rating popup. Rate Us records that rating was used and opens the SDK's rating prompt. Closing
 * always notifies GamePageManager.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class OtherRateUs : BasePopUp
{
	public Image bg;
    public Image btnRateus;
    public Image btnNotNow;
    public Image btnClose;

	protected override void OnStart()
	{
		base.OnStart();
		bg.sprite = loadedSprite["comm/rate/2.png"];
	}

    public void OnClickRateUs()
    {
        if ( enabled ) {
            // This is the same flag that LevelPopUp's IsNeedShowRate checks to stop offering the
            // rating popup.
            UnlockManager.instance.SaveRateused();
            PluginManager.Instance.internalSDk.rateUs();
        }
    }

    public override void Close()
    {
        base.Close();
        GamePageManager.GetInstance().OnCloseRateUs();
    }

    public void OnClickWhy() {
        Close();
    }
}
