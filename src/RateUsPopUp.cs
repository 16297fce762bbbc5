/*
 * Rate-us popup that sets its background and records the rating before calling the SDK's rateUs.
 * It notifies the page manager on close and replaces itself with OtherRateUs when the why button
 * is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RateUsPopUp : BasePopUp
{
    public Image bg;
    public Image btnRateus;
    public Image btnNotNow;
    public Image btnClose;


    protected override void OnStart()
    {
        base.OnStart();

        bg.sprite = loadedSprite["comm/rate/1.png"];
    }


    public void OnClickRateUs()
    {
        if(enabled)
        {
            UnlockManager.instance.SaveRateused();
            PluginManager.Instance.internalSDk.rateUs();
        }        
    }

    public override void Close()
    {
        base.Close();
        GamePageManager.GetInstance().OnCloseRateUs();
    }

    public void OnClickWhy()
    {
        Close();

        var why = BasePopUp.Show<OtherRateUs>("OtherRateUs");
        why.transform.localPosition = new Vector3(0,0,0);

    }

}
