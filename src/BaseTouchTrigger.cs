/*
 * Counts touch moves over an object and fires the abstract OnTrigger once enough moves have been
 * seen. A press raises onBeganTouch, can start looping touch_sound and calls the OnTouchDown hook.
 * Every move raises onMoveTouch and bumps a counter. Release raises onEndTouch, stops any sound
 * started on press, calls StartRandom on the level view controller and kills GameData's
 * express_seq tween. ResetData returns the counter, the fired flag and the sound handle to their
 * start values.
 */
using UnityEngine;
using UnityEngine.Events;
/// <summary>
/// 触摸滑动是时候的触发器
/// </summary>
public abstract class BaseTouchTrigger : MonoBehaviour
{
    /// <summary>
    /// Number of moves needed before OnTrigger runs; with 5, the fifth OnMove call fires it.
    /// </summary>
    public int TIMES_CONTACT = 5;
    /// <summary>
    /// When true, the trigger fires once, and later presses are ignored until ResetData clears
    /// isTrigger.
    /// </summary>
    public bool TRIGGER_ONCE = true; //一次性触发器
    public UnityEvent onBeganTouch;
    public UnityEvent onMoveTouch;
    public UnityEvent onEndTouch;
    public AudioClip touch_sound;
    /// <summary>
    /// Handle returned by PlayMusic, kept so OnUp can stop that sound; null when no sound was
    /// started.
    /// </summary>
    protected string sound_id;
    int contact_index = 0;
    protected bool isTrigger = false;

    protected virtual void Start()
    {

    }
    void Update()
    {

    }

    /// <summary>
    /// 是否有执行完成
    /// </summary>
    public bool IsComplete()
    {
        return isTrigger;
    }
    bool IsMaxContact()
    {
        return contact_index >= TIMES_CONTACT;
    }
    /// <summary>
    /// 当到达最大触摸数量
    /// </summary>
    public abstract void OnTrigger();
    /// <summary>
    /// when touch down
    /// </summary>
    public virtual void OnTouchDown()
    {

    }
    protected virtual void OnTouchUp()
    {

    }
    public virtual void Reset()
    {
        ResetData();
    }

    public void ResetData()
    {
        contact_index = 0;
        isTrigger = false;

        sound_id = null;
    }
    void OnDown(SpriteLayerInputManager.TouchEvent evt)
    {
        if (TRIGGER_ONCE && isTrigger)
        {
            return;
        }
        onBeganTouch.Invoke();

        if (touch_sound)
        {
            sound_id = AudioManager.Instance.PlayMusic(touch_sound, 1f, true, false);
        }
        this.OnTouchDown();
    }
    void OnMove(SpriteLayerInputManager.TouchEvent evt)
    {
        onMoveTouch.Invoke();
        // Moves are still counted after a one-shot trigger has fired; the !isTrigger check below
        // keeps OnTrigger from running again.
        contact_index += 1;
        if (IsMaxContact() && !isTrigger)
        {
            OnTrigger();
            if (TRIGGER_ONCE)
            {
                isTrigger = true;
            }
            // The counter restarts, so with TRIGGER_ONCE false and TIMES_CONTACT 5, OnTrigger
            // fires on moves 5, 10, 15 and so on.
            contact_index = 0;
        }
    }
    void OnUp(SpriteLayerInputManager.TouchEvent evt)
    {
        onEndTouch.Invoke();
        if (sound_id != null)
        {
            AudioManager.Instance.StopMusicByGUID(sound_id);
        }
        BaseLevelViewController.GetInstance().StartRandom();
        DG.Tweening.TweenExtensions.Kill(GameData.GetInstance().express_seq, false);
    }
}
