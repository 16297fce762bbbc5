using DG.Tweening;
using UnityEngine;

/// <summary>
/// A wound spot: a heal contact heals it and fades its sprite out, a hurt contact brings it back.
/// </summary>
public class HealTriggerController : BaseTriggerController
{
    public bool is_hurt = true;

    public bool IsHurt()
    {
        return is_hurt;
    }

    protected override void Start()
    {
        base.Start();
        isFinish = !is_hurt;
    }

    public override void OnMaxContact()
    {
        is_hurt = GetHealType() == (int)BaseTrigger.TriggerTyle.Hurt;
        isFinish = !is_hurt;
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        if (sr)
        {
            sr.DOKill();
            sr.DOFade(is_hurt ? 1f : 0f, 0.5f);
        }
    }
}
