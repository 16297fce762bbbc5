/*
 * Plays the scene-side reactions that the UI controller triggers as tools complete: sliding the
 * bed in, sending both babies to sleep, bouncing the beizi and spinning the bell. The bell step
 * switches the background music and wakes the babies after five seconds. At seven seconds it
 * starts their need bubbles and brings the other tools in.
 */
using UnityEngine;
using DG.Tweening;

public class Level04ViewManager : BaseLevelViewController {

    public Transform bed_contain_tran;
	public Transform beizi_bg;
	public Transform bell_bg;

	public Level04ModelController model_left_controller;
	public Level04ModelController model_right_controller;

	// Use this for initialization
	protected override void Start () {
		base.Start ();
		Messenger.AddListener ("OnFinishTool", OnToolUsed);
	}


	protected void OnToolUsed()
	{
		
	}

    public void ShowBedIn()
    {
        bed_contain_tran.DOLocalMoveX(0f, 0.6f).SetEase(Ease.OutBack);
    }
    /// <summary>
    /// 让宝贝睡着了
    /// </summary>
    public void ShowModelSleep()
    {
		model_left_controller.Sleep ();
		model_right_controller.Sleep ();
    }
	/// <summary>
	/// 打开音乐盒
	/// </summary>
	public void ShowBeizi()
	{
		Helper.RandomBabyVo ();
		// Starts enlarged so the elastic ease settles it back to normal size, and BeiziComplete
		// fires only when that tween finishes.
		beizi_bg.localScale = new Vector3 (1.4f, 1.4f, 1.4f);
		beizi_bg.DOScale (1f, 0.8f).SetEase (Ease.OutElastic).OnComplete (()=>{
			Messenger.DispatchEvent("BeiziComplete");
		});
	}
	/// <summary>
	/// 打开铃铛
	/// </summary>
	public void ShowBell()
	{
		bell_bg.DOKill (false);
		bell_bg.DOScale (1f, 0.5f);
		Sequence tmpS = DOTween.Sequence ();
		tmpS.Append (bell_bg.DOLocalRotate (new Vector3(0f,0f,360f), 1f, RotateMode.FastBeyond360).SetEase (Ease.Linear));
		// Loops forever; targeting bell_bg lets the DOKill above stop an earlier spin before a new
		// one starts.
		tmpS.SetLoops (-1).SetTarget (bell_bg);
		PlayBellMusic ();
		Helper.DelayCall (5f, () => {
			Level04Manager.Instance.viewController.WakeUp();
		});
        Helper.DelayCall(7f, () => {
            Level04Manager.Instance.viewController.ShowBubble();
			Level04Manager.Instance.uiController.ShowOtherToolIn();
        });
		Level04Manager.Instance.uiController.HideTip ();
	}

	void PlayBellMusic() {
        string bg_url = string.Format("bgm/{0:D2}", 7);
        AudioManager.Instance.StopBgMusic();
        AudioManager.Instance.PlayBgMusic(bg_url, true);
    }
    /// <summary>
    ///  让宝贝醒过来
    /// </summary>
    public void WakeUp()
    {
        model_left_controller.NormalFace();
		// The right baby lags the left by one second here and by three seconds in ShowBubble, so
		// their faces and needs are staggered.
		Helper.DelayCall (1f, () => {
			model_right_controller.NormalFace();
		});
    }
    public void ShowBubble()
    {
		model_left_controller.ShowBubble ();
		Helper.DelayCall (3f, () => {
			model_right_controller.ShowBubble ();
		});
    }
}
