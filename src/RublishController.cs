/*
 * On max contact, dragging is turned off for the tool and it is animated into a bin. It first
 * shrinks to half while moving and spinning two full turns, then a bag sound plays and it slides
 * down while shrinking to nothing. Level three's UI controller is then asked to check the
 * remaining rubbish. ChangeToComplete swaps in the tied-bag sprite, and FlyAni animates the fly
 * children.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RublishController : BaseTriggerController
{
    public SpriteRenderer back;
    public SpriteRenderer front;

    public Transform fly_contain;
    public void FlyAni()
    {
        for (int i=0;i<fly_contain.childCount;i++)
        {
            Transform child = fly_contain.GetChild(i);

            // Each child gets its own random value between 3 and 4 seconds, so the children do not
            // move in step.
            Helper.PlayDownTop(child, Random.Range(3.0f, 4.0f),0.5f);
        }
    }


    public override void OnMaxContact()
    {
        UGUIDrag drag_comp = m_tool.GetComponent<UGUIDrag>();
        drag_comp.enabled = false;

        Sequence seq = DOTween.Sequence();

        float aniValue = 0.5f;
        RectTransform tool_rect_tran = m_tool.transform as RectTransform;

        Vector2 end_pos=new Vector2(-168,-201);
        Vector2 second_pos = new Vector2(-168, -162);

        AudioManager.Instance.PlaySoundEffect("sound/swish3");

        // Destroy delay is 4 × 0.5 = 2 s, while the two sequence steps take 0.5 s each, so the
        // tool is removed one second after its animation ends.
        Object.Destroy(m_tool,4*aniValue);

        seq.Append(tool_rect_tran.DOScale(0.5f, aniValue));
        seq.Join(tool_rect_tran.DOAnchorPos(second_pos, aniValue));
        seq.Join(tool_rect_tran.DOLocalRotate(new Vector3(0, 0, 360 * 2), aniValue, RotateMode.FastBeyond360));

        seq.AppendCallback(()=>
        {
            AudioManager.Instance.PlaySoundEffect("sound/plastic_bag");
        });

        seq.Append(tool_rect_tran.DOAnchorPos(end_pos, aniValue));
        seq.Join(tool_rect_tran.DOScale(0.0f, aniValue));
        seq.AppendCallback(()=>
        {
        });

        // Runs straight away, while the sequence has only just started.
        Level03Manager.Instance.uiController.CheckAllRubishOut();
    }

    public void ChangeToComplete()
    {
        // Removes the back sprite and fly container, then swaps the front to the garbage_3 sprite.
        Destroy(back.gameObject);
        Destroy(fly_contain.gameObject);

        string end_pic = "Lv3/garbage_3.png";
        StartCoroutine(Helper.ChangeSpriteAsync(end_pic, front));

        AudioManager.Instance.PlaySoundEffect("sound/plastic_tie");
    }
}
