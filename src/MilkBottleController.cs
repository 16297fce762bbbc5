/*
 * Animates the parts of the milk bottle scene for MilkPopUp and turns drags on the bottle into a
 * shake progress bar. MilkPopUp calls the public step methods, each a short DOTween move or fade
 * to hard-coded anchored positions. After EnableMilkBottleShake, every drag event adds to percent,
 * swaps the water sprite at the halfway point and fills the progress bar. When the drag's return
 * tween ends with percent at 1 or more, MILK_COMPLETE is raised. OnBottleClick raises the same
 * message for the first step.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class MilkBottleController : MonoBehaviour
{

    public Button bottle_btn;
    public Image fen;
    public Image water;
    public RectTransform cap;
    public RectTransform spoon;
    public RectTransform powder;
    public RectTransform hot_water_bottle;
    public Image progressbar;
    public RectTransform slider;
    protected bool has_show_white_water;
    /// <summary>
    /// Shake progress, starting at 0 and copied into progressbar.fillAmount.
    /// </summary>
    protected float percent;

	// Use this for initialization
	void Start ()
	{
	    percent = 0f;
	    slider.gameObject.SetActive(false);
        has_show_white_water = false;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void ShowEmptyBottle()
    {
        float x = -122;
        // Moves the button's parent, not the button itself, to x = -122 with an overshooting ease.
        RectTransform p = bottle_btn.transform.parent as RectTransform;
        p.DOAnchorPosX(x, 0.6f).SetEase(Ease.OutBack);
    }

    public void MilkPowderIn()
    {
        // The spoon waits 0.3 s before dropping, so the powder panel starts moving first.
        spoon.DOAnchorPosY(-75, 0.5f).SetEase(Ease.OutBack).SetDelay(0.3f);
        powder.DOAnchorPosX(258, 0.5f).SetEase(Ease.OutBack);
    }

    public void MilkPowderOut()
    {
        spoon.DOAnchorPosY(-341, 0.5f).SetEase(Ease.OutBack).SetDelay(0.3f);
        powder.DOAnchorPosX(432, 0.5f).SetEase(Ease.OutBack);
        AudioManager.Instance.PlaySoundEffect("sound/pick up bottle");
        // One 100-unit jump carries the cap to (38, 69) over 0.6 s. WaterBottleIn jumps it to
        // (-64, -47) instead.
        cap.DOJumpAnchorPos(new Vector2(38, 69), 100f, 1, 0.6f);
    }

    public void ShowPowderInBottle()
    {
        fen.DOFade(1, 0.5f).OnComplete(()=>
        {
        });
    }

    public void WaterBottleIn()
    {
        float x = -64f;
        cap.DOJumpAnchorPos(new Vector2(x, -47), 100, 1, 0.6f);
        hot_water_bottle.DOAnchorPosX(241, 0.5f).SetEase(Ease.OutBack);
    }

    public void WaterBottleOut()
    {
        hot_water_bottle.DOAnchorPosX(449, 0.5f).SetEase(Ease.OutBack);
    }

    public void ShowHotWater()
    {
        AudioManager.Instance.PlaySoundEffect("sound/pour");
        water.DOFade(1, 0.5f).OnComplete(()=>
        {
        });
    }

    /// <summary>
    /// Enables dragging and subscribes the progress handlers. MilkPopUp calls this as its last
    /// step, and OnDestroy removes the handlers.
    /// </summary>
    public void EnableMilkBottleShake()
    {
        UGUIDrag ugui_drag = GetComponent<UGUIDrag>();
        if(ugui_drag)
        {
            ugui_drag.enabled = true;
            ugui_drag.OnDragAction += OnDragAction;
            ugui_drag.OnTweenOverAction += OnTweenOverAction;
        }
    }

    /// <summary>
    /// Adds 0.01 per drag event, so roughly 50 events switch the water sprite once and roughly 100
    /// fill the bar. At 1 or above, percent is set to 1.1, which keeps it past the completion check
    /// while the bar stays full.
    /// </summary>
    protected void OnDragAction(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
    {
        slider.gameObject.SetActive(true);
        percent += 0.01f;
        if(percent >= 0.5f && !has_show_white_water)
        {
            string path = "lv2/milk/naiping_3.png";
            water.sprite =  MilkPopUp.GetInstance().loadedSprite[path];
            has_show_white_water = true;
        }
        if(percent >= 1f)
        {
            percent = 1.1f;
        }
        progressbar.fillAmount = percent;
    }

    /// <summary>
    /// Runs when the drag's return tween ends. Completion is reported only here, so the shake has
    /// to reach full before the bottle is let go.
    /// </summary>
    protected void OnTweenOverAction(UGUIDrag drag)
    {
        slider.gameObject.SetActive(false);
        if(percent >= 1f)
        {
            Messenger.DispatchEvent(MilkPopUp.MILK_COMPLETE);
        }
    }

    protected void OnDragEndAction(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
    {
    }


    void OnDestroy()
    {
        UGUIDrag ugui_drag = GetComponent<UGUIDrag>();
        if (ugui_drag)
        {
            ugui_drag.OnDragAction -= OnDragAction;
            ugui_drag.OnEndDragAction -= OnDragEndAction;
            ugui_drag.OnTweenOverAction -= OnTweenOverAction;
        }
    }

    /// <summary>
    /// Hides the button so it cannot be clicked again, then raises the message that moves MilkPopUp
    /// on to its water step.
    /// </summary>
    public void OnBottleClick()
    {
        if (bottle_btn)
        {
            bottle_btn.gameObject.SetActive(false);
        }
        AudioManager.Instance.PlaySoundEffect("sound/pick up bottle");
        Messenger.DispatchEvent(MilkPopUp.MILK_COMPLETE);
    }
}
