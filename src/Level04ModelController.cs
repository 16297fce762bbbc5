/*
 * Drives one baby's wishes. A queue of need ids holds 7 first and then six random ids, and
 * NextTool consumes it one entry at a time. For id 7 NextTool fades in milk; for any other id it
 * shows the matching picture in a think bubble and enables that tool's trigger. Trigger
 * controllers check a dropped item against need_id through the CheckCanUse methods, then call
 * OnGetTool, which cheers the baby and schedules the next need ten seconds later. An empty queue
 * is refilled, and the cycle restarts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class Level04ModelController : BaseModelController {

	public const string EVENT_GET_NEED_TOOL = "lv04_get_need_tool";

	public Transform think_bubble;

	public SpriteRenderer milk;

    /// <summary>
    /// The front entry is the current need; NextTool peeks it and dequeues it only at the end.
    /// </summary>
    protected Queue<int> m_bubble_queue = new Queue<int>();

    protected int need_id = 1;

	private bool is_get_need = false;

    public int GetNeedId() {
        return need_id;
    }

    // Use this for initialization
    protected override void Start () {
		InitData ();
		face_emu = FaceNormalAni (1);
		StartFaceAni ();
    }

	void OnDestroy()
	{
		RemoveBookCallBack ();
	}

	/// <summary>
	/// When the queue is empty, the refill branch in NextTool resets the face instead of the delay
	/// here.
	/// </summary>
	public void OnGetTool()
	{
		is_get_need = true;
		Happy (true);
		if (m_bubble_queue.Count != 0) {
			Helper.DelayCall (8f, () => {
				NormalFace ();
			});
		}
		think_bubble.DOScale (0f, 0.4f);
		Helper.DelayCall (10f, () => {
			NextTool ();
		});
	}

	public bool IsThinkBubbleBig()
	{
		float scale = think_bubble.localScale.x;
		// The bubble grows to 1.5 and shrinks to 0, so this holds only while it is mostly open.
		return scale >= 0.9f;
	}

	public override void UnHappy ()
	{
		StopFaceAni ();
		face_emu = FaceNormalAni (3);
		StartFaceAni ();
		// The baby cries only if OnGetTool has not set is_get_need within these five seconds.
		Helper.DelayCall (5f, () => {
			if(!is_get_need){
				Cry ();
			}
		});
	}

    protected override void InitData() {
		m_bubble_queue.Enqueue(7);
        for (int i = 1; i <= 6; i++) {
            m_bubble_queue.Enqueue(Level04Manager.Instance.GetRandomId(model_id));
        }
		is_get_need = false;
    }

	public bool CheckCanUseNaizui(int naizui_type)
	{
		return need_id == naizui_type;
	}

	public bool CheckCanUseToy(int toy_type)
	{
		return need_id == toy_type;
	}

	public bool CheckCanUseBook()
	{
		return need_id == 5 && IsThinkBubbleBig ();
	}


	public void AddFinishBookCallBack()
	{
		Messenger.AddListener ("OnFinishBook", OnFinishBook);
	}

	public void RemoveBookCallBack()
	{
		Messenger.RemoveListener ("OnFinishBook", OnFinishBook);
	}

	protected void OnFinishBook()
	{
		RemoveBookCallBack ();
		OnGetTool ();
	}
    public void ShowBubble() {
        StartCoroutine(ShowAni());
    }

    protected string GetUrlById(int id) {
        string[] urls = new string[]{
            "Lv4/8_2.png",
            "Lv4/8_4.png",  
			"Lv4/9.png",// toy
			"Lv4/9_1.png",// toy
			"Lv4/7.png",
			"Lv4/10_1.png"
		};
		// Ids start at 1, so id 3 reads urls[2]; id 7 never reaches here because NextTool routes
		// it to TuNai.
		return urls[id - 1];
    }

   

    protected void EnableToolById(int id) {
		if (id == 7) {
			
		} else {
			// Need ids 1 to 6 map to trigger tool indexes 0 to 5 in the UI controller.
			Level04Manager.Instance.uiController.EnableTool (id - 1);
		}
    }
    protected void DisEnableToolById(int id) {
		Level04Manager.Instance.uiController.DisEnableTool (id  - 1);
    }
	private void TuNai()
	{
		milk.DOFade (1f, 0.7f).OnComplete (()=>{
			FadeTriggerController ctr = milk.GetComponent<FadeTriggerController>();
			if(ctr){
				ctr.ResetFade();
			}
		});
		// The paper tip shows only on the first milk need for both babies, because the flag lives
		// on the shared UI controller.
		if(!Level04Manager.Instance.uiController.HasShowTipPaper){
			Level04Manager.Instance.uiController.TipOnPaper();
			Level04Manager.Instance.uiController.HasShowTipPaper = true;
		}
		Helper.DelayCall (1f, () => {
			NextTool ();
		});
	}
    public void NextTool() {
        if (m_bubble_queue.Count == 0) {
            think_bubble.localScale = Vector3.zero;
            InitData();
			Helper.DelayCall (8f, () => {
				NormalFace ();
			});
            Helper.DelayCall(10f, () => {
                NextTool();
            });
            return;
        }

        SpriteRenderer show_sprite = think_bubble.GetChild(0).GetComponent<SpriteRenderer>();
        int next_id = m_bubble_queue.Peek();
        need_id = next_id;

		if(next_id == 7){
			TuNai ();
		}else{
			EnableToolById (next_id);
			string url = GetUrlById (next_id);
			StartCoroutine (Helper.ChangeSpriteAsync (url, show_sprite, 0, null, false));
			think_bubble.localScale = Vector3.zero;
			think_bubble.DOScale (1.5f, 0.6f).SetEase (Ease.OutBack).OnComplete (() => {
				UnHappy ();
			});
			is_get_need = false;
		}
		// The entry is dequeued after it is handled, so the Peek above and need_id refer to the
		// same entry.
		m_bubble_queue.Dequeue ();
		
    }

	protected override void OnHappy() {
		base.OnHappy ();
        FaceController tmp_face = GetComponentInChildren<FaceController>();
        if(tmp_face){
			tmp_face.StopTearParticle();
        }
    }

    IEnumerator ShowAni() {
        yield return new WaitForEndOfFrame();
        NextTool();
    }
    // Update is called once per frame
    protected void Update () {
	
	}
}
