/*
 * On each max contact the sprite's alpha drops by fade_rate. Once it falls below 0.3 it is set to
 * zero, the configured sound plays if one is set, and the child particle system is restarted and
 * stopped again 0.7 seconds later.
 */
using UnityEngine;
using DG.Tweening;

public class ContactFadeTriggerController : FadeTriggerController
{
    int contact_index = 0;

    public string sound_file = "sound/shine";
    
    public float fade_rate = 0.1f;

    public override void OnMaxContact()
    {
        SpriteRenderer render = GetComponent<SpriteRenderer>();

        float cur_alpha = render.color.a;

        ++contact_index;
        cur_alpha -= fade_rate;

        // From alpha 1 at the default 0.1 rate, alpha reaches 0.3 on the seventh contact, so the
        // snap comes on the seventh or eighth depending on float rounding. Every later contact
        // repeats the sound and particles.
        if(cur_alpha<0.3f)
        {
            cur_alpha = 0;

            if (sound_file != null && sound_file != string.Empty)
            {
                AudioManager.Instance.PlaySoundEffect(sound_file);
            }

            Particle2DSystem p2d = GetComponentInChildren<Particle2DSystem>();

            if(p2d)
            {
                p2d.Stop(false);

                p2d.ResetParticle();
                p2d.Play();

                Helper.DelayCall(0.7f, () =>
                {
                    p2d.Stop(false);
                });
            }
        }





        // Color is a struct, so alpha is changed by writing a whole new colour back.
        Color full = render.color;
        render.color = new Color(full.r, full.g, full.b, cur_alpha);
    }
}
