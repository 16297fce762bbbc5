/*
 * Drives the level's two sliding bars, the tool bar (change_tools) and the icon bar
 * (icons_contain), which move between y 200 and 512. They carry the dressing, rubbish,
 * chair-decoration and safety-belt stages. Clothing clicks load an icon set, bind each icon's
 * CollisionTriggerTool to both babies' matching colliders, and swap which bar is raised. Check
 * methods read trigger state and advance the stage. Chair decoration walks chair_col_queue front
 * to back, retargeting the chair tool at the front collider. Stage changes reach the view
 * controller through Level03Manager.Instance and Messenger events such as "CleanAllRubish" and
 * "BabyToCar".
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class Level03UIController : BaseLevelUIController
{
    public RectTransform change_tools;
    public RectTransform icons_contain;
    public RectTransform icons_parent;
    public RectTransform chair_parent;
    public RectTransform gou_btn;
    public RectTransform rublish_contain;

    public RectTransform clean_tool;

    public RectTransform chair_tool;
    public RectTransform child_scroll;
    public UITouchScale sec_bar_btn;
    public CollisionTriggerTool[] safe_dai_tools;
    public RectTransform safe_tip_contain;

    /// <summary>
    /// Chairs still to decorate, filled in Start; the front entry is the only collider the chair
    /// tool targets, and OnClickChairGou removes it once done.
    /// </summary>
    protected Queue<Collider2D> chair_col_queue = new Queue<Collider2D>();
    /// <summary>
    /// Last clothing category chosen (1 cloth, 2 pants, 3 shoes); OnUnlockContent reapplies it.
    /// </summary>
    int chose_id = 1;

    /// <summary>
    /// Set once every safety belt is complete; it turns the next OnClickNext into a scene load
    /// instead of the move to the rubbish stage.
    /// </summary>
    protected bool need_to_map;
    public override void Init()
    {
        need_to_map = false;
    }
    protected override void Start()
    {
        base.Start();
        // Left is enqueued before right, so the left chair is decorated first.
        chair_col_queue.Enqueue(Level03Manager.Instance.viewController.left_chair_col);
        chair_col_queue.Enqueue(Level03Manager.Instance.viewController.right_chair_col);
        // Kept hidden until ClearToolsAddCleanTool activates it after the rubbish is gone.
        clean_tool.gameObject.SetActive(false);

        // At first the check button swaps icons back to tools; CheckChairComplete later replaces
        // this listener with OnClickChairGou.
        sec_bar_btn.onTouchClick.AddListener(OnClickGou);
        RectTransform btn_rect = sec_bar_btn.transform as RectTransform;
        float x = Helper.FloatP(btn_rect.anchoredPosition.x, 219f);
        btn_rect.anchoredPosition = new Vector2(x, btn_rect.anchoredPosition.y);

        Level03Manager.Instance.PlayLevelVo(6);
    }
    private IEnumerator ShowAni()
    {
        // Waits for the end of the frame before starting the chair stage.
        yield return new WaitForEndOfFrame();
        ShowChairTool();
    }
    public void CheckCleanToolComplete()
    {
        var behaviour = clean_tool.GetComponent<CollisionTriggerTool>();
        bool result = true;
        // Colliders without a BaseTriggerController don't block completion, and an empty collider
        // list counts as complete.
        foreach (var item in behaviour.colliders)
        {
            var trigger = item.GetComponent<BaseTriggerController>();
            if (trigger && trigger.IsFinish() == false)
            {
                result = false;
                break;
            }

        }
        if (result)
        {
            ShowChairTool();
        }
    }
    private void ShowChairTool()
    {
        LoadTex(4);
        DownTools();
        var behaviour = chair_tool.GetComponent<CollisionTriggerTool>();
        // Peek throws on an empty queue, so this needs at least one chair still queued.
        var cur = chair_col_queue.Peek();
        behaviour.colliders = new Collider2D[] { cur };
        // The 0.6s delay matches DownTools' tween, so the clean tool is swapped for the chair tool
        // while the bar is lowered.
        Helper.DelayCall(0.6f, () =>
        {
            clean_tool.gameObject.SetActive(false);
            chair_tool.SetParent(change_tools.transform);
            UpTools();
        });

    }
    public void ConfigSafeBar()
    {
        foreach (var item in safe_dai_tools)
        {
            item.gameObject.SetActive(true);
        }
    }
    public void CheckSafeDaiComplete()
    {
        Helper.RandomBabyHappy();
        bool result = true;
        // Each completed belt tool is hidden; an incomplete one only clears result, so the loop
        // still visits every tool.
        foreach (var item in safe_dai_tools)
        {
            if (!item.IsComplete())
            {
                result = false;
            }
            else
            {
                item.gameObject.SetActive(false);
            }
        }

        // Indices 0 to 3 need at least four belt tools; 0 and 1 form one pair, 2 and 3 the other.
        bool result0 = safe_dai_tools[0].IsComplete() && safe_dai_tools[1].IsComplete();
        bool result1 = safe_dai_tools[2].IsComplete() && safe_dai_tools[3].IsComplete();

        // Pair 0/1 passes dir 0, which hides tip children 2 and 3; pair 2/3 passes dir 1, which
        // hides children 0 and 1.
        if (result0)
        {
            HideSafeBarTip(0);
        }
        if (result1)
        {
            HideSafeBarTip(1);
        }


        if (result)
        {
            foreach (var item in safe_dai_tools)
            {
                Destroy(item.gameObject);
            }
            // OnClickNext reads this flag, so the check button shown next leaves the level.
            need_to_map = true;
            GamePageManager.GetInstance().PlayFullParticle();
            ShowGou();

        }
        else
        {
            Debug.Log("UnComplete");
        }
        HideTip();
    }

    public override void HideTip()
    {
        base.HideTip();
    }
    public void HideSafeBarTip(int dir = 0)
    {
        // dir 1 hides tip children 0 and 1; any other value hides 2 and 3, so safe_tip_contain
        // needs at least four children.
        if (dir == 1)
        {
            safe_tip_contain.GetChild(0).gameObject.SetActive(false);
            safe_tip_contain.GetChild(1).gameObject.SetActive(false);
        }
        else
        {
            safe_tip_contain.GetChild(2).gameObject.SetActive(false);
            safe_tip_contain.GetChild(3).gameObject.SetActive(false);
        }
    }
    public void ShowSafeBarTip()
    {
        HideTip();
        Vector2 pos = new Vector2(183f, -7f);
        // The tip moves through seven targets, four 0.5s moves and three 0.1s jumps, so one cycle
        // lasts 2.3s; SetLoops(-1) repeats it with no end.
        tip_seq = DOTween.Sequence();
        tip.anchoredPosition = pos;
        tip_seq.Append(tip.DOAnchorPos(new Vector2(140f, -109f), 0.5f));
        tip_seq.Append(tip.DOAnchorPos(new Vector2(103f, -7f), 0.1f));
        tip_seq.Append(tip.DOAnchorPos(new Vector2(151f, -109f), 0.5f));
        tip_seq.Append(tip.DOAnchorPos(new Vector2(-102f, 4f), 0.1f));
        tip_seq.Append(tip.DOAnchorPos(new Vector2(-145f, -125f), 0.5f));
        tip_seq.Append(tip.DOAnchorPos(new Vector2(-183f, 4f), 0.1f));
        tip_seq.Append(tip.DOAnchorPos(new Vector2(-145f, -125f), 0.5f));
        tip_seq.SetLoops(-1);
        tip.gameObject.SetActive(true);
        for (int i = 0; i < safe_tip_contain.childCount; i++)
        {
            var img = safe_tip_contain.GetChild(i).GetComponent<Image>();
            Helper.FadeInOut(img, 0.5f);
        }
        safe_tip_contain.gameObject.SetActive(true);
    }
    public void CheckChairComplete()
    {
        var behaviour = chair_tool.GetComponent<CollisionTriggerTool>();
        bool result = true;
        foreach (var item in behaviour.colliders)
        {
            var trigger = item.GetComponent<BaseTriggerController>();
            if (trigger && trigger.IsFinish() == false)
            {
                result = false;
                break;
            }

        }
        if (result)
        {
            // A count above one means the first of two chairs is finished. The button is rebound
            // to OnClickChairGou, which dequeues it.
            if (chair_col_queue.Count > 1)
            {
                UITouchScale scale_btn = sec_bar_btn;
                scale_btn.onTouchClick.RemoveAllListeners();
                scale_btn.onTouchClick.AddListener(OnClickChairGou);
                DownTools();
                Helper.DelayCall(0.6f, () =>
                {
                    // Tested when the delay fires. While both chairs are still queued,
                    // icons_contain's child 1 is replaced by child_scroll and icons_parent points
                    // at chair_parent, so later UpIcons calls slide the chair icon container.
                    if (chair_col_queue.Count == 2)
                    {
                        Destroy(icons_contain.GetChild(1).gameObject);
                        icons_parent = chair_parent;
                        child_scroll.SetParent(icons_contain);
                        child_scroll.SetSiblingIndex(1);

                    }
                    UpIcons();
                });
            }
            else
            {
                // Last chair: the button already calls OnClickChairGou, so only the bars are
                // swapped.
                DownTools();
                Helper.DelayCall(0.6f, () =>
                {
                    UpIcons();
                });
            }

        }
    }

    public void OnClickChairGou()
    {
        // Removes the finished chair; with two queued, the first click leaves one and the second
        // leaves none.
        if (chair_col_queue.Count > 0)
        {
            chair_col_queue.Dequeue();

        }
        // Both chairs are done, so the icons drop and "BabyToCar" moves the babies in the view
        // controller.
        if (chair_col_queue.Count <= 0)
        {
            DownIcons();
            Messenger.DispatchEvent("BabyToCar");
            return;
        }

        // Otherwise the chair tool is retargeted at the next chair, and the tools rise 0.6s after
        // the icons drop.
        var behaviour = chair_tool.GetComponent<CollisionTriggerTool>();
        var cur = chair_col_queue.Peek();
        behaviour.colliders = new Collider2D[] { cur };
        DownIcons();
        Helper.DelayCall(0.6f, () =>
        {
            UpTools();
        });
    }

    public void OnClickChair(Image img)
    {
        // Copies the clicked icon's sprite onto the SpriteRenderer under the current chair's first
        // child; Peek throws once the queue is empty.
        Collider2D col = chair_col_queue.Peek();
        SpriteRenderer sp_re = col.transform.GetChild(0).GetComponent<SpriteRenderer>();
        if (sp_re)
        {
            sp_re.sprite = img.sprite;
        }
 
        Helper.RandomPlayRandomFile();
    }
    public void ChangeCol(int index)
    {
        Level03ViewController vc = Level03Manager.Instance.viewController;
        // Cloth colliders are the fallback, so index 1 or any value other than 2 or 3 keeps them.
        Collider2D left_col = vc.model_left_controller.cloth_col;
        Collider2D right_col = vc.model_right_controller.cloth_col;
        switch (index)
        {
            case 2:
                left_col = vc.model_left_controller.pants_col;
                right_col = vc.model_right_controller.pants_col;
                break;

            case 3:
                left_col = vc.model_left_controller.shoes_col;
                right_col = vc.model_right_controller.shoes_col;
                break;
            default:
                break;
        }
        // Every child carrying a CollisionTriggerTool targets the same part on both babies;
        // children without one are skipped.
        for (int i = 0; i < icons_parent.childCount; i++)
        {
            RectTransform item = icons_parent.GetChild(i) as RectTransform;
            var behaviour = item.GetComponent<CollisionTriggerTool>();

            if (behaviour)
            {
                behaviour.colliders = new Collider2D[] { left_col, right_col };
            }

            if (behaviour)
            {
                // Example: index 2 with child 0 gives the id "lv03_colth_2_0" and lock scale 1.5;
                // index 3 gives scale 2, and anything else 1.2.
                behaviour.id = string.Format("lv03_colth_{0}_{1}", index, i);
                behaviour.iapShopType = IapPopUp.IapShopType.Full_Decora;
                if (index == 3)
                {
                    behaviour.lockImgScale = 2f;
                }
                else if (index == 2)
                {
                    behaviour.lockImgScale = 1.5f;
                }
                else
                {
                    behaviour.lockImgScale = 1.2f;
                }
                behaviour.ConfigLock();
            }
        }
    }
    public void ShowGou()
    {
        HideUIMapBtn(0.5f);
        Helper.DelayCall(0.5f, () =>
        {
            // DOKill stops any scale tween still running, such as the shrink from OnClickNext,
            // before the pop from zero.
            gou_btn.DOKill();
            gou_btn.localScale = Vector3.zero;
            gou_btn.DOScale(Vector3.one, 0.5f);
        });
    }
    public void HideGou()
    {
        gou_btn.DOScale(Vector3.zero, 0.2f);
    }

    public void CheckAllRubishOut()
    {
        // Acts only once the rubbish container has no children left.
        if (rublish_contain.childCount <= 0)
        {
            // At 1s the view finishes the rubbish and the tool bar is rebuilt around the clean
            // tool; at 2s the rebuilt bar rises.
            Helper.DelayCall(1f, () =>
            {
                Messenger.DispatchEvent("CleanAllRubish");
                ClearToolsAddCleanTool();
            });
            Helper.DelayCall(2f, () =>
            {
                UpTools();
            });
        }
    }
    public override void OnUnlockContent()
    {
        base.OnUnlockContent();
        // Rebinds the current category's icons so each runs ConfigLock again after an unlock.
        ChangeCol(chose_id);
    }

    private void ClearToolsAddCleanTool()
    {
        // Starting at 1 keeps change_tools' first child; the others are destroyed after 0.2s, and
        // the clean tool is appended as the last child.
        for (int i = 1; i < change_tools.childCount; i++)
        {
            var child = change_tools.GetChild(i);
            Destroy(child.gameObject, 0.2f);
        }
        clean_tool.gameObject.SetActive(true);
        clean_tool.SetParent(change_tools);
    }
    public void ShowRubish()
    {
        for (int i = 0; i < rublish_contain.childCount; i++)
        {
            var child = rublish_contain.GetChild(i);
            child.localScale = Vector3.zero;
            // Staggered pop-in: child i starts after (i+1)*0.2s, so child 0 starts at 0.2s and
            // child 2 at 0.6s, each growing over 0.6s.
            child.DOScale(Vector3.one, 0.6f).SetDelay((i + 1) * 0.2f);
        }
        rublish_contain.gameObject.SetActive(true);
    }
    public void OnClickNext()
    {
        // After the belts are done, this button leaves for SelectScene and skips everything below.
        if (need_to_map)
        {
            Loading.Create("SelectScene", 0f);
            return;
        }

        ShowUIMapBtn(0.5f);
        // The button ignores raycasts while it shrinks and takes them again when the scale tween
        // completes.
        gou_btn.GetComponent<Image>().raycastTarget = false;
        gou_btn.DOKill();
        gou_btn.DOScale(0f, 0.3f).SetDelay(0.2f)
            .OnComplete(() =>
            {
                gou_btn.GetComponent<Image>().raycastTarget = true;
            });
        Level03Manager.Instance.viewController.HideModel();
        // Tools and icons drop at 0.6s; at 1s the background switches, the rubbish shows and a
        // voice line plays.
        Helper.DelayCall(0.6f, () =>
        {
            DownTools();
            DownIcons();
        });
        Helper.DelayCall(1f, () =>
        {
            Level03Manager.Instance.viewController.ChangeBg();
            ShowRubish();
            Level03Manager.Instance.PlayLevelVo(7);
        });
    }
    private void ClickItem(int index)
    {
        chose_id = index;
        LoadTex(index);
        ChangeCol(index);
        // The tool bar drops at 0.5s and the icon bar rises at 1s, so the two bars move one after
        // the other.
        Helper.DelayCall(0.5f, () =>
        {
            DownTools();
        });
        Helper.DelayCall(1f, () =>
        {
            UpIcons();
        });
    }
    public void OnClickCloth()
    {
        ClickItem(1);
    }
    public void OnClickPants()
    {
        ClickItem(2);
    }
    public void OnClickShoes()
    {
        ClickItem(3);
    }
    public void OnClickRubish()
    {
        Level03Manager.Instance.viewController.ClearAllClothes();
    }
    public void OnClickGou()
    {
        UpTools();
        DownIcons();
    }
    public void DownTools()
    {
        // Both bars use y 200 as the lowered position and 512 as the raised one; OutBack
        // overshoots before it settles.
        change_tools.DOAnchorPosY(200f, 0.6f).SetEase(Ease.OutBack);
    }
    public void UpTools()
    {
        change_tools.DOAnchorPosY(512f, 0.6f).SetEase(Ease.OutBack);
    }
    public void UpIcons()
    {
        float time = 0.6f;
        // Slides whichever container holds icons_parent, which may be the chair icons after the
        // switch. It jumps to x -2200, then slides to 0 over 1s once the 0.6s rise ends.
        RectTransform contain = icons_parent.parent as RectTransform;
        contain.anchoredPosition = new Vector2(-2200f, contain.anchoredPosition.y);
        icons_contain.DOAnchorPosY(512f, time).SetEase(Ease.OutBack);
        contain.DOAnchorPosX(0f, 1f).SetDelay(time);
    }
    public void DownIcons()
    {
        icons_contain.DOAnchorPosY(200f, 0.6f).SetEase(Ease.OutBack);
    }
    public void LoadTex(int index)
    {
        RectTransform par = icons_parent;
        // Default template for index 0 or unknown values. Each case picks a folder and icon scale;
        // for example, 2 gives pant_icon at 0.7.
        string path = "Lv3/clothes/{0}.png";
        float scale = 0.5f;
        switch (index)
        {
            case 1:

                path = "Lv3/cloth_icon/{0}.png";
                scale = 0.8f;
                break;

            case 2:
                path = "Lv3/pant_icon/{0}.png";
                scale = 0.7f;
                break;

            case 3:
                path = "Lv3/shoes/{0}.png";
                break;

            case 4:
                path = "Lv3/chair/{0}.png";
                break;
            default:
                break;
        }
        // Chair icons load into chair_parent instead of the clothing icons.
        if (index == 4)
        {
            par = chair_parent;
        }
        StartCoroutine(Helper.ChangeSpritesAsync(path, par, () =>
        {
            // After loading, non-chair icons are scaled and set to native size; chair icons keep
            // their layout size.
            if (index != 4)
                for (int i = 0; i < par.childCount; i++)
                {
                    var child = par.GetChild(i);
                    Image img = child.GetComponent<Image>();
                    if (img)
                    {
                        img.transform.localScale = new Vector3(scale, scale, scale);
                        img.SetNativeSize();
                    }
                }
        }));
    }
}
