/*
 * Moves the level's world objects: the two baby models, the room and car backgrounds and the
 * rubbish pile, mostly with DOTween OutBack slides. From Init until OnDestroy it listens for
 * "CleanAllRubish", "BabyToCar" and "BabyMoveComplete". It calls back into the UI controller
 * through Level03Manager.Instance. The car sequence brings in the left baby first; the first
 * BabyMoveComplete brings the right baby and a later one starts the safety-belt stage.
 */
using DG.Tweening;
using SA.Common.Pattern;
using System.Collections;
using UnityEngine;

public class Level03ViewController : BaseLevelViewController
{
    public Level03ModelController model_left_controller;
    public Level03ModelController model_right_controller;
    public SpriteRenderer room_bg = null;
    public SpriteRenderer car_bg = null;
    public RublishController rublishController;
    public Collider2D left_chair_col;
    public Collider2D right_chair_col;

    /// <summary>
    /// False until the right baby has been brought in, so the first BabyMoveComplete shows it and
    /// later ones configure the belts.
    /// </summary>
    protected bool has_show_right_baby;

    public override void Init()
    {
        base.Init();
        has_show_right_baby = false;
        Messenger.AddListener("CleanAllRubish", OnCleanAllRublish);
        Messenger.AddListener("BabyToCar", OnBabyToCar);
        Messenger.AddListener("BabyMoveComplete", OnBabyMoveComplete);
    }
    protected void OnBabyMoveComplete()
    {
        if (has_show_right_baby)
        {
            Level03Manager.Instance.uiController.ConfigSafeBar();
            Level03Manager.Instance.uiController.ShowSafeBarTip();
        }
        else
        {
            ShowRightBaby();
            has_show_right_baby = true;
        }
    }
    protected void OnBabyToCar()
    {
        float right_x = 0.89f;
        var left_pos = model_left_controller.transform.localPosition;
        var right_pos = model_right_controller.transform.localPosition;
        // Both babies drop to y -3.68; only the left slides to x 0.89 now, and the right follows
        // in ShowRightBaby.
        model_left_controller.transform.localPosition = new Vector3(left_pos.x, -3.68f, left_pos.z);
        model_right_controller.transform.localPosition = new Vector3(right_pos.x, -3.68f, right_pos.z);
        model_left_controller.transform.DOLocalMoveX(right_x, 0.6f).SetEase(Ease.OutBack);
        AudioManager.Instance.PlaySoundEffect("sound/emerge");
        Helper.DelayCall(0.2f, () =>
        {
            Level03Manager.Instance.PlayLevelVo(9);
        });
        // Decoration colliders are removed from both, and only the left baby becomes draggable.
        model_left_controller.DestroyDecCol2d();
        model_right_controller.DestroyDecCol2d();
        model_left_controller.EnableDrag();
    }

    private void ShowRightBaby()
    {
        float right_x = 0.89f;
        Helper.DelayCall(0.4f, () =>
        {
            AudioManager.Instance.PlaySoundEffect("sound/emerge");
        });
        Helper.DelayCall(0.6f, () =>
        {
            Level03Manager.Instance.PlayLevelVo(10);
        });
        // The right baby slides to the same x 0.89 after 0.3s, between the 0.4s sound and the 0.6s
        // voice.
        model_right_controller.transform.DOLocalMoveX(right_x, 0.6f).SetEase(Ease.OutBack).SetDelay(0.3f);
        model_right_controller.EnableDrag();
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Removes the same three handlers that Init added, so Messenger keeps none for this
        // object.
        Messenger.RemoveListener("CleanAllRubish", OnCleanAllRublish);
        Messenger.RemoveListener("BabyToCar", OnBabyToCar);
        Messenger.RemoveListener("BabyMoveComplete", OnBabyMoveComplete);
    }
    protected void OnCleanAllRublish()
    {
        rublishController.ChangeToComplete();
        rublishController.transform.DOLocalMoveX(-6.36f, 0.6f).SetEase(Ease.OutBack).SetDelay(1f);

    }
    public void HideModel()
    {
        model_left_controller.transform.DOLocalMoveX(-5.23f, 0.6f).SetEase(Ease.OutBack);
        model_right_controller.transform.DOLocalMoveX(7.45f, 0.6f).SetEase(Ease.OutBack).SetDelay(0.3f);
    }
    public void ShowModel()
    {
        float right_x = 3.3f;
        float left_x = -0.47f;
        model_left_controller.transform.DOLocalMoveX(left_x, 0.6f).SetEase(Ease.OutBack);
        model_right_controller.transform.DOLocalMoveX(right_x, 0.6f).SetEase(Ease.OutBack).SetDelay(0.3f);
    }
    public void ChangeBg()
    {
        car_bg.transform.DOLocalMoveY(0f, 0.6f).SetEase(Ease.OutBack);
        room_bg.transform.DOLocalMoveY(11f, 0.6f).SetEase(Ease.OutBack).SetDelay(0.2f);
        // The rubbish appears at 1s, after both background slides have ended (0.6s, and 0.2s delay
        // plus 0.6s).
        Helper.DelayCall(1f, () =>
        {
            ShowRubish();
        });
    }
    public void ShowRubish()
    {
        rublishController.transform.DOScale(1f, 0.3f).OnComplete(() =>
        {
            rublishController.FlyAni();
        });
    }
    public override void StartGame()
    {
        StartCoroutine(ShowEnterAnimation());
    }
    public override IEnumerator ShowEnterAnimation()
    {
        yield return new WaitForEndOfFrame();
        Helper.RandomBabyUnhappy();
        model_left_controller.transform.DOLocalMoveX(-0.47f, 0.6f).SetEase(Ease.OutBack);
        float right_x = 2.57f;
        Helper.DelayCall(0.3f, () =>
        {
            Helper.RandomBabyUnhappy();
        });
        // Waits for the right baby's slide, 0.9s including its delay, before raising the tools.
        yield return model_right_controller.transform.DOLocalMoveX(right_x, 0.6f).SetEase(Ease.OutBack).SetDelay(0.3f).WaitForCompletion();
        Level03Manager.Instance.uiController.UpTools();
        yield return new WaitForSeconds(0.5f);
        Level03Manager.Instance.uiController.ShowGou();
        Level03Manager.Instance.uiController.ShowUIShootBtn(0.5f);
    }
    private void ModelOut()
    {

    }
    private void ModelIn()
    {

    }
    public void ClearAllClothes()
    {
        model_left_controller.ClearAllCloth();
        model_right_controller.ClearAllCloth();
    }
}
