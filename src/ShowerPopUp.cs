/*
 * Runs a temperature-mixing popup. Hot and cold clicks move percent within 0 to 1 by +1/3 and
 * -1/6, spin the matching hand and tween the bar; each tween end calls CheckComplete. A value from
 * 0.4 to 0.55 grows the normal face, dispatches lv01_step_complete and closes the popup. Otherwise
 * input is unlocked again, and the cold face pulses at or below 0.2 and the hot face at or above
 * 0.8.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ShowerPopUp : BasePopUp
{
    public Image bar;
    public Image cold_face;
    public Image normal_face;
    public Image hot_face;
    public RectTransform left_hand;
    public RectTransform right_hand;

    public Image bg;


    float speed_cold = 0.01f;
    float speed_hot = 0.01f;

    /// <summary>
    /// Starting from 0, the clicks hot, hot, cold give 1/3, 2/3 and then 0.5, which lands in the
    /// 0.4 to 0.55 window.
    /// </summary>
    float HOT_PERCENT = 1.0f / 3.0f;
    float COLD_PERCENT = -1.0f / 6.0f;

    Sequence face_seq;

    bool is_ani;
    private float percent;

    protected override void OnStart()
    {
        base.OnStart();

        bg.sprite = loadedSprite["lv1/shower/beijing.png"];

        percent = 0.0f;
        is_ani = false;

        float s = Helper.PopScale();
        this.transform.localScale = new Vector3(s, s, s);

        StartCoroutine(ShowAni());


        Level01Manager.Instance.PlayLevelVo(6);

    }

    protected void CheckComplete()
    {
        // On success is_ani stays true, so no more clicks are taken while the face grows and the
        // popup closes.
        if(percent >= 0.4f && percent <= 0.55f)
        {
            normal_face.transform.DOScale(1.2f,0.6f).OnComplete(()=>{
                Messenger.DispatchEvent("lv01_step_complete");
                Close();
            });
        }
        else
        {
            is_ani = false;
        }

        // The previous pulse is killed and both faces are reset to scale 1, so only one face
        // pulses at a time.
        if(face_seq != null)
        {
            face_seq.Kill();
            face_seq = null;
            cold_face.transform.localScale = Vector3.one;
            hot_face.transform.localScale = Vector3.one;
        }

        if(percent <= 0.2f)
        {
            face_seq = Helper.PlayScale(cold_face.transform as RectTransform);
        }

        if(percent >= 0.8f)
        {
            face_seq = Helper.PlayScale(hot_face.transform as RectTransform);
        }
    }



    IEnumerator ShowAni()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(1.0f);


        // With percent still at 0, this starts the cold face pulsing.
        this.CheckComplete();
    }

    /// <summary>
    /// Refreshes the bar without changing percent.
    /// </summary>
    public void OnCold()
    {
        this.UpdateUI();
    }

    public void OnHot()
    {
        this.UpdateUI();
    }



    public void OnClickCold()
    {
        // Ignores clicks until the running bar tween finishes and CheckComplete clears the flag.
        if(is_ani)
        {
            return;
        }
        percent += COLD_PERCENT;
        percent = Mathf.Clamp(percent,0.0f,1.0f);

        left_hand.DOLocalRotate(new Vector3(0,0,-360),0.3f,RotateMode.LocalAxisAdd);
        is_ani = true;

        UpdateUI();
    }

    public void OnClickHot()
    {
        if(is_ani)
        {
            return;
        }
        percent += HOT_PERCENT;
        percent = Mathf.Clamp(percent,0.0f,1.0f);

        right_hand.DOLocalRotate(new Vector3(0,0,-360),0.3f,RotateMode.LocalAxisAdd);
        is_ani = true;

        UpdateUI();
    }

    public void UpdateUI()
    {
        bar.DOFillAmount(percent,0.3f).OnComplete(()=>{
            this.CheckComplete();
        });
    }
}
