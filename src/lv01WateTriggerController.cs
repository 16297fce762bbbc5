using UnityEngine;

/// <summary>
/// Water on a level 1 baby: shown after the bath, dried by the towel; each dried patch updates the towel bar.
/// </summary>
public class lv01WateTriggerController : FadeTriggerController
{
    public void FadeInAll()
    {
        ResetFade();
        foreach (SpriteRenderer sr in GetComponentsInChildren<SpriteRenderer>())
        {
            FadeIn(sr.gameObject, fade_time);
        }
    }

    public override void OnMaxContact()
    {
        if (isFinish)
        {
            return;
        }
        isFinish = true;
        foreach (SpriteRenderer sr in GetComponentsInChildren<SpriteRenderer>())
        {
            FadeOut(sr.gameObject, fade_time);
        }
        Level01Manager.Instance.uiController.UpdateBar();
    }
}
