/*
 * Runs the level's bottom tool bar in three stages. The bed, beizi and bell tools are queued with
 * matching callbacks. Each BedComplete, BeiziComplete or BellComplete event hides the current
 * tool, slides the bar down, runs the callback and brings out the next tool. Need triggers are
 * switched on and off by index, and OnFinishTool events are counted toward the check button.
 * Popups are guarded so that only one tagged PopUp exists at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;


public class Level04UIController : BaseLevelUIController {

	public RectTransform bottom_tran;

	protected bool isShowBedPopUp = false;

	protected bool isShowBeizi = false;

    /// <summary>
    /// Kept in step with tool_call_back_queue: each tool's callback sits at the same position, so
    /// the two queues are dequeued together.
    /// </summary>
    protected Queue<BaseTool> tool_queue = new Queue<BaseTool>();
    protected Queue<System.Action> tool_call_back_queue = new Queue<System.Action>();

    public BaseTool bed_tool;
    public BaseTool beizi_tool;
    public BaseTool bell_tool;

	public CollisionTriggerTool[] allColTriggerTools;

	public RectTransform other_tool_contain;
	public RectTransform gou_btn_tran;

	protected int tool_finish_sum;

    protected bool showBottomTool = true;

	protected bool has_show_tip_paper = false;
	public bool HasShowTipPaper
	{
		get{ return has_show_tip_paper;}
		set{ has_show_tip_paper = value;}
	}

	void PlayLevelVo(int index)
	{
		string voUrl = string.Format ("vo/level04/4_{0}", index);
		AudioManager.Instance.PlaySoundEffect (voUrl);
	}
    // Use this for initialization
    protected override void Start () {
        base.Start();
		InitData ();
        gou_btn_tran.localScale = Vector3.zero;
		SetShowBed (false);
        tool_queue.Enqueue(bed_tool);
        tool_call_back_queue.Enqueue(() => {
			Helper.RandomBabyVo ();
            Level04Manager.Instance.viewController.ShowBedIn();
            Level04Manager.Instance.viewController.ShowModelSleep();
        });
        tool_queue.Enqueue(beizi_tool);
        tool_call_back_queue.Enqueue(() => {
        });
        tool_queue.Enqueue(bell_tool);
        tool_call_back_queue.Enqueue(() => {
            Level04Manager.Instance.viewController.ShowBell();
			TipClickBell();
        });
        Messenger.AddListener("BedComplete", OnCompleteTool);
        Messenger.AddListener("BeiziComplete", OnCompleteTool);
        Messenger.AddListener("BellComplete", OnCompleteTool);

		Messenger.AddListener ("OnFinishTool", OnToolUsed);

        StartCoroutine(ShowAni());

		// All need triggers start off, and Level04ModelController enables them one at a time as
		// the babies ask.
		for (int i = 0; i < allColTriggerTools.Length; i++) {
			DisEnableTool (i);
		}
    }
    void OnDestroy() {
        Messenger.RemoveListener("BedComplete", OnCompleteTool);
        Messenger.RemoveListener("BeiziComplete", OnCompleteTool);
        Messenger.RemoveListener("BellComplete", OnCompleteTool);

		Messenger.RemoveListener ("OnFinishTool", OnToolUsed);
    }

	protected void InitData()
	{
		tool_finish_sum = 0;
	}

	protected void OnToolUsed()
	{
		tool_finish_sum ++;
		// The check button appears on the tenth use and is shown again on every later use, since
		// the count keeps rising.
		if (tool_finish_sum >= 10) {
			ShowGouBtn ();
		}
	}

	public void EnableTool(int id)
	{
		// id is an index into allColTriggerTools, so it must lie between 0 and the array length
		// minus one.
		CollisionTriggerTool ctr = allColTriggerTools[id];
		BaseTrigger trigger = ctr.GetComponent<BaseTrigger> ();
		trigger.AddTrigger ();
	}
	public void DisEnableTool(int id)
	{
		CollisionTriggerTool ctr = allColTriggerTools[id];
		BaseTrigger trigger = ctr.GetComponent<BaseTrigger> ();
		trigger.RemoveTrigger ();
	}

	public void DisEnableAllTools()
	{
	
		foreach(CollisionTriggerTool tool in allColTriggerTools){
			BaseTrigger trigger = tool.GetComponent<BaseTrigger> ();
			trigger.RemoveTrigger ();
		}
	}

    IEnumerator ShowAni() {
        yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds (0.5f);
		PlayLevelVo (1);
		yield return new WaitForSeconds (0.5f);
		// The bar slides up to y 183, the same rest position that ShowOtherToolIn uses.
		yield return bottom_tran.DOAnchorPosY (183f, 1f).SetEase (Ease.OutQuad).WaitForCompletion ();
		ShowUIBtn ();
    }
	public void ShowGouBtn()
	{
		HideUIMapBtn (0.5f);
		this.gou_btn_tran.DOScale (1f, 0.5f).SetEase (Ease.OutBack).SetDelay (0.5f);
	}

    protected void OnCompleteTool() {
        // Whichever of the three events fires, the front tool is the one hidden, so completions
        // are expected in queue order; once the queue is empty, extra events do nothing.
        if(tool_queue.Count <= 0) {
            return;
        }
        BaseTool need_hide = tool_queue.Peek();
        need_hide.gameObject.SetActive(false);
        tool_queue.Dequeue();

        System.Action call_back = tool_call_back_queue.Peek();
        tool_call_back_queue.Dequeue();

        Sequence seq = DOTween.Sequence();
		// Read before the slide-down tween, so the bar can later return to where it was rather
		// than to -103.
		float normal_tran_y = bottom_tran.anchoredPosition.y;
		seq.Append(bottom_tran.DOAnchorPosY(-103f, 1f).SetEase(Ease.OutQuad));
        // Checked after the dequeue above. Finishing the bell, the last tool, leaves the queue
        // empty, so its callback runs after a one-second delay and the bar stays down.
        if (HasNextTool()) {
            seq.AppendCallback(() => {
                call_back();
                NextTool();
            });
            seq.AppendInterval(1f);
			seq.Append (bottom_tran.DOAnchorPosY (normal_tran_y, 0.4f).SetEase (Ease.OutQuad));
        } else {
            Helper.DelayCall(1f, () => {
                call_back();
            });
        }
    }
		
	public void TipOnPaper()
	{
		HideTip ();
		TipClick (new Vector2 (227f, -200f), 1f, 20f, true);
	}

	public void TipOnBell()
	{
		HideTip ();
		TipClick (new Vector2 (-15f, 314f), 1f, 20f, false);
	}

	public void ShowOtherToolIn()
	{
		other_tool_contain.gameObject.SetActive (true);
		float normal_tran_y = 183f;
		bottom_tran.DOAnchorPosY(normal_tran_y, 0.4f).SetEase (Ease.OutQuad);
	}

    protected bool HasNextTool() {
        return tool_queue.Count > 0;
    }

    protected void NextTool() {
        // Peeks without checking, so callers must first confirm HasNextTool.
        BaseTool tmp_tool = tool_queue.Peek();
        tmp_tool.gameObject.SetActive(true);
    }
	public void SetShowBed(bool flag)
	{
		isShowBedPopUp = flag;
	}
	public void CheckShowBed()
	{
		if (isShowBedPopUp) {
			// Any object tagged PopUp blocks a second popup.
			if (GameObject.FindGameObjectWithTag ("PopUp")) {
				// 如果已经存在了弹簧窗口
				return;
			}
			BasePopUp.Show< BabyBedPopUp> ("BedPopUp");
		}
	}
	public void SetShowBeizi(bool flag)
	{
		isShowBeizi = flag;
	}
	public void CheckShowBeizi()
	{
		if (isShowBeizi) {
			Level04Manager.Instance.viewController.ShowBeizi ();
		}
	}
	public void ShowRing()
	{
		if (GameObject.FindGameObjectWithTag ("PopUp")) {
			// 如果已经存在了弹簧窗口
			return;
		}
		HideTip ();
		// The bell tool is sent back and made clickable again after one second while its popup
		// opens.
		bell_tool.GetComponent<UGUIDrag> ().BackPosition ();
		Helper.DelayCall (1f, () => {
			bell_tool.GetComponent<Image> ().raycastTarget = true;
		});
		BasePopUp.Show< BellPopUp> ("BellPopUp");
	}

	public void OnClickMap()
	{
	
		Loading.Create ("SelectScene", 0);
	}

	public void TipClickBell()
	{
		HideTip ();
		TipClick (new Vector2 (13f, 314f), 1f, 20f, false);
	}
}
