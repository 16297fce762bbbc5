/*
 * Runs level one as a fixed script of steps: InitData fills two queues with paired actions, and
 * NextAction runs the front action of each queue together. The first step starts from ShowStart.
 * Every later step starts when something dispatches EVENT_STEP_COMPLETE: a tool's tween ending,
 * the towel check, the tools check, the next button or a finished design. The rest of the class is
 * helpers those steps call: sliding the bench panel, graying and unlocking tools, pulsing the
 * shower, tracking the towel progress bar, and placing finished designs. Many steps destroy
 * objects and null their fields, so the order of steps decides which members are still usable.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Level01UIController : BaseLevelUIController
{
    /// <summary>
    /// Message name that drives the script; each dispatch that reaches OnStepComplete runs exactly
    /// one condition/call pair.
    /// </summary>
    public const string EVENT_STEP_COMPLETE = "lv01_step_complete";

	/// <summary>
	/// Bench panel that ShowBench and HideBench slide between anchored y 527 and 238.
	/// </summary>
	public RectTransform chair_bench;

    public Button shower;

    public RectTransform muyulu;

    public UGUIDrag show_drag;

    public RectTransform water_full_screen;

	public RectTransform tool_contain;

    public RectTransform toys_contain;

    public RectTransform next_tran;

	public Collider2D water_contain_col;

	public RectTransform towel;

	public RectTransform bb_oil;

	public RectTransform power;

	public RectTransform nappy_tool;

    public RectTransform power_bg;

    public RectTransform water_contain;

    public Image show_bar;

    /// <summary>
    /// One shared particle instance; PlayUnlockParticle reparents it to whichever tool was unlocked
    /// last.
    /// </summary>
    public Particle2DSystem item_particle;

    public RectTransform toys_scroll_contain;

    public RectTransform towel_bar;

    public Image progress_towel_bar;

    /// <summary>
    /// Fraction of the current model's water triggers that are finished, from 0 to 1, recomputed by
    /// UpdateBar.
    /// </summary>
    private float towel_percent;

    /// <summary>
    /// Looping scale pulse on the drag shower; it is killed before a new one starts so only one
    /// runs at a time.
    /// </summary>
    private Sequence shower_seq;

    //游戏队列
    protected Queue<System.Action> condition_queue = new Queue<System.Action>();
    /// <summary>
    /// Paired by index with condition_queue: both are filled in the same order in InitData, and
    /// NextAction dequeues one from each per call, so step k's call runs right after step k's
    /// condition.
    /// </summary>
    protected Queue<System.Action> call_queue = new Queue<System.Action>();

    /// <summary>
    /// Latches the first time all tools and the shower are done, so CheckToolsComplete dispatches
    /// the step event only once.
    /// </summary>
    protected bool all_tools_complete = false;

    /// <summary>
    /// Finished designs in the order UpdateDesign received them; index 0 and 1 are addressed
    /// directly by MoveDesignOut and MoveDesignIn.
    /// </summary>
    protected List<RectTransform> design_list = new List<RectTransform>();

    /// <summary>
    /// Moves the shared particle onto the given transform at its local origin and unit scale, plays
    /// it with the completion sound, and stops it 0.6 seconds later.
    /// </summary>
    public void PlayUnlockParticle(RectTransform tran)
    {
        item_particle.transform.SetParent(tran);
        item_particle.transform.localPosition = Vector3.zero;
        item_particle.transform.localScale = Vector3.one;

        item_particle.Play();

        AudioManager.Instance.PlaySoundEffect("sound/tool_complete");

        Helper.DelayCall(0.6f, () => {
            item_particle.Stop();
        });
    }

    /// <summary>
    /// InitData must fill the queues before the listener is added and before ShowStart runs the
    /// first step.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        InitData();

        Messenger.AddListener(EVENT_STEP_COMPLETE, OnStepComplete);

        StartCoroutine(ShowStart());
    }

    /// <summary>
    /// Removes the message listener so a destroyed controller is not called on later dispatches.
    /// </summary>
    void OnDestroy()
    {
        Messenger.RemoveListener(EVENT_STEP_COMPLETE, OnStepComplete); 
    }

    /// <summary>
    /// Shows the bar's parent and animates fill from 0 to 1 over time_ seconds (default 1).
    /// </summary>
    public void ShowShowerBar(float time_ =1)
    {
        show_bar.transform.parent.gameObject.SetActive(true);
        show_bar.fillAmount = 0;
        show_bar.DOFillAmount (1, time_);
    }

    public void HideShowBar()
    {
        show_bar.transform.parent.gameObject.SetActive(false);
    }

    public void ShowTipClickShower()
    {
        HideTip();
        TipClick(new Vector2(0f, 250f));
    }

    public void ScaleShower()
    {
    }

    public void ShowTipDragShowerToTub()
    {
        HideTip();
        TipFromTo(new Vector2(0f, 235f), new Vector2(-47f, -41f));
    }


    public void ShowTipDragToBed()
    {
        HideTip();
        TipFromTo(new Vector2(-31f, 84f), new Vector2(368f, 84f));
    }

    public void ShowTipBBOil(int dir = 0)
    {
        TipFromTo(new Vector2(28.8f, 92.6f), new Vector2(-28.9f, -3.9f), 0.8f);
    }


    /// <summary>
    /// Ends any pulse from CheckModelClean and eases the drag shower back to scale 1 over 0.2
    /// seconds.
    /// </summary>
    public void  OnDropDownShower()
    {
        if (shower_seq != null)
        {
            shower_seq.Kill();
            shower_seq = null;
        }
        if (show_drag)
        {
            show_drag.transform.DOScale(1, 0.2f);
        }
    }

	/// <summary>
	/// Resets the visible state: shower input off, containers hidden, next button at zero scale,
	/// tools hidden. It then enqueues every step of the level in order.
	/// </summary>
	void InitData()
	{
        shower.enabled = false;

        show_drag.enabled = false;

        muyulu.gameObject.SetActive(false);

        toys_contain.gameObject.SetActive(false);

		tool_contain.gameObject.SetActive(false);

        show_bar.transform.parent.gameObject.SetActive(false);

        next_tran.localScale = Vector3.zero;

		all_tools_complete = false;

        design_list = new List<RectTransform>();

        // This array is captured by the step 13 and step 19 lambdas, which reactivate and gray the
        // same five objects.
        var trans = new RectTransform[] { towel, bb_oil, power, nappy_tool, power_bg };

		foreach (var tran in trans) {
			tran.gameObject.SetActive(false);
		}

		//显台，播vo
		condition_queue.Enqueue(() => {
			//播vo，洗澡
			Level01Manager.Instance.PlayLevelVo(7);
            ShowBench();
            ShowTip();
        });
		call_queue.Enqueue(() => {
			
		});

		//点台
		condition_queue.Enqueue(() =>
        {
		});
		// Step 2: the condition is empty, so the work happens in the call.
		call_queue.Enqueue(() =>
        {
            ShowTip();
        });

		condition_queue.Enqueue(() =>
		{
            //移动台到右边
            var tran = shower.transform.parent as RectTransform;
            // Step 3 slides the shower's parent to x -4 after a 0.6 second delay over 0.8 seconds
            // with an OutBack ease.
            var x_pos = -4f;
            tran.DOAnchorPosX(x_pos, 0.8f).SetEase(Ease.OutBack).SetDelay(0.6f).OnComplete(()=>
            {
                // The button is enabled only when the slide completes, so clicks during the move
                // are ignored.
                shower.enabled = true;
                ShowTipClickShower();
			});
            Helper.DelayCall(0.6f, () => {
                //播vo
                Level01Manager.Instance.PlayLevelVo(5);
            }); 
		});
		// Runs in the same NextAction as the slide above, so the bench hides while the shower
		// moves in.
		call_queue.Enqueue(() =>
		{
            HideBench();
            Level01Manager.Instance.viewController.DestroyChairCol();
            // The 1 second delay outlasts the 0.6 second hide tween, so the scroll view is removed
            // after it is off screen.
            Destroy(Helper.GetChildByName(chair_bench, "Scroll View").gameObject, 1f);
        });


		//点击喷头
		condition_queue.Enqueue(() => {
            // Step 4: the click component and its touch scaler are destroyed and the drag
            // component takes over.
            shower.enabled = false;
			Destroy(shower.GetComponent<UITouchScale>());
			Destroy(shower);
            // From here on the shower field is null; only show_drag refers to the shower.
            shower = null;
            //喷头变为可拖拽
            show_drag.enabled = true;
            //提示从花洒到浴盆
            ShowTipDragShowerToTub();
        });
		call_queue.Enqueue(() =>
		{
		});


		//浴盆装水
		condition_queue.Enqueue(() =>
		{
            // Step 5 removes the water container collider, if still present, and shows the filled
            // tub.
            if (water_contain_col)
            {
                Destroy(water_contain_col);
                water_contain_col = null;
            }
            //装满浴盆
            muyulu.gameObject.SetActive(true);
            ShowBench();
        });
		call_queue.Enqueue(() => {
		});
        
		condition_queue.Enqueue(() =>
		{
			//气泡关闭
			Level01Manager.Instance.viewController.DestroyBubbleTrigger();
            HideBench();
            ShowBaby();
			Level01Manager.Instance.viewController.ShowLeftModelUnhappy();
            //播音效
            AudioManager.Instance.PlaySoundEffect("sound/emerge");
            //playvo
            Helper.DelayCall(0.5f, () =>
            {
                Level01Manager.Instance.PlayLevelVo(10);
            });
		});
		call_queue.Enqueue(() =>
		{
			
            
		});

		condition_queue.Enqueue(() =>
		{
			// Step 7 lets the left model be dragged.
			Level01Manager.Instance.viewController.ConfigLeftModelDrag();
		});
		call_queue.Enqueue(() =>
		{
		});
        
		condition_queue.Enqueue(() =>
		{
		});
		call_queue.Enqueue(() =>
		{
            Level01Manager.Instance.viewController.ShowNextModel();
            //播vo
            Helper.DelayCall(1f, () =>
            {
                Level01Manager.Instance.PlayLevelVo(12);
                Level01Manager.Instance.viewController.ShowRightModelUnhappy();
            });
		});

       
        condition_queue.Enqueue(() =>
        {
            // Step 9 lets the right model be dragged.
            Level01Manager.Instance.viewController.ConfigRightModelDrag();
        });
        call_queue.Enqueue(() =>
        {
        });
        
		condition_queue.Enqueue(() =>
		{
            // Step 10 switches the models to tool use and the drag shower to cleaning, then shows
            // the tool container on the bench.
            Level01Manager.Instance.viewController.ConfigModelUseTool();
            ConfigShowerForClean();
            Level01Manager.Instance.viewController.DestroyRightClothContain();
            //关掉muyulu
            Destroy(muyulu.gameObject);
            // The tub is destroyed here, so later steps must not touch muyulu.
            muyulu = null;
            tool_contain.gameObject.SetActive(true);
            //台出现
            ShowBench();
		});
		call_queue.Enqueue(() =>
		{
		});

		condition_queue.Enqueue(() =>
		{
            // Step 11 hides the map button and scales in the next button; OnClickNext then
            // dispatches step 12.
            HideUIMapBtn(0.5f);
            next_tran.DOKill();
            next_tran.DOScale(Vector3.one, 0.6f);
		});
		call_queue.Enqueue(() =>
		{
		});
        
        
		condition_queue.Enqueue(() =>
		{
            // Step 12 swaps the drag shower for the scene shower, hides the bench and next button,
            // and prepares both models for the bed.
            ConfigShowerNotDrag();
            Level01Manager.Instance.viewController.DestroyToyTrigger();
            HideBench();
            ShowUIMapBtn(0.5f);
            next_tran.DOKill();
            next_tran.DOScale(Vector3.zero, 0.2f).SetDelay(0.4f);

            Destroy(tool_contain.gameObject, 1.5f);
            // The fields are nulled at once although destruction waits 1.5 seconds, so ShowToys,
            // ShowNormalTools and CheckToolsComplete must not run after this step.
            tool_contain = null;
            Destroy(toys_contain.gameObject, 1.5f);
            toys_contain = null;

            var level_vc = Level01Manager.Instance.viewController;
            level_vc.ConfigLeftModelDrag();
            level_vc.ConfigRightModelDrag();
            level_vc.ConfigModelForBed();
            //提示拖动到床上
            ShowTipDragToBed();

        }); 
		call_queue.Enqueue(() =>
		{
		});
        condition_queue.Enqueue(() =>
        {
            // Step 13 shows all five items grayed and locked, then unlocks only the towel.
            foreach (var tran in trans)
            {
                tran.gameObject.SetActive(true);
                EnableDrag(tran, false);
                GrayUI(tran);
            }
            GrayUI(power_bg);
            EnableDrag(towel, true);
            NormalUI(towel);
            Level01Manager.Instance.viewController.ConfigModelNotDrag();
            Level01Manager.Instance.viewController.ConfigTowelCol(towel.GetComponent<CollisionTriggerTool>());

            var tool = towel.GetComponent<CollisionTriggerTool>();
            // Each towel drop runs CheckTowelComplete, which dispatches step 14 once every water
            // trigger is finished.
            tool.onToolTweenEnd.AddListener(OnDropTowel);

            ShowBench();
        });
        call_queue.Enqueue(() =>
        {
        });
        condition_queue.Enqueue(() =>
        {
            // Step 14 unlocks baby oil and detaches the towel listener so further drops cannot
            // dispatch again.
            EnableDrag(bb_oil, true);
            PlayUnlockParticle(bb_oil);
            NormalUI(bb_oil);
            var tool = towel.GetComponent<CollisionTriggerTool>();
            tool.onToolTweenEnd.RemoveListener(OnDropTowel);
        });
        call_queue.Enqueue(() =>
        {
        });
        condition_queue.Enqueue(() =>
        {
            // Step 15 hands oil touch handling to the view controller, which must dispatch the
            // next step.
            Level01Manager.Instance.viewController.ConfigBBOilTouch();
        });
        call_queue.Enqueue(() =>
        {
        });

        condition_queue.Enqueue(() =>
        {
            Level01Manager.Instance.viewController.DestroyBBOilTouch();
            // Step 16 unlocks the powder from a sequence callback instead of inline; its listeners
            // are replaced, not added to.
            var seq = DOTween.Sequence();
            seq.AppendCallback(()=>
            {
                NormalUI(power_bg);
                EnableDrag(power, true);
                NormalUI(power);
                PlayUnlockParticle(power);
                var tool = power.GetComponent<CollisionTriggerTool>();
                tool.onToolStart.RemoveAllListeners();
                tool.onToolStart.AddListener(() =>
                {
                    Level01Manager.Instance.viewController.NowModelController.Happy(false);
                });
                tool.onToolTweenEnd.RemoveAllListeners();
                tool.onToolTweenEnd.AddListener(() =>
                {
                    // Finishing the powder tween dispatches step 17.
                    Messenger.DispatchEvent(EVENT_STEP_COMPLETE);
                });
            });
        });
        call_queue.Enqueue(() =>
        {
        });

        condition_queue.Enqueue(() =>
        {
            //power回调去掉
            var power_tool = power.GetComponent<CollisionTriggerTool>();
            // Step 17 clears the powder listeners so the powder cannot dispatch again.
            power_tool.onToolStart.RemoveAllListeners();
            power_tool.onToolTweenEnd.RemoveAllListeners();
            //亮第6个
            if (!nappy_tool.GetComponent<CollisionTriggerTool>().lockImg)
            {
                // The nappy becomes draggable only when its tool has no lockImg; it is always
                // shown ungrayed with the particle.
                EnableDrag(nappy_tool, true);
            }
            NormalUI(nappy_tool);
            PlayUnlockParticle(nappy_tool);
        });
        call_queue.Enqueue(() =>
        {
        });

		condition_queue.Enqueue(() =>
		{
            // Step 18 resets the towel progress to zero before the second model's round.
            towel_percent = 0;
            progress_towel_bar.fillAmount = 0;
            var level_vc = Level01Manager.Instance.viewController;
            var seq = DOTween.Sequence();
            seq.AppendCallback(()=> {
                HideBench();
			});
            // Timeline: the bench hides at 0 s, the bath scene changes at 1 s, and the model and
            // first design move out at 1.8 s.
            seq.AppendInterval(1f);
            seq.AppendCallback(()=>
            {
                level_vc.ChangeToBath();
			});
            seq.AppendInterval(0.8f);
            seq.AppendCallback(()=>
			{
                Level01Manager.Instance.viewController.MoveModelOut();
                MoveDesignOut();
                // Drag is turned off for all models and then on again in the same callback.
                Level01Manager.Instance.viewController.ConfigAllModelDrag(false);
                ShowTipDragToBed();
                Level01Manager.Instance.viewController.ConfigAllModelDrag(true);
            });
           
		});
		call_queue.Enqueue(() =>
		{
            
            
		});
		condition_queue.Enqueue(() =>
		{
            // Step 19 repeats step 13 for the second model; towel and oil are reset first so their
            // earlier completion does not carry over.
            towel.GetComponent<CollisionTriggerTool>().ResetCompleteTool();
            bb_oil.GetComponent<CollisionTriggerTool>().ResetCompleteTool();
            foreach (var tran in trans)
            {
                tran.gameObject.SetActive(true);
                EnableDrag(tran, false);
                GrayUI(tran);
            }
            GrayUI(power_bg);
            EnableDrag(towel, true);
            NormalUI(towel);
            Level01Manager.Instance.viewController.ConfigModelNotDrag();
            Level01Manager.Instance.viewController.ConfigTowelCol(towel.GetComponent<CollisionTriggerTool>());

            var tool = towel.GetComponent<CollisionTriggerTool>();
            tool.onToolTweenEnd.AddListener(OnDropTowel);

            ShowBench();
        });
        call_queue.Enqueue(() =>
        {
        });
        condition_queue.Enqueue(() =>
        {
            // Step 20 repeats step 14: it unlocks oil and detaches the towel listener.
            EnableDrag(bb_oil, true);
            NormalUI(bb_oil);
            PlayUnlockParticle(bb_oil);
            var tool = towel.GetComponent<CollisionTriggerTool>();
            tool.onToolTweenEnd.RemoveListener(OnDropTowel);
        });
        call_queue.Enqueue(() =>
        {
        });
        condition_queue.Enqueue(() =>
        {
            // Step 21 repeats step 15.
            Level01Manager.Instance.viewController.ConfigBBOilTouch();
        });
        call_queue.Enqueue(() =>
        {
        });

        condition_queue.Enqueue(() =>
        {
            // Step 22 repeats step 16, but unlocks the powder inline without a sequence.
            Level01Manager.Instance.viewController.DestroyBBOilTouch();
            NormalUI(power_bg);
            EnableDrag(power, true);
            NormalUI(power);
            PlayUnlockParticle(power);
            var tool = power.GetComponent<CollisionTriggerTool>();
            tool.onToolStart.RemoveAllListeners();
            tool.onToolStart.AddListener(() =>
            {
                Level01Manager.Instance.viewController.NowModelController.Happy(false);
            });
            tool.onToolTweenEnd.RemoveAllListeners();
            tool.onToolTweenEnd.AddListener(() =>
            {
                Messenger.DispatchEvent(EVENT_STEP_COMPLETE);
            });
        });
        call_queue.Enqueue(() =>
        {
        });

        condition_queue.Enqueue(() =>
        {
            //power回调去掉
            var power_tool = power.GetComponent<CollisionTriggerTool>();
            // Step 23 clears the powder listeners and unlocks the nappy without checking lockImg.
            power_tool.onToolStart.RemoveAllListeners();
            power_tool.onToolTweenEnd.RemoveAllListeners();
            //亮第6个
            EnableDrag(nappy_tool, true);
            NormalUI(nappy_tool);
            PlayUnlockParticle(nappy_tool);
        });
        call_queue.Enqueue(() =>
        {
        });

        condition_queue.Enqueue(() =>
        {
            // Step 24 brings models and designs back in, which requires two entries in
            // design_list, and shows the next button.
            HideBench();
            Level01Manager.Instance.viewController.ChangeBedToNormal();
            Level01Manager.Instance.viewController.MoveModelIn();
            MoveDesignIn();
            //next按钮
            HideUIMapBtn(0.5f);
            next_tran.DOKill();
            next_tran.DOScale(Vector3.one, 0.6f);
		});
        call_queue.Enqueue(() =>
        {
        });

        condition_queue.Enqueue(() =>
        {
		});
        call_queue.Enqueue(() =>
        {
			// Step 25 runs when next is clicked and loads the level select scene.
			Loading.Create("SelectScene");
		});
    }
    /// <summary>
    /// Does nothing when the transform has no UGUIDrag.
    /// </summary>
    void EnableDrag(RectTransform tran, bool enable = true)
    {
		var drag = tran.GetComponent<UGUIDrag>();
        if (drag)
        {
            drag.enabled = enable;
        }
	}

    void OnDropTowel()
    {
        Debug.Log("OnDropTowel~~~~");
        CheckTowelComplete();
    }

    /// <summary>
    /// Applies the gray material to the transform and its child images, so the tool reads as
    /// locked.
    /// </summary>
    void GrayUI(RectTransform tran)
    {
        var img = tran.GetComponentsInChildren<Image>();
        foreach (var image in img)
        {
            image.material = grayMaterial;
        }

        var tran_img = tran.GetComponent<Image>();
        if (tran_img)
        {
            tran_img.material = grayMaterial;
        }
    }

    /// <summary>
    /// Setting material to null returns each Image to the default UI material, undoing GrayUI.
    /// </summary>
    void NormalUI(RectTransform tran)
    {
        var img = tran.GetComponentsInChildren<Image>();
        foreach (var image in img)
        {
            image.material = null;
        }

        var tran_img = tran.GetComponent<Image>();
        if (tran_img)
        {
            tran_img.material = null;
        }
    }

    /// <summary>
    /// Reenables dragging and registers the shower's trigger tool with the view controller for
    /// cleaning.
    /// </summary>
    void ConfigShowerForClean()
    {
        show_drag.enabled = true;
        var tool = show_drag.GetComponent<CollisionTriggerTool>();
        Level01Manager.Instance.viewController.ConfigTriggerShower(tool);
    }

    /// <summary>
    /// Removes the drag shower after 0.2 seconds and has the view controller show its own shower.
    /// </summary>
    void ConfigShowerNotDrag()
    {
        Destroy(show_drag.gameObject, 0.2f);
        Level01Manager.Instance.viewController.ShowShower();
    }

    public void OnPickXifashui()
    {
        Level01Manager.Instance.PlayLevelVo(13);
        Messenger.DispatchEvent("event_level01_bubble");
    }

    /// <summary>
    /// Timing: the bench hides, then after 0.5 s the toys replace the tools and the bench returns,
    /// and after a further 0.6 s the toy list scrolls.
    /// </summary>
    public void ShowToys()
    {
        HideBench();
        Helper.DelayCall(0.5f, () => {
            SetUpToys();
            ShowBench();

            Helper.DelayCall(0.6f, () => {
                ScrollToys();
            });
        });

    }

    /// <summary>
    /// Checks completion first, which may dispatch the next step, then swaps back to the tool
    /// container behind a hide and show of the bench.
    /// </summary>
    public void ShowNormalTools()
    {
        CheckToolsComplete();
        HideBench();
        tool_contain.gameObject.SetActive(true);
        toys_contain.gameObject.SetActive(false);
        Helper.DelayCall(0.5f, () => {
            ShowBench();
        }); 
    }

    public void SetUpToys()
    {
        tool_contain.gameObject.SetActive(false);
        toys_contain.gameObject.SetActive(true);
        // Resets the scroll x to 0 so ScrollToys always animates from the same start.
        toys_scroll_contain.anchoredPosition = new Vector2(0, toys_scroll_contain.anchoredPosition.y);

    }
    public void ScrollToys()
    {
        var posx = 1870.527f;
        // Scrolls the toy list to the fixed x over 0.6 seconds.
        toys_scroll_contain.DOAnchorPosX(posx, 0.6f);
    }

    /// <summary>
    /// Waits until the end of the first frame and then two more seconds before showing the UI
    /// buttons and running step 1.
    /// </summary>
    IEnumerator ShowStart()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(2f);
        ShowUIBtn();
        NextAction();
    }


    void ShowBaby()
    {
        Level01Manager.Instance.viewController.ShowModelCloth();
    }

    /// <summary>
    /// Runs the front action of each queue and dequeues it only after it returns; when both queues
    /// are empty a dispatch does nothing.
    /// </summary>
    void NextAction()
    {
        if (condition_queue.Count > 0)
        {
            var evt = condition_queue.Peek();
            evt();
            condition_queue.Dequeue();
        }

        if (call_queue.Count > 0)
        {
            var evt = call_queue.Peek();
            evt();
            call_queue.Dequeue();
        }
    }

    public void ShowBench()
    {
        // OutBack overshoots slightly before settling at y 527.
        chair_bench.DOAnchorPosY(527f, 0.6f).SetEase(Ease.OutBack);
    }

    public void HideBench()
    {
        chair_bench.DOAnchorPosY(238f, 0.6f).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// Pops the water overlay in from zero scale, drops it 200 units while fading it out, then
    /// snaps it back to its start y and hides it.
    /// </summary>
    public void ShowWater()
    {
        water_full_screen.localScale = Vector3.zero;
        // Color is reset to opaque white because the previous play faded alpha to 0.
        water_full_screen.GetComponent<Image>().color = Color.white;
        water_full_screen.gameObject.SetActive(true);
        var seq = DOTween.Sequence();
        var posy = water_full_screen.anchoredPosition.y;
        seq.Append(water_full_screen.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack));
        seq.Append(water_full_screen.DOAnchorPosY(posy - 200f, 0.5f));
        seq.Join(water_full_screen.GetComponent<Image>().DOFade(0f, 0.5f));
        // The 0.02 second move restores the original y so the next call starts from the same
        // place.
        seq.Append(water_full_screen.DOAnchorPosY(posy, 0.02f));
        seq.AppendCallback(()=>
        {
            water_full_screen.gameObject.SetActive(false);
		});
    }

    public void DestroyWater()
    {
        // Guards repeat calls after the overlay is already destroyed.
        if (water_full_screen)
        {
            Destroy(water_full_screen.gameObject);
            water_full_screen = null;
        }
    }

	void ShowTip()
	{
	}

   
    void OnStepComplete()
    {
        NextAction();
    }

    public void OnClickShower()
    {
        // Ignores the click while any object tagged PopUp exists, so popups do not stack.
        if(GameObject.FindGameObjectWithTag("PopUp"))
        {
            return;
        }
        HideTip();
        AudioManager.Instance.PlaySoundEffect("sound/tap");
        BasePopUp.Show<ShowerPopUp>("ShowerPopUp", null);
    }

    /// <summary>
    /// Dispatches the step when no water trigger under the current model reports unfinished; with
    /// no triggers found it dispatches at once.
    /// </summary>
    public void CheckTowelComplete()
    {
        //检验每个水区域是否触控完,由于碰撞时机不对,使用记步器

        var tool = towel.GetComponent<CollisionTriggerTool>();
        bool all_water_done = true;

        //检查是否碰撞完成
        var controller = Level01Manager.Instance.viewController.NowModelController;
        var col_array = controller.GetComponentsInChildren<lv01WateTriggerController>();
        foreach (var col in col_array)
        {
            var water_col = col.GetComponent<Collider2D>();
            var controller_ = water_col.GetComponent<BaseTriggerController>();
            if (controller_ && !controller_.IsFinish())
            {
                all_water_done = false;
                break;
            }
        }

        //通过
        if (all_water_done)
        {
            Messenger.DispatchEvent(EVENT_STEP_COMPLETE);
        }
    }

    public void ShowBar()
    {
        HideUIBtn();
        towel_bar.gameObject.SetActive(true);
    }

    public void HideBar()
    {
        ShowUIBtn();
        towel_bar.gameObject.SetActive(false);
    }

    /// <summary>
    /// Counts finished water triggers under the current model and tweens the towel bar to that
    /// fraction.
    /// </summary>
    public void UpdateBar()
    {
        var controller = Level01Manager.Instance.viewController.NowModelController;
        var col_array = controller.GetComponentsInChildren<lv01WateTriggerController>();
        var now_num = 0;
        var max_num = col_array.Length;
        foreach (var col in col_array)
        {
            var water_col = col.GetComponent<Collider2D>();
            var controller_ = water_col.GetComponent<BaseTriggerController>();
            if (controller_ && controller_.IsFinish())
            {
                now_num++;
            }
        }

        // Example: 3 finished of 4 gives 0.75; with no triggers the division is 0/0, which yields
        // NaN.
        towel_percent = now_num / (float)max_num;
        
        // Kills the running fill tween without completing it, so the new tween starts from the
        // current fill.
        progress_towel_bar.DOKill(false);
        progress_towel_bar.DOFillAmount(towel_percent, 0.2f);
    }

    public void OnClickNext()
    {
        // Wired to the next button; advances the script one step.
        Messenger.DispatchEvent(EVENT_STEP_COMPLETE);
    }

    public void OnPickPowder()
    {
        // Picking the powder plays a random happy reaction.
        Helper.RandomBabyHappy();
    }

    /// <summary>
    /// While the view controller reports the model not clean, shows the click tip and restarts the
    /// shower pulse between scales 1 and 1.2.
    /// </summary>
    public void CheckModelClean()
    {
        var complete = Level01Manager.Instance.viewController.CheckShowerClean();
        if (!complete)
        {
            ShowTipClickShower();

            ScaleShower();
            //原地晃动
            if (shower_seq != null)
            {
                shower_seq.Kill();
                shower_seq = null;
            }
            shower_seq = Helper.PlayScale(show_drag.transform as RectTransform, 1f, 1.2f);
        }
        
    }

    /// <summary>
    /// Requires every child of tool_contain to be complete and the shower clean; the first time
    /// both hold it triggers all water and dispatches the step.
    /// </summary>
    public void CheckToolsComplete()
    {
        bool complete_one = false;
        //所有工具通过才能工作
        bool all_done = true;
        for (int i = 0; i < tool_contain.childCount; i++)
        {
            var item = tool_contain.GetChild(i);
			var tool = item.GetComponent<CollisionTriggerTool>();
            var is_complete = tool.IsComplete();
            if (!is_complete)
            {
                all_done = false;
                break;
            }

        }

        //计算有没有完成工具的特效星星
        for (int i = 0; i < tool_contain.childCount; i++)
        {
            var item = tool_contain.GetChild(i);
            var tool = item.GetComponent<CollisionTriggerTool>();
            var is_complete = tool.IsComplete();
            if (is_complete)
            {
                // A star is added once per completed tool; the name check stops duplicates on
                // later calls.
                if (Helper.GetChildByName(item, "finish_star") == null)
                {
                    Transform star = Instantiate(Resources.Load<Transform>("finish_star"));
                    star.gameObject.name = "finish_star";
                    star.SetParent(item);
                    //设置大小
                    RectTransform star_tran = star.GetComponent<RectTransform>();
                    // The star starts at scale 2 and shrinks to 1 over 0.6 seconds at offset (40,
                    // -40).
                    star_tran.localScale = new Vector3(2, 2, 2);
                    //设置位置
                    star_tran.anchoredPosition = new Vector2(40, -40);
                    star_tran.DOScale(Vector3.one, 0.6f);
                }
            }
        }
        for(int i=0;i<2;i++)

        {
            var item = tool_contain.GetChild(i);
            var tool = item.GetComponent<CollisionTriggerTool>();
            var is_complete = tool.IsComplete();
            if (is_complete)
            {
                complete_one = true;
                break;
            }
        }
        all_done = all_done && Level01Manager.Instance.viewController.CheckShowerClean();
        // all_tools_complete stops a second dispatch if this runs again after success.
        if (all_done && !all_tools_complete)
        {
            Level01Manager.Instance.viewController.TriggerAllWater();
            all_tools_complete = true;
            Messenger.DispatchEvent(EVENT_STEP_COMPLETE);
        }
    }

    /// <summary>
    /// Picking up the shower stops the pulse and snaps the scale to 1 so the drag starts at normal
    /// size.
    /// </summary>
    public void OnPickUpShower()
    {
        if (shower_seq != null)
        {
            shower_seq.Kill();
            shower_seq = null;
        }
        show_drag.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Hides every stored design; ShowDesign below is its inverse.
    /// </summary>
    public void HideDesign()
    {
        for (int i = 0; i < design_list.Count; i++)
        {
            var tran = design_list[i];
            tran.gameObject.SetActive(false);
        }
    }

    public void ShowDesign()
    {
        for (int i = 0; i < design_list.Count; i++)
        {
            var tran = design_list[i];
            tran.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Sends the first design to x 575 almost instantly, off to the side during the bath change.
    /// </summary>
    public void MoveDesignOut()
    {
        var moveToX = 575f;
        var tran = design_list[0];
        tran.DOAnchorPosX(moveToX, 0.02f);
    }

    /// <summary>
    /// Moves the first and second designs back over 0.6 seconds; fewer than two stored designs
    /// makes the list index fail.
    /// </summary>
    public void MoveDesignIn()
    {
        //第一排
        var moveToX1 = Helper.FloatP(138f, 195f);
        var tran1 = design_list[0];
        tran1.DOAnchorPosX(moveToX1, 0.6f);

        //第二排
        var moveToX2 = Helper.FloatP(-134f, -186.1f);
        var tran2 = design_list[1];
        tran2.DOAnchorPosX(moveToX2, 0.6f);
    }

    public void UpdateDesign(RectTransform design_contain)
    {
		Transform trans = design_contain;

        var tool_array = trans.GetComponentInChildren<RenderTexturePainter>();
        if (tool_array)
        {
            // Sorting layers are reset to Default so the design draws in this UI's layer after
            // reparenting.
            tool_array.sortingLayerName = "Default";
        }
        var c_array = trans.GetComponentsInChildren<Canvas>();
        if (c_array != null)
        {
            foreach (var c in c_array)
            {
                c.sortingLayerName = "Default";
            }
        }

        var s_array = trans.GetComponentsInChildren<SpriteRenderer>();
        if (s_array != null)
        {
            foreach (var s in s_array)
            {
                s.sortingLayerName = "Default";
            }
        }

        var tran = trans as RectTransform;
        // Reparented before scaling and positioning, so the scale and anchored position are
        // relative to this UI.
        tran.SetParent(this.transform);
        tran.localScale = new Vector2(0.35f, 0.35f);

        var index = Level01Manager.Instance.viewController.UseModelIndex;
        var moveX = 0f;

        var moveY = 47f;
        tran.anchoredPosition = new Vector2(moveX, moveY);
        design_list.Add(design_contain);
        //展示后，开始下一步
        Helper.DelayCall(2, () =>
        {
            Messenger.DispatchEvent(EVENT_STEP_COMPLETE);
        });
        Level01Manager.Instance.viewController.NowModelController.Happy(false);
        Helper.RandomBabyHappy();
        GamePageManager.GetInstance().PlayFullParticle();
        // Stops the nappy from being dragged again once the design is shown.
        EnableDrag(nappy_tool, false);
        Level01Manager.Instance.PlayLevelVo(22);
    }

    public override void OnCameraStart()
    {
        base.OnCameraStart();
        // The next button and the bench are hidden while the camera move plays; OnCameraOver shows
        // them again.
        next_tran.gameObject.SetActive(false);
        chair_bench.gameObject.SetActive(false);
    }

    public override void OnCameraOver()
    {
        base.OnCameraOver();
        chair_bench.gameObject.SetActive(true);
        next_tran.gameObject.SetActive(true);
    }
}
