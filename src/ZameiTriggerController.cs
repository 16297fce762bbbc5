/*
 * Each max contact lowers the sprite's alpha by fade_rate until it goes below zero. The trigger is
 * then marked finished, so later contacts return early.
 */
using UnityEngine;

public class ZameiTriggerController : FadeTriggerController
{
    int contact_index = 0;
    
    public float fade_rate = 0.1f;

    protected override void Start()
    {
        base.Start();

        onFirstTrigger.AddListener(() =>
        {
        });
    }

    public override void OnMaxContact()
    {
        if (isFinish)
            return;

        SpriteRenderer render = GetComponent<SpriteRenderer>();

        float cur_alpha = render.color.a;

        ++contact_index;
        cur_alpha -= fade_rate;

        Color full = render.color;
        render.color = new Color(full.r, full.g, full.b, cur_alpha);

        // From alpha 1 at the default 0.1, alpha drops below zero on the tenth or eleventh
        // contact, depending on float rounding.
        if (cur_alpha < 0.0f)
        {
            cur_alpha = 0;
            isFinish = true;
        }
    }
}
