/*
 * Runs a puzzle popup that counts as complete once tool_contain has no children left.
 * CheckPinTuComplete then plays the complete particle and, after a delay of 1, closes the popup if
 * the static instance set in OnStart is still present. OnClose destroys and clears that instance,
 * so the delayed call does nothing after an earlier close.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PinTuPopUp : BasePopUp
{
    protected static PinTuPopUp instance;

    public RectTransform tool_contain;

    public Image bg;

    public static PinTuPopUp GetInstance()
    {
        return instance;
    }

    protected override void OnStart()
    {
        base.OnStart();

        float s = Helper.FloatP(0.8f, 1.0f);
        this.transform.localScale = new Vector3(s, s, s);

        instance = this;

        // The background is replaced only when that sprite has been loaded.
        if(loadedSprite.ContainsKey("Lv4/1_1.png"))
        {
            bg.sprite = loadedSprite[ "Lv4/1_1.png"];
        }
    }

    protected override void OnClose()
    {
        base.OnClose();
        Destroy(instance);
        instance = null;
    }


    protected virtual void OnPinTuComplete()
    {
        this.PlayCompleteParticle();
    }

    public virtual bool IsPinTuComplete()
    {
        return tool_contain.childCount <= 0;
    }

    public void CheckPinTuComplete()
    {
        if (!IsPinTuComplete()) return;
        this.OnPinTuComplete();
        Helper.DelayCall(1,()=>{
            if(PinTuPopUp.GetInstance())
            {
                Close();
            }
        });
    }

}
