/*
 * View-side level controller that registers a static instance in Awake. StartGame shifts the model
 * 10 units along x, activates it and runs the enter coroutine. That coroutine slides the
 * background to local y 0 and then the model to world x 0, playing two sounds once the model
 * arrives. Update counts frames while no expression is playing. After WAIT_TIME frames it plays a
 * random animator state, unless random expressions are stopped. Reset resets every trigger
 * controller and touch trigger, then calls StartGame.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class BaseLevelViewController : BaseView
{
    public GameObject skeleton_express;
    public GameObject normal_express;

    public BaseTriggerController[] triggerControllers;

    public GameObject[] triggerContains;

    public BaseTouchTrigger[] touchTriggers;

    public GameObject model;

    protected Animator animator;
    protected int index;
    protected static BaseLevelViewController instance;

    public Transform bg;

    public bool foreceStopRandomAni = false;

    protected bool isPlayExpress = false;
    protected bool isAutoAni = true;

    /// <summary>
    /// Measured in Update calls (frames), not seconds: at 60 fps the default of 240 is about four
    /// seconds.
    /// </summary>
    public int WAIT_TIME = 240;

    protected virtual void Awake()
    {
        instance = this;
    }

    protected Transform GetBg() {
        return bg;
    }

    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
    }

    public static BaseLevelViewController GetInstance()
    {
        return instance;
    }

    public virtual void Init()
    {
        if (model)
        {
            model.SetActive(false);
        }
    }

    public virtual void StartGame()
    {

        // DOKill stops tweens left over from a previous run before the model is offset for the
        // slide-in.
        model.transform.DOKill();
        model.transform.Translate(10, 0, 0);
        model.SetActive(true);

        StartCoroutine(ShowEnterAnimation());
    }

    public virtual IEnumerator ShowEnterAnimation() {
        bg.DOLocalMoveY(0, 0.6f).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(0.6f);

        // WaitForCompletion holds the coroutine until the model arrives, so the sounds play after
        // the movement ends.
        yield return model.transform.DOMoveX(0, 1f).SetEase(Ease.OutBack).WaitForCompletion();

        AudioManager.Instance.PlaySoundEffect("sound/swish3");
        AudioManager.Instance.PlaySoundEffect("lv1/101");
    }

    public virtual void Reset()
    {
        if (triggerControllers != null)
        {
            foreach (BaseTriggerController controller in triggerControllers)
            {
                controller.Reset();
            }
        }

        if (triggerContains != null)
        {
            foreach (GameObject triggerContain in triggerContains)
            {
                // Only direct children of each container are checked; deeper descendants are not
                // reset.
                for (int i = 0; i < triggerContain.transform.childCount; i++)
                {
                    Transform child = triggerContain.transform.GetChild(i);
                    BaseTriggerController controller = child.gameObject.GetComponent<BaseTriggerController>();
                    if (controller)
                    {
                        controller.Reset();
                    }
                }
            }
        }

        if (touchTriggers != null)
        {
            foreach (BaseTouchTrigger trigger in touchTriggers)
            {
                trigger.Reset();
            }
        }

        StartGame();
    }

    public void ShowNormalExpress()
    {
        if (normal_express)
        {
            normal_express.SetActive(true);
        }
    }

    public void StopRandom()
    {
        // Both StopRandom and StartRandom reset the frame counter; isAutoAni gates whether
        // RandomExpress does anything.
        isAutoAni = false;
        index = 0;
    }

    public void StartRandom()
    {
        isAutoAni = true;
        index = 0;
    }

    public void HideNormalExpress()
    {
        if (normal_express)
        {
            normal_express.SetActive(false);
        }
    }

    public void FollowTool()
    {
        ShowNormalExpress();
    }

    public void ShowSkeletonExpress()
    {
        HideNormalExpress();

        RandomExpress();
    }

    public virtual void RandomExpress()
    {
        if (isAutoAni)
        {
            int[] ex = new int[] { 1, 4, 5, 6, 7 };

            int ti = ex[Random.Range(0, ex.Length)];


            // D2 pads the state number to two digits, for example 6 becomes "06", to match the
            // animator state name.
            string str = ti.ToString("D2");

            if (animator)
            {
                animator.Play(str);
            }

            // Only state 6 shows the normal expression; every other pick hides it.
            if (ti == 6)
            {
                ShowNormalExpress();
            }
            else
            {
                HideNormalExpress();
            }

        }

    }

    public void PlayExpress(string name){

        if (animator)
        {
            animator.Play(name);
        }
    }

    public void OnStartPlayExpress()
    {
        isPlayExpress = true;
    }

    public void OnFinishPlayExpress()
    {
        isPlayExpress = false;
    }

    // Use this for initialization
    protected virtual void Start()
    {
        // The counter starts paused because isPlayExpress is true, and it does not advance until
        // OnFinishPlayExpress is called. animator comes only from skeleton_express; if it is
        // absent, Play calls are skipped.
        isPlayExpress = true;

        if(skeleton_express)
        animator = skeleton_express.GetComponent<Animator>();
    }

    // Update is called once per frame
    private void Update()
    {
        if (!isPlayExpress)
        {
            index++;
        }

        // For example, with WAIT_TIME 240 the counter reaches 241, is reset to 0, and one random
        // expression plays unless foreceStopRandomAni is set.
        if (index > WAIT_TIME)
        {
            index = 0;
            if (!foreceStopRandomAni)
            {
                RandomExpress();
            }

        }
    }
}
