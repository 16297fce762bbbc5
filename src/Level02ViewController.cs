/*
 * Holds the two models, their trigger controllers and the desk. The enter animation slides the
 * left model in, then the right one, and raises the desk after 1s. ResetTriggerState resets both
 * triggers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Level02ViewController : BaseLevelViewController
{
  public Level02ModelTriggerController controller_left;
  public Level02ModelTriggerController controller_right;
  public Level02ModelController left_model; //左边模型
  public Level02ModelController right_model; //右边
  public Transform desk_tran;

  public void ResetTriggerState()
  {
    controller_left.ResetState();
    controller_right.ResetState();
  }
  public void ShowAni()
  {
    StartCoroutine(ShowEnterAnimation());
  }
  public override IEnumerator ShowEnterAnimation()
  {
    yield return new WaitForEndOfFrame();
    float x = -0.54f;
    left_model.transform.DOLocalMoveX(x, 0.6f).SetEase(Ease.OutBack);
    float right_x = 2.3f;

    // The 0.3s delay makes the right model arrive just behind the left.
    right_model.transform.DOLocalMoveX(right_x, 0.6f).SetEase(Ease.OutBack).SetDelay(0.3f);

    yield return new WaitForSeconds(1f);
    float y = -3.41f;
    desk_tran.DOLocalMoveY(y, 0.6f).SetEase(Ease.OutBack);
  }
}
