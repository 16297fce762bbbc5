/*
 * Runs a three-step juicing mini game inside a popup. It picks three different tools at random and
 * shows their sprites as the answers. It then moves through a small state machine each time the
 * JUICE_COMPLETE message arrives. OnStart sets everything up. SetUpGame chooses the current step
 * from the id queue and the is_start_max_fruit and is_mix_complete flags. OnComplete uses up one
 * id and then either calls SetUpGame again or finishes. Clicking the bottle first starts the mix
 * and then stops it, after which the bottle can be dragged. The next JUICE_COMPLETE plays the
 * complete particle and closes the popup one second later.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using Random = UnityEngine.Random;
using DG.Tweening;

public class JuicePopUp : BasePopUp
{
    public Image bg;
    public Image bottle_bg;
    public Image title_bg;

    public RectTransform tool_contain;
    public RectTransform answer_contain;
    public Button bottle_btn;
    public RectTransform fruit_clip_contain;
    public Image water;
    public UGUIDrag bottle_drag;

    /// <summary>
    /// Set in OnStart. GetInstance returns whichever popup started most recently.
    /// </summary>
    protected static JuicePopUp instance;
    /// <summary>
    /// Message name that OnStart listens for and OnClose stops listening for. OnStartMix also
    /// raises it three seconds after the water fill finishes.
    /// </summary>
    public const string JUICE_COMPLETE = "juice_popup_complete";
    public Collider2D trigger_fruit_bottle;
    public RectTransform tip;
    /// <summary>
    /// Set to true inside the delayed callback that arms the first bottle click, so it stays false
    /// during the two-second wait. Once it is true, the next SetUpGame pass takes the stop-mix
    /// branch.
    /// </summary>
    protected bool is_start_max_fruit;

    protected string flow_id;
    protected bool is_mix_complete;
    protected Queue<Action> act_queue = new Queue<Action>();
    protected Queue<Action> complete_condition = new Queue<Action>();
    /// <summary>
    /// Ids still to be delivered. It starts with the three picked ids and loses one on each
    /// JUICE_COMPLETE. SetUpGame branches on whether it is empty.
    /// </summary>
    protected Queue<int> item_id_queue = new Queue<int>();
    /// <summary>
    /// The same three ids in the order they were picked. Keeping them here lets configTool set up
    /// every tool without reading the queue.
    /// </summary>
    protected int[] item_id_tbl = new int[3];
    /// <summary>
    /// Id of the tool whose CollisionTriggerTool last fired onToolStart. PeekId returns it.
    /// </summary>
    private int now_id;
    /// <summary>
    /// Makes sure configTool runs once per popup start rather than on every SetUpGame call.
    /// </summary>
    private bool has_config = false;
    private bool is_all_complete;
    /// <summary>
    /// The tip's current tween. HideTip kills it before either show method builds a new one, so two
    /// tip animations never overlap.
    /// </summary>
    private Sequence tip_seq;

    public static JuicePopUp GetInstance()
    {
        return instance;
    }

    protected override void OnStart()
    {
        base.OnStart();
        has_config = false;
        instance = this;
        is_all_complete = false;
        is_start_max_fruit = false;
        is_mix_complete = false;

        bg.sprite = loadedSprite["lv2/fruit_juice/beijin.png"];
        
        bottle_bg.sprite = loadedSprite["lv2/fruit_juice/jiaoban_1.png"];
        title_bg.sprite = loadedSprite["lv2/fruit_juice/tishilan.png"];
        // InitItems must fill the id queue before StartGame runs. With an empty queue, SetUpGame
        // would skip straight to the bottle-click step.
        InitItems();
        Messenger.AddListener(JUICE_COMPLETE, OnComplete);
        StartGame();
        Helper.DelayCall(0.5f, () =>
        {
            Level02Manager.Instance.PlayLevelVo(28);
        });
    }

    protected override void OnClose()
    {
        base.OnClose();
        Messenger.RemoveListener(JUICE_COMPLETE, OnComplete);
        HideTip();
        water.DOKill();
        AudioManager.Instance.StopMusicByGUID(flow_id);
    }

    /// <summary>
    /// Traced order: three events drain the ids, the event raised by OnStartMix leads to the
    /// stop-mix step, and an event after OnStopMix ends the game.
    /// </summary>
    protected void OnComplete()
    {
        if (item_id_queue.Count > 0)
        {
            item_id_queue.Dequeue();
        }
        if (is_mix_complete)
        {
            PlayCompleteParticle();
            // Set before the delay so that OnClickClose ignores clicks during the one second
            // before Close runs.
            is_all_complete = true;
            Helper.DelayCall(1.0f, () =>
            {
                Messenger.DispatchEvent("juice_complete");
                Close();
            });
        }
        else
        {
            SetUpGame();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    public void OnClickClose()
    {
        if(is_all_complete)
        {
            return;
        }
        Close();
    }

    /// <summary>
    /// Tool ids start at 1, so id n maps to child n-1 of tool_contain. For example, id 3 maps to
    /// child index 2.
    /// </summary>
    Transform GetToolById(int id)
    {
        return tool_contain.GetChild(id - 1);
    }

    /// <summary>
    /// Draws three different ids from 1 to 8 by removing each pick from the pool. For example,
    /// index 2 of [1..8] gives id 3 and leaves seven ids. Each pick goes into the queue and
    /// item_id_tbl, and its tool sprite is copied into answer slot i.
    /// </summary>
    protected void InitItems()
    {
        List<int> rand_tbl = new List<int>();
        for (int i = 1; i < 9; i++)
        {
            rand_tbl.Add(i);
        }
        for (int i = 0; i < 3; i++)
        {
            // With integer arguments, Random.Range excludes the upper bound, so the index always
            // stays inside the shrinking list.
            int index = Random.Range(0, rand_tbl.Count);
            int e_id = rand_tbl[index];
            rand_tbl.RemoveAt(index);
            
            item_id_queue.Enqueue(e_id);
            item_id_tbl[i] = e_id;
            Transform tool = GetToolById(e_id);
            Transform answer = answer_contain.GetChild(i);
            Image im = answer.GetComponent<Image>();
            im.sprite = tool.GetComponent<Image>().sprite;
            im.SetNativeSize();
        }
    }

    protected void StartGame()
    {
        SetUpGame();
    }

    /// <summary>
    /// Places the tip over the bottle and bobs it with Helper.PlayDownTop. The fade back to full
    /// alpha undoes the fade-out done by HideTip.
    /// </summary>
    public void ShowTipClickBottle()
    {
        HideTip();
        float up_x = -94;
        float up_y = -341;
        tip.anchoredPosition = new Vector2(up_x, up_y);
        tip.GetComponent<Image>().DOKill();
        tip.GetComponent<Image>().DOFade(1, 0.02f);
        tip_seq = Helper.PlayDownTop(tip, 1, 20);
    }

    /// <summary>
    /// Loops forever: a 1.3 s move from (-94,-216) to (73,-319), then a 0.3 s move back.
    /// </summary>
    void ShowTipToCup()
    {
        HideTip();
        float up_x = -94;
        float up_y = -216;
        float down_x = 73;
        float down_y = -319;
        tip.GetComponent<Image>().DOKill();
        tip.GetComponent<Image>().DOFade(1, 0.02f);
        tip.anchoredPosition = new Vector2(up_x, up_y);
        tip_seq = DOTween.Sequence();
        tip_seq.Append(tip.DOAnchorPos(new Vector2(down_x, down_y), 1.3f));
        tip_seq.Append(tip.DOAnchorPos(new Vector2(up_x, up_y), 0.3f));
        tip_seq.SetLoops(-1);
    }

    /// <summary>
    /// Kill(false) stops the sequence without completing it, so the tip stays where it is. The tip
    /// is then faded out over 0.02 s rather than deactivated.
    /// </summary>
    public void HideTip()
    {
        if(tip_seq != null)
        {
            tip_seq.Kill(false);
            tip_seq = null;
        }
        tip.GetComponent<Image>().DOKill();
        tip.GetComponent<Image>().DOFade(0, 0.02f);
    }

    /// <summary>
    /// Picks the step by checking state in this order: ids remaining, mix not started, mix running,
    /// mix stopped.
    /// </summary>
    protected void SetUpGame()
    {
        if (item_id_queue.Count > 0)
        {
            int id = item_id_queue.Peek();
            if (!has_config)
            {
                // All three picked tools are wired on the first pass, whichever id is at the head
                // of the queue.
                for (int i = 0; i < item_id_tbl.Length; ++i)
                {
                    int e_id = item_id_tbl[i];
                    configTool(e_id);
                }
                has_config = true;
            }
        }
        else if (!is_start_max_fruit)
        {
            // After two seconds the bottle becomes clickable. The new click listener replaces any
            // earlier one and removes itself after one use.
            Helper.DelayCall(2.0f, () =>
            {
                ShowTipClickBottle();
                bottle_btn.onClick.RemoveAllListeners();
                bottle_btn.onClick.AddListener(() =>
                {
                    AudioManager.Instance.PlaySoundEffect("sound/switch");
                    HideTip();
                    OnStartMix();
                    bottle_btn.onClick.RemoveAllListeners();
                });
                is_start_max_fruit = true;
            });
        }
        else if(!is_mix_complete)
        {
            // Reached from the event raised by OnStartMix. The next bottle click stops the mix.
            ShowTipClickBottle();
            bottle_btn.onClick.RemoveAllListeners();
            bottle_btn.onClick.AddListener(() =>
            {
                AudioManager.Instance.PlaySoundEffect("sound/switch");
                HideTip();
                OnStopMix();
                bottle_btn.onClick.RemoveAllListeners();
            });
        }
        else
        {
            // Final step: the bottle can be dragged now, and the tip hides once the bottle's
            // CollisionTriggerTool reports the drag has started.
            bottle_drag.enabled = true;
            CollisionTriggerTool tool_tri = bottle_drag.GetComponent<CollisionTriggerTool>();
            if (tool_tri)
            {
                tool_tri.onToolStart.AddListener(() =>
                {
                    HideTip();
                });
            }
            ShowTipToCup();
        }
    }

    /// <summary>
    /// Fades out every fruit clip image over 0.3 s and fills the water over 1 s. Only when the fill
    /// ends does the mixer loop start, the animator switch to flow, and a 3 s timer start that
    /// raises JUICE_COMPLETE.
    /// </summary>
    protected void OnStartMix()
    {
        for (int i = 0; i < fruit_clip_contain.childCount; ++i )
        {
            Transform t = fruit_clip_contain.GetChild(i);
            Image img = t.GetComponent<Image>();
            if(img)
            {
                img.DOFade(0, 0.3f);
            }
        }
        water.DOFillAmount(1, 1.0f).OnComplete(() =>
        {
            // The returned GUID is kept so that OnStopMix or OnClose can stop this loop.
            flow_id = AudioManager.Instance.PlayMusic("sound/mixer");
            Animator ani = water.GetComponent<Animator>();
            if (ani)
            {
                ani.Play("flow");
            }
            Helper.DelayCall(3.0f, () =>
            {
                Messenger.DispatchEvent(JuicePopUp.JUICE_COMPLETE);
            });
        });
    }

    protected void OnStopMix()
    {
        Animator ani = water.GetComponent<Animator>();
        if (ani)
        {
            ani.Play("normal");
        }
        // Setting this before SetUpGame makes SetUpGame take the draggable-bottle branch.
        is_mix_complete = true;
        if (flow_id != null)
        {
            AudioManager.Instance.StopMusicByGUID(flow_id);
            // Clearing flow_id leaves OnClose no GUID of this loop to stop.
            flow_id = null;
        }
        SetUpGame();
    }

    public int PeekId()
    {
        return now_id;
    }

    /// <summary>
    /// Limits the tool's trigger to the bottle collider and replaces its onToolStart listeners with
    /// one that stores the id in now_id. The lambda captures id, so each tool reports its own id.
    /// </summary>
    protected void configTool(int id)
    {
        Transform t = GetToolById(id);
        CollisionTriggerTool ctr = t.GetComponent<CollisionTriggerTool>();
        ctr.colliders = new Collider2D[] { trigger_fruit_bottle };
        ctr.onToolStart.RemoveAllListeners();
        ctr.onToolStart.AddListener(() =>
        {
            now_id = id;
        });
    }
}
