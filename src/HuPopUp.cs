/*
 * Runs a staged cooking mini-game in a popup: the player picks a style, cuts two spawned items,
 * works the bowl with a tool until a bar fills, then puts the bowl in an oven, turns its knob,
 * waits for a countdown and opens the door. InitData fills two parallel queues of actions, one
 * pair per step. NextAction invokes the front condition action and then the front callback.
 * OnComplete listens for the BURNT_COMPLETE message, drops both front entries and starts the next
 * pair. Each step ends when a click sequence, the cut check, the stirring bar or the oven
 * countdown dispatches that message, and DOTween sequences and Helper.DelayCall time the
 * animations in between.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class HuPopUp : BasePopUp
{
    public RectTransform wan_tran;

    public RectTransform bg_bowl;

    public RectTransform bowl_style_contain;

    public RectTransform cut_contain;

    public RectTransform jiaoban_tool;

    /// <summary>
    /// In StartCut its colliders array is replaced with the single collider of each newly spawned
    /// item, and OnCheckCutComplete then checks that collider's trigger controller.
    /// </summary>
    public CollisionTriggerTool knife_tool;


    /// <summary>
    /// Crossfaded against opened_wave_door by OpenWaveDoor and CloseWaveDoor; the listener on its
    /// Button is swapped from step to step.
    /// </summary>
    public Image close_wave_door;

    public Image opened_wave_door;

    public RectTransform complete_bowl;

    /// <summary>
    /// Enabled only from the start of step 6 until EndRotateAct runs.
    /// </summary>
    public Button wave_btn_ui;

    public Image wave_time_img;

    public RectTransform wave_contain;

    public RectTransform left_fuliao;

    public RectTransform right_fuliao;


    public RectTransform tip;


    public Image bg_contain_bg;

    public Image bg_su;

    public RectTransform bar_contain;

    public Image bar;

    public Image kuang_bg;

    private Sequence bar_seq;

    protected Sequence tip_seq;

   
    /// <summary>
    /// Message that ends the current step; OnComplete listens for it and advances both queues
    /// together.
    /// </summary>
    public const string BURNT_COMPLETE = "burnt_popup_complete";

    /// <summary>
    /// Message that makes OnCheckCutComplete test whether the current item is fully cut.
    /// </summary>
    public const string CHECK_CUT_COMPLETE = "check_burnt_popup_cut_complete";

    /// <summary>
    /// Start action of each step, kept in lockstep with complete_condition_queue: entry n of both
    /// belongs to step n, so they must always be enqueued in pairs.
    /// </summary>
    protected Queue<Action> call_back_queue = new Queue<Action>();

    /// <summary>
    /// Each entry runs just before the callback at the same position, so it acts as teardown of the
    /// previous step and setup of the new one; its count decides whether OnComplete starts another
    /// step.
    /// </summary>
    protected Queue<Action> complete_condition_queue = new Queue<Action>();

 
    /// <summary>
    /// Defaults to 4 and is overwritten by OnChoseStyle; ConfigItemId turns it into the two item
    /// ids to cut.
    /// </summary>
    protected int choseId = 4;
    public int ItemId
    {
        get
        {
            return item_id;
        }
    }
    public int ChoseId
    {
        get
        {
            return choseId;
        }
    }
    protected int item_id = 1;

    /// <summary>
    /// Countdown in seconds, reset to 6 by InitData and decremented once per second by
    /// ShowTimeDown.
    /// </summary>
    protected int wave_time = 6;

    /// <summary>
    /// Points to bg_bowl after InitData; it is slid in and out by ShowBottomBg and HideBottomBg,
    /// and its sprite is swapped by ChangeBgWave.
    /// </summary>
    protected RectTransform bottom_tran;

    /// <summary>
    /// Most recent item spawned by StartCut; steps 3 and 4 fly it into the bowl.
    /// </summary>
    protected RectTransform m_cut_thing;

    protected static HuPopUp instance;

    protected Queue<int> item_id_queue = new Queue<int>();

    /// <summary>
    /// Stirring progress from 0 to 1, reset only by InitData, so it carries over between UpdateBar
    /// calls.
    /// </summary>
    private float percent_bar;

    /// <summary>
    /// Set by the last step so OnClickClose cannot close the popup while the final delayed Close is
    /// pending.
    /// </summary>
    private bool is_all_complete = false;

    public static HuPopUp GetInstance()
    {
        return instance;
    }
    /// <summary>
    /// Order matters here: InitData fills the queues before the StartGame coroutine calls
    /// NextAction one second later, and both listeners are registered before any step can dispatch.
    /// </summary>
    protected override void OnStart()
    {
        base.OnStart();
        instance = this;

        InitData();

        Messenger.AddListener(BURNT_COMPLETE, OnComplete);

        Messenger.AddListener(CHECK_CUT_COMPLETE, OnCheckCutComplete);
        StartCoroutine(StartGame());

		Level02Manager.Instance.PlayLevelVo (29);



        bg_contain_bg.sprite = loadedSprite["lv2/zuohuhu/beijin2.png"];

        bg_su.sprite = loadedSprite["lv2/zuohuhu/beijin3.png"];

        kuang_bg.sprite = loadedSprite["lv2/2_1.png"];

        // Child i gets sprite xuanze_{i+1}, so the first button shows xuanze_1.
        for (int i = 0; i < bowl_style_contain.childCount; i++)
        {
            Transform t_btn = bowl_style_contain.GetChild(i);
            string t_img_path = string.Format("lv2/zuohuhu/xuanze_{0}.png", i + 1);
            t_btn.GetComponent<Image>().sprite = loadedSprite[t_img_path];
        }
    }

    public void OnClickClose()
    {
        if (is_all_complete == true)
        {
            return;
        }
        Close();
    }
    /// <summary>
    /// Removes the same two listeners that OnStart added, so a closed popup no longer reacts to
    /// step messages.
    /// </summary>
    protected override void OnClose()
    {
        base.OnClose();
        Messenger.RemoveListener(BURNT_COMPLETE, OnComplete);

        Messenger.RemoveListener(CHECK_CUT_COMPLETE, OnCheckCutComplete);
    }


    public void HideTip()
    {
        if (tip_seq != null)
        {
            tip_seq.Kill(false);
            tip_seq = null;
        }
        tip.gameObject.SetActive(false);
    }

    public void DestroyFuliao()
    {
        // Starts at index 1 because child 0 is the bowl's own item image, which FadeInWanItem
        // fades in and which is kept here.
        for (int i = 1; i < wan_tran.childCount; i++)
        {
            Transform t_tran = wan_tran.GetChild(i);
            Image t_img = t_tran.GetComponent<Image>();
            if (t_img)
            {
                // Destroy runs in the tween callback 0.2 s later, after this loop has finished, so
                // the child indexes stay stable while the loop reads them.
                t_img.DOFade(0, 0.2f).OnComplete(()=>
                    {
                        Destroy(t_tran.gameObject);
                    });
            }
            else
            {
                // For a child without an Image of its own, every descendant image fades and the
                // child is destroyed when the fades end.
                Image[] t_img_list = t_tran.GetComponentsInChildren<Image>();
                if (t_img_list != null)
                {
                    foreach (var img in t_img_list)
                    {                       
                        img.DOFade(0, 0.2f).OnComplete(()=>
                            {
                                Destroy(t_tran.gameObject);
                            });
                    }
                
                }
            }
        }
    }

    public void ShowBar()
    {
        bar_contain.gameObject.SetActive(true);
    }

    public void HideBar()
    {
        if (bar_seq != null)
        {
            bar_seq.Kill(false);
            bar_seq = null;
        }
        bar_contain.gameObject.SetActive(false);
    }

    /// <summary>
    /// Restarts an endless loop that adds 0.01 every 0.1 s, so an empty bar fills in 100 ticks,
    /// about 10 s; the value is clamped at 1, and the loop runs until HideBar or another UpdateBar
    /// kills it.
    /// </summary>
    public void UpdateBar()
    {
        if (bar_seq != null)
        {
            bar_seq.Kill(false);
            bar_seq = null;
        }
        bar_seq = DOTween.Sequence();
        bar_seq.AppendCallback(()=>
            {
                percent_bar += 0.01f;
                percent_bar = Mathf.Clamp(percent_bar, 0f, 1f);
                this.bar.fillAmount = percent_bar;
            });
        bar_seq.AppendInterval(0.1f);
        bar_seq.SetLoops(-1);
    }

    /// <summary>
    /// Moves the tip to pos and starts the bobbing sequence from Helper.PlayDownTop, keeping it in
    /// tip_seq so HideTip can stop it.
    /// </summary>
    public void TipClick(Vector2 pos, float time_ = 1f, float height=20f)
    {
        tip.anchoredPosition = pos;
        tip_seq = Helper.PlayDownTop(tip, time_, 20);
        tip.gameObject.SetActive(true);
    }

    public void TipOnWave()
    {
        TipClick(new Vector2(-22, -127f));
    }

    public void TipOnWaveBtn()
    {
        TipClick(new Vector2(110, -154f));
    }

    /// <summary>
    /// Ends the cut step only if every collider assigned to the knife has a trigger controller that
    /// reports finished.
    /// </summary>
    protected void OnCheckCutComplete()
    {
        bool is_finish = true;
        foreach (var col in knife_tool.colliders)
        {
            BaseTriggerController trigger = col.GetComponent<BaseTriggerController>();
            if (!trigger.IsFinish())
            {
                is_finish = false;
                break;
            }
        }

        if (is_finish)
        {
            Messenger.DispatchEvent(BURNT_COMPLETE);
        }
    }

    /// <summary>
    /// Builds eight steps as condition and callback pairs and resets the countdown, completion flag
    /// and bar, so a new instance always starts at step 1.
    /// </summary>
    protected void InitData()
    {
        wave_time = 6;
        is_all_complete = false;
        percent_bar = 0;
        bottom_tran = bg_bowl;

        // Step 1: shows the style buttons; it ends when OnChoseStyle leads to CloseSelectUI
        // dispatching the message.
        call_back_queue.Enqueue(()=>
            {
                ShowSelectUI();
            });
        complete_condition_queue.Enqueue(()=>
            {
               
            });


        //切食材
        call_back_queue.Enqueue(()=>
            {
                // Step 2: slides the cutting area in, then after 1 s plays voice 31 and spawns the
                // first item; the step ends through OnCheckCutComplete.
                ShowCutContain();
                Helper.DelayCall(1f, ()=>
                    {
						Level02Manager.Instance.PlayLevelVo (31);
                        StartCut();
                    });
            });
        // Runs at the start of step 2, once a style is chosen, so the selection buttons are no
        // longer needed.
        complete_condition_queue.Enqueue(()=>
            {
                Destroy(this.bowl_style_contain.gameObject);
            });

        call_back_queue.Enqueue(()=>
            {
                // Step 3: the bowl comes in at -218, the cut item flies into it, the bowl leaves
                // and the second item is spawned; ending again depends on the cut check.
                Sequence seq = DOTween.Sequence();
                seq.AppendCallback(()=>
                    {
                        ShowBowlIn(-218f);
                    });
                seq.AppendInterval(1f);
                seq.AppendCallback(()=>
                    {
                        // Moving the item under the bowl's parent as the last sibling draws it
                        // above the bowl during the flight; SetParent keeps its world position by
                        // default, so it does not jump.
                        m_cut_thing.SetParent(wan_tran.parent);
                        m_cut_thing.SetAsLastSibling();
                    });
                seq.Append( m_cut_thing.DOAnchorPos(new Vector2(-21f,-140f), 0.6f).SetEase(Ease.Linear));
                seq.Join(m_cut_thing.DOScale(0.6f, 0.6f));
                seq.AppendInterval(0.6f);
                seq.AppendCallback(()=>
                    {
                        // Parenting the item to the bowl makes it slide away with the bowl in
                        // ShowBowlOut.
                        m_cut_thing.SetParent(wan_tran);
                        m_cut_thing.SetAsLastSibling();
                        ShowBowlOut();
                    });
                seq.AppendInterval(1f);
                seq.AppendCallback(()=>
                    {
                        StartCut();
                    });
            });




        complete_condition_queue.Enqueue(()=>
            {

            });

     
    

        //第二个食材


        call_back_queue.Enqueue(()=>
            {
                // Step 4: flies the second item and both side items into the bowl, then swaps the
                // cutting area for the stirring tool with the bowl raised to -54.
                Sequence seq = DOTween.Sequence();
                seq.AppendCallback(()=>
                    {
                        ShowBowlIn(-218f);
                    });
                seq.AppendInterval(1f);
                seq.AppendCallback(()=>
                    {
                        m_cut_thing.SetParent(wan_tran.parent);
                        m_cut_thing.SetAsLastSibling();
                    });
                seq.Append( m_cut_thing.DOAnchorPos(new Vector2(-21f,-140f), 0.6f).SetEase(Ease.Linear));
                seq.Join(m_cut_thing.DOScale(0.6f, 0.6f));
                seq.AppendInterval(0.6f);
                seq.AppendCallback(()=>
                    {
                        m_cut_thing.SetParent(wan_tran);
                        m_cut_thing.SetAsLastSibling();
                    });
                seq.AppendInterval(1f);
                seq.AppendCallback(()=>
                    {
                        // The side items are lifted out to the bowl's parent so they draw on top
                        // while moving, then put back into the bowl after the 0.9 s wait.
                        left_fuliao.SetParent(wan_tran.parent);
                        right_fuliao.SetParent(wan_tran.parent);
                        left_fuliao.SetAsLastSibling();
                        right_fuliao.SetAsLastSibling();
                    });
                seq.AppendCallback(()=>
                    {
                        // Both go to the same point (-9, -229) over 0.8 s; the following 0.9 s
                        // interval lets the moves finish before they are reparented.
                        left_fuliao.DOAnchorPos(new Vector2(-9f, -229f), 0.8f);
                        right_fuliao.DOAnchorPos(new Vector2(-9f, -229f), 0.8f);
                    });
                seq.AppendInterval(0.9f);
                seq.AppendCallback(()=>
                    {
                        left_fuliao.SetParent(wan_tran);
                        left_fuliao.SetAsLastSibling();
                        right_fuliao.SetParent(wan_tran);
                        right_fuliao.SetAsLastSibling();
                    });
                seq.AppendInterval(0.6f);
                seq.AppendCallback(()=>
                    {
                        ShowBowlOut();
                    });
                seq.AppendInterval(0.6f);
                seq.AppendCallback(()=>
                    {
                        // From here the step ends only via CheckJiaobanComplete, once the stirring
                        // bar has reached 1.
                        HideCutContain();
                        ShowJiaobanTool();
                        ShowBowlIn(-54f);
						Level02Manager.Instance.PlayLevelVo (32);


                    });


                });
           

            // Runs at the start of step 4, before the animation, removing the bowl's touch scaling
            // and button.
            complete_condition_queue.Enqueue(()=>
                {
                    Destroy(this.wan_tran.GetComponent<UITouchScale>());
                    Destroy(this.wan_tran.GetComponent<Button>());
                });

       

        //准备开始
        call_back_queue.Enqueue(()=>
            {
                // Step 5: at 1 s the background changes, at 2 s the oven slides in and at 3 s the
                // tip points at it.
                Helper.DelayCall(1f, ()=>
                    {
                        ChangeBgWave();
                    });
                Helper.DelayCall(2f, ()=>
                    {
                        ShowWave();
                    });
                Helper.DelayCall(3f, ()=>
                    {
                        TipOnWave();
                    });
            });

        // Runs when stirring is done: removes the tool and the bowl and wires the closed door so
        // the next click runs OnClickWaveDoor, which ends step 5.
        complete_condition_queue.Enqueue(()=>
            {
                HideJiaobanTool();
                ShowBowlOut();

                Level02Manager.Instance.PlayLevelVo (33);

                Button btn = close_wave_door.GetComponent<Button>();
                if (btn)
                {
                    btn.onClick.RemoveAllListeners();
                    btn.onClick.AddListener(OnClickWaveDoor);
                }
            });

       
        //开烤箱
        call_back_queue.Enqueue(()=>
            {

            });
         
        // Step 6 setup: the knob button starts EndRotateAct, whose countdown ends the step; the
        // matching callback is empty.
        complete_condition_queue.Enqueue(()=>
            {
                wave_btn_ui.enabled = true;
                wave_btn_ui.onClick.AddListener(EndRotateAct);
                TipOnWaveBtn();
            });


        call_back_queue.Enqueue(()=>
            {

            });

        // Step 7 setup: the knob is switched off again and the door now runs OnFinalOpenWave,
        // which ends the step.
        complete_condition_queue.Enqueue(()=>
            {
                wave_btn_ui.enabled = false;
                wave_btn_ui.onClick.RemoveListener(EndRotateAct);
        
                Button btn = close_wave_door.GetComponent<Button>();
                if (btn)
                {
                    btn.onClick.RemoveAllListeners();
                    btn.onClick.AddListener(OnFinalOpenWave);
                }
                TipOnWave();
            });


        // Step 8: marks the game complete and, 1 s later, dispatches the separate "burnt_complete"
        // message and closes.
        call_back_queue.Enqueue(()=>
            {            
                PlayCompleteParticle();
                is_all_complete = true;
                Helper.DelayCall(1f, ()=>
                    {
                        Messenger.DispatchEvent("burnt_complete");
                        Close();
                    });
            });

        // Empty entry that keeps the queues paired, so NextAction finds an entry in both queues
        // for the last step.
        complete_condition_queue.Enqueue(()=>
            {
            });

    }

    /// <summary>
    /// Opens the door, after 0.5 s raises the finished bowl to y 3.9 and scales it to 1.5, and 1 s
    /// after that ends step 7.
    /// </summary>
    void OnFinalOpenWave()
    {
        HideTip();
        OpenWaveDoor();
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(0.5f);
        seq.AppendCallback(()=>
            {
                complete_bowl.DOAnchorPosY(3.9f, 1f).SetEase(Ease.OutBack);
                complete_bowl.DOScale(1.5f, 0.5f);
            });
        seq.AppendInterval(1);
        seq.AppendCallback(()=>
            {
                Messenger.DispatchEvent(BURNT_COMPLETE);
            });
    }

    void ShowWave()
    {
        wave_contain.DOAnchorPosX(0, 1f).SetEase(Ease.OutBack);   
    }

    /// <summary>
    /// Disabling the button right away means the countdown cannot start twice; the knob snaps to
    /// -90 degrees and returns to 0 over 5 s, matching the 5 s oven sound that is followed by a
    /// bell.
    /// </summary>
    void EndRotateAct()
    {
        HideTip();
        wave_btn_ui.enabled = false;
        RectTransform t_knob = wave_btn_ui.transform as RectTransform;
        t_knob.DORotate(new Vector3(0, 0, -90), 0.02f);
        t_knob.DORotate(new Vector3(0, 0, 0), 5f).SetDelay(0.1f);

        string anniu_sound_id = AudioManager.Instance.PlayMusic("sound/oven_working", 1, true);
        Helper.DelayCall(5f, ()=>
            {
                if (anniu_sound_id != null)
                {
                    AudioManager.Instance.StopMusicByGUID(anniu_sound_id);
                    anniu_sound_id = null;
                }
                AudioManager.Instance.PlaySoundEffect("sound/oven_bell");
            });
        StartCoroutine(ShowTimeDown());
    }

    void UpdateWaveTimeUI()
    {
        // The sprite number is wave_time + 1: when the count drops from 6 to 5 it loads
        // weishuzi_6, and at 0 it loads weishuzi_1.
        string t_path = string.Format("lv2/zuohuhu/weibolu/weishuzi_{0}.png", wave_time + 1);
        StartCoroutine(Helper.ChangeSpriteAsync(t_path, wave_time_img, 0, null));
    }

    /// <summary>
    /// Waits a frame, then runs six one-second ticks from 6 down to 0, which is about 6 s, and then
    /// ends step 6.
    /// </summary>
    IEnumerator ShowTimeDown()
    {
        yield return new WaitForEndOfFrame();
        while (wave_time > 0)
        {
            wave_time--;
            UpdateWaveTimeUI();
            yield return new WaitForSeconds(1f);
        }

        Messenger.DispatchEvent(BURNT_COMPLETE);
    }
    void ChangeBgWave()
    {
        Image bg_img = bottom_tran.GetComponent<Image>();
        bg_img.sprite = loadedSprite["lv2/zuohuhu/beijin1.png"];
        ShowBottomBg();
    }


    void ShowCutContain()
    {
        cut_contain.DOAnchorPosY(29f, 0.8f).SetEase(Ease.OutBack);
    }

    void HideCutContain()
    {
        cut_contain.DOAnchorPosY(-495f, 0.8f).SetEase(Ease.OutBack);
    }

    void ShowJiaobanTool()
    {
        jiaoban_tool.DOAnchorPosX(100f, 0.6f).SetEase(Ease.OutBack);
    }

    void HideJiaobanTool()
    {
        jiaoban_tool.DOAnchorPosX(430f, 0.6f).SetEase(Ease.OutBack);
    }
    /// <summary>
    /// Maps an item id to the Resources prefab that StartCut loads; id 1 and any unlisted id give
    /// luopo_contain.
    /// </summary>
    string GetPrefixByItemId(int id)
    {
        string prefix = "luopo_contain";
        switch (id)
        {
            case 2:
                prefix = "nangua_contain";
                break;
            case 3:
                prefix = "xilanhua_contain";
                break;
            case 4:
                prefix = "niuyouguo_contain";
                break;
            case 5:
                prefix = "apple_contain";
                break;
            case 6:
                prefix = "patato_contain";
                break;
            default:
                break;
        }

        return prefix;
    }

    //id 第一食材id  对应
    void ConfigItemId()
    {
        // Enqueues two ids per style in cutting order; the default style 4 gives 6 then 2, so the
        // items are patato_contain and then nangua_contain, and a style outside 1 to 4 adds
        // nothing.
        switch (choseId)
        {
            case 1://番茄野蛋汁

                item_id_queue.Enqueue(2);
                item_id_queue.Enqueue(3);
         
                break;
            case 2://花生果酱

                item_id_queue.Enqueue(1);
                item_id_queue.Enqueue(4);
       
                break;
            case 3://苹果果干

                item_id_queue.Enqueue(5);
                item_id_queue.Enqueue(3);
          
                break;
            case 4://什锦堡

                item_id_queue.Enqueue(6);
                item_id_queue.Enqueue(2);
       
                break;
            default:
                break;
        }
    }
    //增加碗
    void ShowBowlIn(float y = -218f)
    {
        // The bowl sits at -218 for cutting and -54 for stirring, and ShowBowlOut moves it off to
        // -431.
        wan_tran.DOAnchorPosY(y, 0.6f).SetEase(Ease.OutBack);
    }

    void BowlInWave()
    {
        complete_bowl.DOAnchorPosY(4.9f, 1f).SetEase(Ease.OutBack);
    }


    void ShowEmptyBowlIn()
    {
        ShowBowlIn();
    }

    void ShowFullBowlIn()
    {

        FadeInWanItem();
        ShowBowlIn(-54f);
    }

    /// <summary>
    /// Expects the bowl's child 0 to carry an Image, the same child DestroyFuliao leaves in place.
    /// </summary>
    public void FadeInWanItem()
    {
        Transform t_item_ = wan_tran.GetChild(0);
     
        t_item_.GetComponent<Image>().DOFade(1, 0.2f);

    }

  
    void ShowBowlOut()
    {
        wan_tran.DOAnchorPosY(-431, 0.6f).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// Stops the bar and the bowl animation on every call, but ends step 4 only when the bar is
    /// full; otherwise the step stays open.
    /// </summary>
    public void CheckJiaobanComplete()
    {
        HideBar();

        HuAniTriggerController main_pao_ani = wan_tran.GetComponent<HuAniTriggerController>();
        main_pao_ani.StopAni();

        if (percent_bar >= 1f)
             Messenger.DispatchEvent(BURNT_COMPLETE);

    }

    public void StopJiaobanAni()
    {
        HuAniTriggerController main_pao_ani = wan_tran.GetComponent<HuAniTriggerController>();
        main_pao_ani.StopAni();
    }

    protected IEnumerator StartGame()
    {
        yield return new WaitForSeconds(1f);
        NextAction();
    }

    /// <summary>
    /// After step 1 ends, both queues drop from 8 to 7 entries and NextAction runs step 2; once the
    /// last pair is removed the count is 0 and nothing else starts.
    /// </summary>
    protected void OnComplete()
    {
        if (call_back_queue.Count > 0)
        {
            call_back_queue.Dequeue();
        }

        if (complete_condition_queue.Count > 0)
        {
            complete_condition_queue.Dequeue();
        }

        if (complete_condition_queue.Count > 0)
        {
            NextAction();
        }

    }

    /// <summary>
    /// Uses Peek rather than Dequeue, so the front pair stays the current step until OnComplete
    /// removes it.
    /// </summary>
    protected void NextAction()
    {
        Action complete_action = complete_condition_queue.Peek();
        complete_action.Invoke();

        Action call_back = call_back_queue.Peek();
        call_back.Invoke();
    }

    /// <summary>
    /// Refills the id queue from the chosen style when empty, spawns the next item at x -400 inside
    /// the cutting area and slides it to 0; sibling index 1 places it right after the area's first
    /// child.
    /// </summary>
    protected void StartCut()
    {

        if (item_id_queue.Count == 0)
        {
            ConfigItemId();
        }

        int id = item_id_queue.Peek();
        item_id = id;
        item_id_queue.Dequeue();



        string prefix = GetPrefixByItemId(id);
        GameObject t_go = (GameObject)Instantiate(Resources.Load(prefix));
        RectTransform t_cut_thing = t_go.transform as RectTransform;

        t_cut_thing.SetParent(cut_contain);
        t_cut_thing.anchoredPosition = new Vector2(-400f, 0);
        t_cut_thing.localScale = Vector3.one;
        // Item 3 starts lower, at y -40, and at half scale.
        if (id == 3)
        {
            t_cut_thing.anchoredPosition = new Vector2(-400f, -40f);
            t_cut_thing.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        }
        t_cut_thing.SetSiblingIndex(1);
        t_cut_thing.DOAnchorPosX(0, 0.6f).SetEase(Ease.OutBack);

        CollisionTriggerTool t_knife_tool = this.knife_tool;
        if (t_knife_tool)
        {
            // The knife now tracks only this new item, so the cut check covers just the current
            // item.
            t_knife_tool.colliders = new Collider2D[1] { t_cut_thing.GetComponent<Collider2D>() };
            t_knife_tool.ConfigCol();
        }

        m_cut_thing = t_cut_thing;
    }


    public void OnClickBowl()
    {
        ShowBowlOut();
        ShowSelectUI();
    }

    void ShowBottomBg()
    {
        bottom_tran.DOAnchorPosY(-4f, 0.6f).SetEase(Ease.OutBack);
    }

    void HideBottomBg()
    {
        bottom_tran.DOAnchorPosY(-694f, 0.8f).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// The position table has four entries, so bowl_style_contain may have at most four children.
    /// </summary>
    protected void ShowSelectUI()
    {
        ShowBottomBg();
        float[] t_x_pos = new float[4] { -120f, 108f, -120f, 120f };
        for (int i = 0; i < bowl_style_contain.childCount; i++)
        {
            RectTransform t_btn = bowl_style_contain.GetChild(i) as RectTransform;

            t_btn.DOAnchorPosX(t_x_pos[i], 0.4f).SetEase(Ease.OutBack);
        }
    }

    /// <summary>
    /// Slides the buttons off screen and, 1 s later, ends step 1.
    /// </summary>
    protected void CloseSelectUI()
    {
        HideBottomBg();
        float[] t_x_pos = new float[4] { -407f, 431f, -406f, 427f };
        for (int i = 0; i < bowl_style_contain.childCount; i++)
        {
            RectTransform t_btn = bowl_style_contain.GetChild(i) as RectTransform;

            t_btn.DOAnchorPosX(t_x_pos[i], 0.8f).SetEase(Ease.OutBack);
        }

        Helper.DelayCall(1f, ()=>
            {
                Messenger.DispatchEvent(BURNT_COMPLETE);
            });
    }

    /// <summary>
    /// 点击烤箱开门
    /// </summary>
    public void OnClickWaveDoor()
    {
        // Removes the door's listeners first, so more clicks do nothing; then the door opens, the
        // bowl enters after 1 s, the door closes after another 1 s and the step ends 0.2 s later.
        HideTip();
        close_wave_door.GetComponent<Button>().onClick.RemoveAllListeners();

    
        Sequence seq = DOTween.Sequence();
        seq.AppendCallback(()=>
            {
                OpenWaveDoor();
            });
        seq.AppendInterval(1f);
        seq.AppendCallback(()=>
            {
                BowlInWave();
            });
        seq.AppendInterval(1f);
        seq.AppendCallback(()=>
            {
                CloseWaveDoor();
            });
        seq.AppendInterval(0.2f);
        seq.AppendCallback(()=>
            {
                Messenger.DispatchEvent(BURNT_COMPLETE);
            });
    }

    void OpenWaveDoor()
    {
        AudioManager.Instance.PlaySoundEffect("sound/oven_open");
        // Each DOKill stops a running fade on the same image, so a fade left over from
        // CloseWaveDoor cannot override this one.
        close_wave_door.DOKill();
        close_wave_door.DOFade(0, 0.1f);
        opened_wave_door.DOKill();
        opened_wave_door.DOFade(1f, 0.2f);
    }

    void CloseWaveDoor()
    {
        AudioManager.Instance.PlaySoundEffect("sound/oven_close");
        opened_wave_door.DOKill();
        opened_wave_door.DOFade(0, 0.1f);
        close_wave_door.DOKill();
        close_wave_door.DOFade(1f, 0.2f);
    }

    public void OnChoseStyle(int id)
    {

		Level02Manager.Instance.PlayLevelVo (30);

        // Store the choice before ConfigItemId, which reads choseId to fill the item queue;
        // CloseSelectUI then ends step 1.
        choseId = id;
        //生产食材
        ConfigItemId();
        CloseSelectUI();
    }

}
