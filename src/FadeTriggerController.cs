using DG.Tweening;
using UnityEngine;

/// <summary>
/// Trigger target whose sprite fades; by default a max contact fades it away and marks it finished.
/// </summary>
public class FadeTriggerController : BaseTriggerController
{
    public float fade_time = 0.5f;

    public void FadeOut(GameObject target, float time, float delay = 0f)
    {
        Fade(target, 0f, time, delay);
    }

    public void FadeIn(GameObject target, float time)
    {
        Fade(target, 1f, time, 0f);
    }

    /// <summary>
    /// Makes the trigger usable again: contact count, one-shot flag and finished state are cleared.
    /// </summary>
    public void ResetFade()
    {
        Reset();
        isFinish = false;
    }

    public override void OnMaxContact()
    {
        if (isFinish)
        {
            return;
        }
        isFinish = true;
        FadeOut(gameObject, fade_time);
    }

    protected void Fade(GameObject target, float alpha, float time, float delay)
    {
        SpriteRenderer sr = target.GetComponent<SpriteRenderer>();
        sr.DOKill();
        sr.DOFade(alpha, time).SetDelay(delay);
    }
}
