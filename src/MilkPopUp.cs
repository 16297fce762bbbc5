/*
 * Runs the milk-making popup as a script of steps kept in three parallel queues filled in OnStart.
 * StartGame runs the first setup action. After that, each MILK_COMPLETE drops one condition entry,
 * runs the next completion action and schedules the next setup action one second later. With the
 * dispatchers shown, the four events come from the bottle click, the hot water pour, the spoon
 * pour and the finished shake. Their actions are, in turn: WaterBottleIn; WaterBottleOut then
 * MilkPowderIn; MilkPowderOut then EnableMilkBottleShake; and finally OnAllComplete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MilkPopUp : BasePopUp
{
    protected static MilkPopUp instance;
    /// <summary>
    /// Setup actions, one per step. StartGame runs the first and OnComplete schedules the rest.
    /// </summary>
    protected Queue<Action> origin_condition_queue = new Queue<Action>();
    /// <summary>
    /// OnComplete removes one entry per event without calling it, keeping the step count in line
    /// with the other queues.
    /// </summary>
    protected Queue<Action> complete_condition_queue = new Queue<Action>();
    protected Queue<Action> complete_act_queue = new Queue<Action>();
    public MilkBottleController milk_controller;
    public Image kuang_bg;
    public Image bg;
    public RectTransform tip;
    protected Sequence tip_seq;
    private bool is_all_complete;
    /// <summary>
    /// Raised by MilkBottleController and MilkBottleTriggerController. OnStart starts listening for
    /// it and OnClose stops.
    /// </summary>
    public const string MILK_COMPLETE = "milk_pop_complete";

    public static MilkPopUp GetInstance()
    {
        return instance;
    }

    protected override void OnStart()
    {
        base.OnStart();
        is_all_complete = false;
        instance = this;
        kuang_bg.sprite = loadedSprite["lv2/2_1.png"];
        bg.sprite = loadedSprite["lv2/milk/beijin.png"];

        Messenger.AddListener(MILK_COMPLETE, OnComplete);
        origin_condition_queue.Enqueue(ShowEmptyBottle);
        complete_condition_queue.Enqueue(CheckEmptyBottleClick);
        complete_act_queue.Enqueue(WaterBottleIn);

        // Step two has no setup action. The hot water pour that follows WaterBottleIn raises its
        // completion.
        origin_condition_queue.Enqueue(() =>
        {});
        complete_condition_queue.Enqueue(() =>
        { });
        complete_act_queue.Enqueue(WaterBottleOut);

        origin_condition_queue.Enqueue(MilkPowderIn);
        complete_condition_queue.Enqueue(() =>
        {});
        complete_act_queue.Enqueue(MilkPowderOut);

        origin_condition_queue.Enqueue(EnableMilkBottleShake);
        complete_condition_queue.Enqueue(() =>
        {});
        complete_act_queue.Enqueue(OnAllComplete);

        StartCoroutine(StartGame());
    }

    void OnAllComplete()
    {
        PlayCompleteParticle();
        // Set before the delayed close so that OnClickClose ignores clicks in the meantime.
        is_all_complete = true;
        Helper.DelayCall(1.0f, () =>
        {
            Messenger.DispatchEvent("milk_complete");
            Close();
        });
    }

    /// <summary>
    /// Runs the first setup action, ShowEmptyBottle, one second after the end of the first frame.
    /// </summary>
    IEnumerator StartGame()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(1f);
        if (origin_condition_queue.Count > 0)
        {
            Action p_temp = origin_condition_queue.Peek();
            p_temp();
            origin_condition_queue.Dequeue();
        }
    }

    /// <summary>
    /// The completion action is removed only after it returns, so it is still the head while it
    /// runs. The setup action is captured and removed now but runs after 1 s.
    /// </summary>
    protected void OnComplete()
    {
        if (complete_condition_queue.Count > 0)
        {
            complete_condition_queue.Dequeue();
        }
        if (complete_act_queue.Count > 0)
        {
            Action p_temp = complete_act_queue.Peek();
            p_temp();
            complete_act_queue.Dequeue();
        }
        if (origin_condition_queue.Count > 0)
        {
            Action act = origin_condition_queue.Peek();
            Helper.DelayCall(1.0f, () =>
            {
                act();
            });
            origin_condition_queue.Dequeue();
        }
    }

    void EnableMilkBottleShake()
    {
        Level02Manager.Instance.PlayLevelVo(26);
        milk_controller.EnableMilkBottleShake();
    }

    void WaterBottleIn()
    {
        HideTip();
        Level02Manager.Instance.PlayLevelVo(25);
        milk_controller.WaterBottleIn();
    }

    void WaterBottleOut()
    {
        milk_controller.WaterBottleOut();
    }

    void ShowEmptyBottle()
    {
        Level02Manager.Instance.PlayLevelVo(23);
        milk_controller.ShowEmptyBottle();
        Helper.DelayCall(0.5f, () =>
        {
            TipClickBottle();
        });
    }

    public void HideTip()
    {
        tip.gameObject.SetActive(false);
        if (tip_seq != null)
        {
            tip_seq.Kill(false);
            tip_seq = null;
        }
    }

    /// <summary>
    /// Places the tip at pos, starts Helper.PlayDownTop with time_ and a height of 20, then shows
    /// the tip.
    /// </summary>
    public void TipClick(Vector2 pos, float time_ = 1f, float height = 20)
    {
        tip.anchoredPosition = pos;
        tip_seq = Helper.PlayDownTop(tip, time_, 20);
        tip.gameObject.SetActive(true);
    }

    public void TipClickBottle()
    {
        TipClick(new Vector2(-81, -150), 1f, 20);
    }

    void CheckEmptyBottleClick()
    {
        
    }

    public void ShowPowderInBottle()
    {
        AudioManager.Instance.PlaySoundEffect("sound/scoop_powder");
        milk_controller.ShowPowderInBottle();
    }

    void MilkPowderIn()
    {
        Level02Manager.Instance.PlayLevelVo(24);
        milk_controller.MilkPowderIn();
    }

    void MilkPowderOut()
    {
        milk_controller.MilkPowderOut();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    protected override void OnClose()
    {
        base.OnClose();
        Messenger.RemoveListener(MILK_COMPLETE, OnComplete);
        GameObject.Destroy(instance);
        instance = null;
    }

    /// <summary>
    /// Once OnAllComplete has run, clicks are ignored so that its delayed close goes ahead as
    /// scheduled.
    /// </summary>
    public void OnClickClose()
    {
        if(is_all_complete)
        {
            return;
        }
        Close();
    }

    public void CheckComplete()
    {
    }
}
