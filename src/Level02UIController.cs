/*
 * Drives the level 2 UI: two progress bars picked by a dir argument, completion handlers for the
 * milk, juice and burnt steps, and the reset methods that undo them. Each completion handler turns
 * a bottle from a click target into a draggable item and makes it jump after 0.5s. The reset
 * methods restore clicking and turn dragging off again. Click handlers open a popup unless one
 * tagged PopUp already exists. The enter animation slides the tool container in, then shows the UI
 * buttons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Plugins;

public class Level02UIController : BaseLevelUIController
{
  public Image milk_water;
  public Image juice_water;
  public Image finish_hu;
  public RectTransform tool_contain;
  public RectTransform btn_gou;
  public Button hu_btn;
  public Button milk_btn;
  public Button juice_btn;
  public Button spoon_btn;

  public RectTransform gou_btn;
  public Image left_bar;
  public Image right_bar;
  protected bool isBurntComplete; //焦糊是否完成
  public Level02SpoonController spoonController;
  /// <summary>
  /// Read-only view of the burnt flag, which is set only by OnBurntComplete and cleared by
  /// ResetBurnt.
  /// </summary>
  public bool IsBurntComplete
  {
    get
    {
      return isBurntComplete;
    }
  }



  protected override void Start()
  {
    base.Start();
  }


  /// <summary>
  /// A dir of 0 selects the left bar and any other value the right. The bar's parent is shown
  /// first, then the fill tweens from its current amount to percent over ani_time seconds.
  /// </summary>
  public void ShowBarPercent(int dir = 0, float percent = 0, float ani_time = 2)
  {
    Image bar = dir == 0 ? left_bar : right_bar;
    bar.transform.parent.gameObject.SetActive(true);
    bar.DOFillAmount(percent, ani_time);
  }
  public void HideBar(int dir = 0)
  {
    Image bar = dir == 0 ? left_bar : right_bar;
    bar.transform.parent.gameObject.SetActive(false);
  }
  /// <summary>
  /// Sets the fill at once, with no tween, and does not show the bar's parent.
  /// </summary>
  public void SetBarPercent(int dir = 0, float percent = 0)
  {
    Image bar = dir == 0 ? left_bar : right_bar;
    bar.fillAmount = percent;
  }
  /// <summary>
  /// Disabling the Button and its touch scale while enabling UGUIDrag swaps clicking for dragging.
  /// The jump waits 0.5s, which is after the 0.2s fill has finished.
  /// </summary>
  public void OnMilkComplete()
  {
    Level02Manager.Instance.PlayLevelVo(27);

    milk_water.DOFillAmount(1, 0.2f);
    milk_btn.enabled = false;
    milk_btn.GetComponent<UITouchScale>().enabled = false;
    UGUIDrag drag = milk_btn.GetComponent<UGUIDrag>();
    // UGUIDrag is checked before use here, unlike on the spoon in OnBurntComplete.
    if (drag)
    {
      drag.enabled = true;
    }
    Helper.DelayCall(0.5f, () =>
    {
      Helper.PlayJump(milk_btn.transform as RectTransform);
    });
  }
  public void OnJuiceComplete()
  {
    Helper.RandomBabyHappy();

    juice_water.DOFillAmount(1, 0.2f);
    juice_btn.enabled = false;
    juice_btn.GetComponent<UITouchScale>().enabled = false;
    UGUIDrag drag = juice_btn.GetComponent<UGUIDrag>();
    if (drag)
    {
      drag.enabled = true;
    }

    Helper.DelayCall(0.5f, () =>
    {
      Helper.PlayJump(juice_btn.transform as RectTransform);
    });
  }
  /// <summary>
  /// Locks both the hu bottle and the spoon, but only the spoon becomes draggable; both jump after
  /// 0.5s.
  /// </summary>
  public void OnBurntComplete()
  {
    Level02Manager.Instance.PlayLevelVo(34);

    isBurntComplete = true;
    // DOKill stops any tweens still running on the image before the near-instant scale and fade to
    // full.
    finish_hu.DOKill();
    finish_hu.transform.DOScale(Vector3.one, 0.02f);
    finish_hu.DOFade(1, 0.02f);
    hu_btn.enabled = false;
    spoon_btn.enabled = false;
    spoon_btn.GetComponent<UITouchScale>().enabled = false;
    spoon_btn.GetComponent<UGUIDrag>().enabled = true;
    Helper.DelayCall(0.5f, () =>
    {
      Helper.PlayJump(spoon_btn.transform as RectTransform);
      Helper.PlayJump(hu_btn.transform as RectTransform);
    });

  }
  /// <summary>
  /// Clears the flag, fades finish_hu out, and gives the spoon back its click and touch scale while
  /// turning its drag off.
  /// </summary>
  public void ResetBurnt()
  {
    isBurntComplete = false;
    finish_hu.DOKill();
    finish_hu.DOFade(0, 0.02f);
    finish_hu.transform.DOScale(Vector3.one, 0.02f);
    hu_btn.enabled = true;
    spoon_btn.enabled = true;
    spoon_btn.GetComponent<UITouchScale>().enabled = true;
    spoon_btn.GetComponent<UGUIDrag>().enabled = false;
  }
  public void ResetJuice()
  {
    juice_btn.enabled = true;
    juice_btn.GetComponent<UITouchScale>().enabled = true;
    UGUIDrag drag = juice_btn.GetComponent<UGUIDrag>();
    if (drag)
    {
      drag.enabled = false;
    }
  }
  public void ResetMilk()
  {
    milk_btn.enabled = true;
    milk_btn.GetComponent<UITouchScale>().enabled = true;
    UGUIDrag drag = milk_btn.GetComponent<UGUIDrag>();
    if (drag)
    {
      drag.enabled = false;
    }
  }
  public void OnClickHuBottle()
  {
    // Any object tagged PopUp blocks a second popup from opening.
    if (GameObject.FindGameObjectWithTag("PopUp"))
      return;
    BasePopUp.Show<HuPopUp>("HuPopUp");
  }
  public void OnClickMilkBottle()
  {
    if (GameObject.FindGameObjectWithTag("PopUp"))
      return;
    BasePopUp.Show<MilkPopUp>("MilkPopUp");
  }
  public void OnClickJuiceBottle()
  {
    if (GameObject.FindGameObjectWithTag("PopUp"))
      return;
    BasePopUp.Show<JuicePopUp>("JuicePopUp");
  }

  public void ShowAni()
  {
    StartCoroutine(ShowEnterAnimation());
  }
  /// <summary>
  /// Waits for the end of the frame and 1s, then slides tool_contain to y -269 with an overshoot
  /// over 0.6s. After another 1s it shows the UI buttons.
  /// </summary>
  public override IEnumerator ShowEnterAnimation()
  {
    yield return new WaitForEndOfFrame();
    yield return new WaitForSeconds(1f);
    Helper.RandomBabyUnhappy();
    tool_contain.DOAnchorPosY(-269, 0.6f).SetEase(Ease.OutBack);
    yield return new WaitForSeconds(1f);
    ShowUIBtn();
  }
  /// <summary>
  /// Hides the map button over 0.5s, then scales btn_gou up once that same delay has passed.
  /// </summary>
  public void ShowGouBtn()
  {
    HideUIMapBtn(0.5f);
    Helper.DelayCall(0.5f, () =>
    {
      btn_gou.DOScale(Vector3.one, 0.6f);
    });
  }
}
