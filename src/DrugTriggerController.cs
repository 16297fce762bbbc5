/*
 * On max contact the drug overlay is shown, the host scar sprite fades out over one second and the
 * drug over two. The clip plays at most once, since only Start clears isPlaySound and Reset leaves
 * it set.
 */
using UnityEngine;
using DG.Tweening;

public class DrugTriggerController : FadeTriggerController
{
    public SpriteRenderer drug;

    public AudioClip clip;

    protected bool isPlaySound = false;

    SpriteRenderer scar;
    protected override void Start()
    {
        base.Start();
        isPlaySound = false;

        HideDrug();

        scar = GetComponent<SpriteRenderer>();
    }

    void HideDrug()
    {
        drug.DOFade(0, 0.02f);
    }

    void ShowDrug()
    {
        drug.DOFade(1, 0.02f);
    }

    public override void OnMaxContact()
    {
        if(clip)
        {
            if(!isPlaySound)
                AudioManager.Instance.PlaySoundEffect(clip);

            isPlaySound = true;
        }

        ShowDrug();

        scar.DOFade(0, 1);
        // The 0.02 s delay lets the ShowDrug fade-in finish before the long fade-out starts on the
        // same sprite.
        drug.DOFade(0, 2).SetDelay(0.02f);

        isFinish = true;
    }

    public override void Reset()
    {
        base.Reset();

        HideDrug();
    }
}
