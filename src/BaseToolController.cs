/*
 * Turns a CollisionTriggerTool's events into pickup and drop visuals. On pickup the background
 * images fade out (if isHideBgOnDrag), the tool image fades in and its animator plays "pickup". On
 * drop the backgrounds fade back in, the tool image fades out and the animator returns to
 * "normal". Start subscribes to the events and hides the tool image after the first frame.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BaseToolController : MonoBehaviour
{
    public Image[] bgs;
    public Image tool;
    public UnityEvent on_pick_event;
    public UnityEvent on_drop_down_event;
    public bool isHideBgOnDrag = true;
    public virtual void OnPickUp()
    {
        if (on_pick_event != null)
        {
            on_pick_event.Invoke();
        }

        if (bgs != null && isHideBgOnDrag)
        {
            foreach (var bg in bgs)
            {
                bg.DOFade(0,0.02f);
            }
        }

        if(tool == null)
        {
            return;
        }

        // Any running fade is killed first so it cannot override the new one.
        tool.DOKill();
        tool.DOFade(1, 0.02f);

        var ani = tool.GetComponent<Animator>();
        if (ani)
        {
            ani.Play("pickup");
        }
    }

    public virtual void OnPreDrop()
    {

    }

    public virtual void OnDropDown()
    {
        if (on_drop_down_event != null)
        {
            on_drop_down_event.Invoke();
        }

        // Backgrounds are faded back in on every drop, even when isHideBgOnDrag kept them visible
        // on pickup.
        if (bgs != null)
        {
            foreach (var bg in bgs)
            {
                bg.DOFade(1, 0.02f);
            }
        }

        if (tool == null)
        {
            return;
        }

        tool.DOKill();
        // The drop fade-out lasts 0.2s, ten times longer than the 0.02s pickup fade.
        tool.DOFade(0f, 0.2f);

        var ani = tool.GetComponent<Animator>();
        if (ani)
        {
            ani.Play("normal");
        }
    }

    // Use this for initialization
    protected virtual void Start()
    {
        var trigger = GetComponent<CollisionTriggerTool>();
        if (trigger)
        {
            trigger.onToolPreStart.AddListener(()=> { OnPickUp(); });
            // onToolEnd maps to the empty OnPreDrop hook for subclasses; the visual drop waits for
            // onToolTweenEnd.
            trigger.onToolEnd.AddListener(() => { OnPreDrop(); });
            trigger.onToolTweenEnd.AddListener(() => { OnDropDown(); });
        }

        StartCoroutine(StartAni());

    }

    protected virtual IEnumerator StartAni()
    {
        // The image is hidden only after the first frame ends. tool is used here without a null
        // check, so it must be assigned.
        yield return new WaitForEndOfFrame();

        tool.DOKill();
        tool.DOFade(0, 0.02f);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
