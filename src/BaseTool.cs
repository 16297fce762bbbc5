/*
 * Draggable, lockable tool for a paged UGUI scene. Start caches the tool image's default pose,
 * finds a UGUIDrag on the same object and a PageView above it, subscribes to the drag's begin,
 * drag, end and tween callbacks, then applies lock state from UnlockManager. A locked tool gets a
 * lock image and has drag and touch-scale turned off; clicking it opens a video or IAP popup, and
 * a video unlock saves the status and restores input. While dragging, the tool swaps its sprite,
 * fades its bottom image, starts looping sounds and shows tips, and m_isDragTool decides whether
 * pointer events go to the tool or are forwarded to the PageView.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class BaseTool: MonoBehaviour, IPointerClickHandler, IDragHandler, ICanvasRaycastFilter, IBeginDragHandler, IEndDragHandler
{
    public static BaseTool currentTool;
    public bool keepStatus = false;
    /// <summary>
    /// When empty, Start fills this with "tool_" plus the GameObject name. It is the key passed to
    /// the video unlock callback.
    /// </summary>
    public string id;
    /// <summary>
    /// Tools under the same parent that share a non-empty groupId are locked and unlocked together,
    /// and the lock image is then parented to that shared parent.
    /// </summary>
    public string groupId;
    /// <summary>
    /// With None, ConfigLock returns without changing anything. Iap shows iapUnlockSprite as the
    /// lock image, and any other locked type shows adUnlockSprite.
    /// </summary>
    public LockType lockType;

    [Header("Unlock Settting")]
    public IapPopUp.IapShopType iapShopType = IapPopUp.IapShopType.Full_Level;
    public Sprite iapUnlockSprite;
    /// <summary>
    /// SetLocked builds a lock image only when this is set, even for Iap tools, and SetUnlocked
    /// removes it under the same condition.
    /// </summary>
    public Sprite adUnlockSprite;
    public Material unlockMat;
    public Vector2 lockImgPos;
    /// <summary>
    /// Scales both the lock image and its offset. For example, lockImgPos (40,20) with scale 1.5
    /// places it at (60,30) with localScale 1.5.
    /// </summary>
    public float lockImgScale = 1;

    [Header("Images")]
    public Image tool_default_Image;
    public Image tool_bottom_img;
    public Sprite tool_used_sprite;
    public int tool_tag = 1;
    [Header("Anim")]
    public bool enableClickAnim;
    /// <summary>
    /// PlayJumpAnim rises by the full height and then by half of it. PlayRotateAnim lifts the image
    /// by this height before swinging it.
    /// </summary>
    public float jumpHeight = 25f;
    public float rotateAngle = 15f;
    [Header("Edge Flip")]
    public bool canEdgeFlip;
    /// <summary>
    /// Measured in screen pixels from the left and right edges of the screen, using
    /// Input.mousePosition.
    /// </summary>
    public float edgeDistance = 20;

    [Header("Sound AudioClip")]
    public AudioClip clickToolSound;
    public AudioClip startDragSound;
    public AudioClip startDragVoice;
    public AudioClip dragingToolSound;
    public AudioClip dragingToolVoice;
    public AudioClip endDragSound;
    /// <summary>
    /// Each path is used only when the matching AudioClip field is null.
    /// </summary>
    public string clickToolSoundPath;
    public string startDragSoundPath;
    public string startDragVoicePath;
    public string dragingToolSoundPath;
    public string endDragSoundPath;
    [Header("Tips")]
    public GameObject dragDestroyTip;
    public GameObject dragHideTip;
    public GameObject draggingTip;
    public Transform[] draggingTips;

    [Header("Call Functions")]
    [SerializeField]
    protected UnityEvent m_OnToolPreStart = new UnityEvent();
    [SerializeField]
    protected UnityEvent m_OnToolStart = new UnityEvent();
    [SerializeField]
    protected UnityEvent m_OnToolEnd = new UnityEvent();
    public UnityEvent m_OnToolTweenEnd = new UnityEvent();

    [SerializeField]
    protected UnityEvent m_OnToolClick = new UnityEvent();

    public float hideDragginTipsTime = 3f;
    public UnityEvent onToolPreStart { get { return m_OnToolPreStart; } }
    public UnityEvent onToolStart { get { return m_OnToolStart; } }
    public UnityEvent onToolEnd { get { return m_OnToolEnd; } }
    public UnityEvent onToolTweenEnd { get { return m_OnToolTweenEnd; } }
    public UnityEvent onToolClick { get { return m_OnToolClick; } }

    /// <summary>
    /// When true, OnDragToolEnd also plays a fixed swish effect, in addition to any endDragSound
    /// that plays when the return tween starts.
    /// </summary>
    public bool play_default_sound_on_drag_end = true;

    /// <summary>
    /// Sprite captured in Start. OnDragToolTweenOver restores it after tool_used_sprite was shown
    /// during the drag.
    /// </summary>
    protected Sprite m_tool_default_sprite;

    protected UGUIDrag m_drag;
    protected UITouchScale m_uiTouchScale;

    protected PageView m_pageView;

    /// <summary>
    /// Start captures the image's scale, anchored position and rotation. ResetAnim tweens back to
    /// them, PlayJumpAnim uses the cached Y as its base, and FlipTool mirrors the cached scale.
    /// </summary>
    protected Vector3 m_cacheToolScale;
    protected Vector3 m_cacheDefaultPos;
    protected Vector3 m_cacheDefaultRotate;

    /// <summary>
    /// GUIDs returned by the looping PlayMusic calls. StopSounds stops them and sets them back to
    /// null.
    /// </summary>
    protected string m_dragingToolSoundId;

    protected string m_dragingToolVoiceId;

    /// <summary>
    /// Enabled state of the drag component at Start. SetUnlocked restores this value rather than
    /// forcing the drag on.
    /// </summary>
    bool origin_drag_enable = true;
    public UGUIDrag drager { get { return m_drag; } }
    public Image lockImg { get { return m_lockImg; } set { m_lockImg = value; } }
    public BaseTool groupTool { set { m_groupTool = value; } }

    public enum LockType
    {
        None,
        Iap,
        Video
    }

    public virtual bool IsComplete()
    {
        return is_complete;
    }
    public virtual void CompleteTool()
    {
        is_complete = true;
    }

    public virtual void ResetCompleteTool()
    {
        is_complete = false;
    }

    protected virtual void InitData()
    {

    }
    /// <summary>
    /// InitData runs first so that subclasses can prepare data before the pose is cached.
    /// ConfigLock runs last because it needs m_drag and m_uiTouchScale to be found already.
    /// </summary>
    protected virtual void Start()
    {
        InitData();
        var rectTransform = GetComponent<RectTransform>();
        Vector3 tmpPos = rectTransform.localPosition;
        // Local position of the root RectTransform, restored later by ResetPosition.
        m_originPos = new Vector3(tmpPos.x, tmpPos.y, tmpPos.z);
        if (string.IsNullOrEmpty(id))
        {
            id = "tool_" + gameObject.name;
        }
        if (tool_default_Image)
        {
            m_cacheDefaultPos = tool_default_Image.rectTransform.anchoredPosition;
            m_cacheToolScale = tool_default_Image.transform.localScale;
            m_cacheDefaultRotate = tool_default_Image.transform.localEulerAngles;
            m_tool_default_sprite = tool_default_Image.sprite;
        }
        m_pageView = GetComponentInParent<PageView>();
        m_drag = GetComponent<UGUIDrag>();
        if (m_drag)
        {
            m_drag.OnBeginDragAction += OnDragToolBegin;
            m_drag.OnEndDragAction += OnDragToolEnd;
            m_drag.OnDragAction += OnDragTool;
            m_drag.OnTweenOverAction += OnDragToolTweenOver;
            m_drag.OnTweenStartAction += OnDragToolTweenStart;
            origin_drag_enable = m_drag.enabled;
        }
        m_uiTouchScale = GetComponent<UITouchScale>();
        ConfigLock();
    }

    public void ConfigLock()
    {
        // For LockType.None the status is read but ignored, so drag and touch-scale stay as they
        // were in the scene.
        var isUnlocked = UnlockManager.instance.GetToolUnlockStatus(this);
        if(lockType == LockType.None)
        {
            return;
        }
        if (!isUnlocked)
        {
            SetLocked();
        }
        else
        {
            SetUnlocked();
        }
    }

    public void ResetPosition()
    {
        RectTransform rect = GetComponent<RectTransform>();
        if (rect)
        {
            rect.localPosition = m_originPos;
        }
    }

    /// <summary>
    /// Checks only that adUnlockSprite is assigned, not lockType. A tool without its own lock image
    /// looks for a group sibling that has one.
    /// </summary>
    public bool IsAdsUnlockType()
    {
        if (m_lockImg)
        {
            if (adUnlockSprite != null)
            {
                return true;
            }
        }
        else if (!string.IsNullOrEmpty(groupId))
        {
            // GetComponentsInChildren searches the whole subtree of the parent, including this
            // tool, so this tool is skipped explicitly.
            var tools = transform.parent.GetComponentsInChildren<BaseTool>();
            for (int i = 0; i < tools.Length; i++)
            {
                var tool = tools[i];
                if (tool != this && tool.groupId == groupId &&
                    tool.lockImg != null && tool.adUnlockSprite != null)
                {
                    return true;
                }
            }
        }
        return false;
    }

    void ShowVideoAlert()
    {
        // The popup receives OnUnlock as its video callback, keyed by id.
        var topView = BasePopUp.Show<IapPopUp>("MiniIapPopup");
        topView.shopType = iapShopType;
        topView.SetVideoUnlockCallback(id, OnUnlock);
    }

    void ShowIapPopUp()
    {
        // The prefab is loaded from Resources, parented to the object tagged "Canvas", and given
        // unit scale at the canvas origin.
        var iapPopUp = GameObject.Instantiate(Resources.Load<Transform>("IapPopUp"));
        iapPopUp.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        iapPopUp.localScale = Vector3.one;
        iapPopUp.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Runs when the popup reports a finished video. It persists and applies the unlock, plays the
    /// unlock sound, then spawns a particle prefab under the tool that is destroyed after 1.5
    /// seconds.
    /// </summary>
    void OnUnlock()
    {
        Unlock();
        AudioManager.Instance.PlaySoundEffect("UI/KeyUnlock");

        var Screen_Shot_Prefab = Resources.Load<Transform>("screen_shot");
        var screen_Shot = GameObject.Instantiate(Screen_Shot_Prefab);
        screen_Shot.transform.SetParent(transform);
        screen_Shot.transform.localScale = Vector3.one;
        screen_Shot.transform.localPosition = Vector3.zero;
        var particle = screen_Shot.GetComponent<Particle2DSystem>();
        particle.ResetParticle();
        particle.Play();
        GameObject.Destroy(screen_Shot.gameObject, 1.5f);
    }

    public void Unlock()
    {
        // Saved before SetUnlocked so that a later ConfigLock or UpdateDrag reads the tool as
        // unlocked.
        UnlockManager.instance.SaveToolUnlock(this);
        SetUnlocked();
    }

    public void SetUnlocked()
    {
        if (adUnlockSprite != null && m_lockImg)
        {
            GameObject.Destroy(m_lockImg.gameObject);
            m_lockImg = null;
        }
        if (m_drag)
        {
            m_drag.enabled = origin_drag_enable;
        }
        if (m_uiTouchScale)
        {
            m_uiTouchScale.enabled = true;
        }
        // Group siblings get their drag forced on, not restored to their original state.
        if (!string.IsNullOrEmpty(groupId))
        {
            var tools = transform.parent.GetComponentsInChildren<BaseTool>();
            for (int i = 0; i < tools.Length; i++)
            {
                var tool = tools[i];
                if (tool != this && tool.groupId == groupId)
                {
                    var tooldrager = tool.GetComponent<UGUIDrag>();
                    if (tooldrager)
                    {
                        tooldrager.enabled = true;
                    }
                }
            }
        }

    }
    /// <summary>
    /// Any existing lock image is destroyed and rebuilt, so repeated calls never stack images. Both
    /// branches produce the same result.
    /// </summary>
    public void SetLocked()
    {
        if (adUnlockSprite != null)
        {
            if (!m_lockImg)
            {
                var lockGo = new GameObject("lockImg");
                m_lockImg = lockGo.AddComponent<Image>();
                m_lockImg.raycastTarget = false;
                m_lockImg.sprite = lockType == LockType.Iap ? iapUnlockSprite : adUnlockSprite;

                // A grouped tool's lock image sits under the shared parent, so it is not a child
                // of any single tool in the group.
                if (string.IsNullOrEmpty(groupId))
                {
                    m_lockImg.rectTransform.SetParent(transform);
                }
                else
                {
                    m_lockImg.rectTransform.SetParent(transform.parent);
                }
                // The Vector2 converts to a Vector3 with z set to 0.
                m_lockImg.transform.localPosition = lockImgPos * lockImgScale;
                m_lockImg.transform.localScale = Vector3.one * lockImgScale;
                // Sizes the rect to the sprite's pixel size. The visible scale comes only from
                // localScale.
                m_lockImg.SetNativeSize();
            }
            else
            {
                GameObject.Destroy(m_lockImg.gameObject);
                m_lockImg = null;
                var lockGo = new GameObject("lockImg");
                m_lockImg = lockGo.AddComponent<Image>();
                m_lockImg.raycastTarget = false;
                m_lockImg.sprite = lockType == LockType.Iap ? iapUnlockSprite : adUnlockSprite;
                if (string.IsNullOrEmpty(groupId))
                {
                    m_lockImg.rectTransform.SetParent(transform);
                }
                else
                {
                    m_lockImg.rectTransform.SetParent(transform.parent);
                }
                m_lockImg.transform.localPosition = lockImgPos * lockImgScale;
                m_lockImg.transform.localScale = Vector3.one * lockImgScale;
                m_lockImg.SetNativeSize();
            }
        }
        // Siblings lose their drag and are told which tool holds the group's lock.
        if (!string.IsNullOrEmpty(groupId))
        {
            // group tools
            var tools = transform.parent.GetComponentsInChildren<BaseTool>();
            for (int i = 0; i < tools.Length; i++)
            {
                var tool = tools[i];
                if (tool != this && tool.groupId == groupId)
                {
                    var tooldrager = tool.GetComponent<UGUIDrag>();
                    if (tooldrager)
                    {
                        tooldrager.enabled = false;
                    }
                    tool.groupTool = this;
                }
            }
        }

        // self tool
        if (m_drag)
        {
            m_drag.enabled = false;
        }
        if (m_uiTouchScale)
        {
            m_uiTouchScale.enabled = false;
        }

    }

    /// <summary>
    /// This only disables input for locked tools and never re-enables it. Unlocking goes through
    /// SetUnlocked.
    /// </summary>
    public void UpdateDrag()
    {
        var isUnlocked = UnlockManager.instance.GetToolUnlockStatus(this);
        if (!isUnlocked)
        {
            if (m_drag)
            {
                m_drag.enabled = false;
            }
            if (m_uiTouchScale)
            {
                m_uiTouchScale.enabled = false;
            }
        }
    }

    /// <summary>
    /// Accepts a drag only while it moves upward within 60 degrees of vertical. For example, a
    /// press at (0,0) with the pointer at (0,100) gives atan2(-100,0) = -90, which is negated to 90
    /// and accepted. The reverse direction gives -90 and is rejected.
    /// </summary>
    protected virtual bool DragValidCheck(PointerEventData eventData)
    {
        var angle = -Mathf.Atan2(eventData.pressPosition.y - eventData.position.y, eventData.pressPosition.x - eventData.position.x) * Mathf.Rad2Deg;
        if (eventData.delta.y > 0 && angle > 30 && angle < 150)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public virtual void ResetStatus()
    {
        is_complete = false;
    }

    public virtual void InitStatus()
    {

    }

    protected virtual void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
        m_OnToolPreStart.Invoke();

        if (dragDestroyTip)
        {
            // One-shot tip that is destroyed on the first drag.
            GameObject.Destroy(dragDestroyTip);
        }
        if (draggingTip)
        {
            var tipRect = draggingTip.GetComponent<RectTransform>();
            if (tipRect)
            {
                // The tip is placed its own width to the right, then slides to x = 0 over 0.5 s
                // after a 0.2 s delay. For example, a width of 300 starts it at x = 300.
                var pos = tipRect.localPosition;
                var width = tipRect.rect.width;
                tipRect.localPosition = new Vector3(width, pos.y, pos.z);
                draggingTip.SetActive(true);
                tipRect.DOLocalMoveX(0, 0.5f).SetDelay(0.2f);
            }
        }
        if(dragHideTip)
        {
            dragHideTip.SetActive(false);
        }

        if (draggingTips != null)
        {
            foreach (var item in draggingTips)
            {
                if (item)
                {
                    item.gameObject.SetActive(true);
                }
            }
        }

        if (tool_used_sprite)
        {
            // Assumes tool_default_Image is assigned whenever tool_used_sprite is set.
            tool_default_Image.sprite = tool_used_sprite;
            tool_default_Image.SetNativeSize();
        }
        if (tool_bottom_img)
        {
            // Kills any running fade first, so a fade back in from a previous tween cannot
            // override this fade out.
            tool_bottom_img.DOKill();
            tool_bottom_img.DOFade(0, 0.5f);
        }

        // While this is true, IsRaycastLocationValid rejects hits on the tool.
        m_isDragTool = true;
        if (startDragSound)
        {
            AudioManager.Instance.PlaySoundEffect(startDragSound);
        }
        else if (!string.IsNullOrEmpty(startDragSoundPath))
        {
            AudioManager.Instance.PlaySoundEffect(startDragSoundPath);
        }
        // Looping sounds keep their GUIDs so that StopSounds can end them on drag end.
        // dragingToolVoice has no path fallback.
        if (dragingToolSound)
        {
            m_dragingToolSoundId = AudioManager.Instance.PlayMusic(dragingToolSound, 1, true);
        }
        else if (!string.IsNullOrEmpty(dragingToolSoundPath))
        {
            m_dragingToolSoundId = AudioManager.Instance.PlayMusic(dragingToolSoundPath, 1, true);
        }
        if (dragingToolVoice)
        {
            m_dragingToolVoiceId = AudioManager.Instance.PlayMusic(dragingToolVoice, 1, true);
        }
        if (startDragVoice)
        {
            AudioManager.Instance.PlayMusic(startDragVoice, 1, false);
        }
        else if (!string.IsNullOrEmpty(startDragVoicePath))
        {
            AudioManager.Instance.PlayMusic(startDragVoicePath, 1, false);
        }
        // The start voice plays on the first two drags only. The second drag plays it and then
        // clears both the clip and the path, so from the third drag on nothing plays.
        m_VoiceTime++;
        if (m_VoiceTime >= 2)
        {
            startDragVoice = null;
            startDragVoicePath = null;
        }

        m_OnToolStart.Invoke();

        // Paired with StartRandom in OnDragToolEnd.
        BaseLevelViewController.GetInstance().StopRandom();
    }

    void HideTips()
    {
        if (draggingTip)
        {
            draggingTip.SetActive(false);
        }
        if (draggingTips != null)
        {
            foreach (var item in draggingTips)
            {
                if (item)
                {
                    item.gameObject.SetActive(false);
                }
            }
        }
    }
    protected virtual void OnDragTool(UGUIDrag drag, PointerEventData eventData)
    {
        FlipTool();
    }
    /// <summary>
    /// Reads Input.mousePosition rather than the event data. With edgeDistance 20 and a screen 1080
    /// pixels wide, x &lt; 20 mirrors the image, x &gt; 1060 restores it, and anything in between
    /// keeps the last state.
    /// </summary>
    protected virtual void FlipTool()
    {
        if (canEdgeFlip)
        {
            if (Input.mousePosition.x < edgeDistance)
            {
                tool_default_Image.transform.localScale = new Vector3(-m_cacheToolScale.x, m_cacheToolScale.y, m_cacheToolScale.z);
            }
            else if (Input.mousePosition.x > Screen.width - edgeDistance)
            {
                tool_default_Image.transform.localScale = new Vector3(m_cacheToolScale.x, m_cacheToolScale.y, m_cacheToolScale.z);
            }
        }
    }
    protected virtual void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        HideDraggingTip();
        // With a PageView, the flag stays true after the page snaps back, so raycasts stay blocked
        // until OnDragToolTweenOver clears it. Without a PageView it is cleared immediately.
        m_isDragTool = true;
        if (m_pageView)
        {
            m_pageView.GotoPage(m_pageView.currentPage, true);
        }
        else
        {
            m_isDragTool = false;
        }

        if (drag)
        {
            m_OnToolEnd.Invoke();
        }

        if(play_default_sound_on_drag_end)
            AudioManager.Instance.PlaySoundEffect("sound/swish3");
        
		BaseLevelViewController.GetInstance().StartRandom();

        // Stops the shared express_seq sequence held by GameData.
        GameData.GetInstance().express_seq.Kill();
        // Looping drag sounds end here, while the one-shot end sound plays when the return tween
        // starts.
        StopSounds();

    }

    /// <summary>
    /// Unlike HideTips, this slides draggingTip back off to the right by its width and leaves it
    /// active. The draggingTips entries are deactivated.
    /// </summary>
    public void HideDraggingTip()
    {
        if (draggingTip)
        {
            var tipRect = draggingTip.GetComponent<RectTransform>();
            if (tipRect)
            {
                var width = tipRect.rect.width;
                tipRect.DOLocalMoveX(width, 0.5f);
            }
        }
        if (draggingTips != null)
        {
            foreach (var item in draggingTips)
            {
                if (item)
                {
                    item.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Safe to call repeatedly, because each GUID is cleared after it is stopped.
    /// </summary>
    public void StopSounds()
    {
        if (!string.IsNullOrEmpty(m_dragingToolSoundId))
        {
            AudioManager.Instance.StopMusicByGUID(m_dragingToolSoundId);
            m_dragingToolSoundId = null;
        }
        if (!string.IsNullOrEmpty(m_dragingToolVoiceId))
        {
            AudioManager.Instance.StopMusicByGUID(m_dragingToolVoiceId);
            m_dragingToolVoiceId = null;
        }
    }

    protected virtual void OnDragToolTweenStart(UGUIDrag drag)
    {
        if (endDragSound)
        {
            AudioManager.Instance.PlaySoundEffect(endDragSound);
        }
        else if (!string.IsNullOrEmpty(endDragSoundPath))
        {
            AudioManager.Instance.PlaySoundEffect(endDragSoundPath);
        }
    }
    /// <summary>
    /// Ends the drag cycle. The sprite and bottom image are restored, raycasts are allowed again,
    /// and onToolTweenEnd fires.
    /// </summary>
    protected virtual void OnDragToolTweenOver(UGUIDrag drag)
    {
        if (tool_used_sprite)
        {
            tool_default_Image.sprite = m_tool_default_sprite;
            tool_default_Image.SetNativeSize();
        }
        if (tool_bottom_img)
        {
            tool_bottom_img.DOFade(1, 0.5f);
        }

        m_isDragTool = false;
        m_OnToolTweenEnd.Invoke();
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        // A locked tool only handles its lock and always returns, so no click animation or click
        // event runs. The button sound plays even if the sprite matches neither branch.
        if (m_lockImg != null && lockType != LockType.None)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            if (lockType == LockType.Video && m_lockImg.sprite == adUnlockSprite)
            {
                ShowVideoAlert();
            }
            else if (lockType == LockType.Iap && m_lockImg.sprite == iapUnlockSprite)
            {
                // The IAP popup opens only for a real click, not at the end of a drag.
                if (!eventData.dragging)
                {
                    ShowIapPopUp();
                }
            }
            return;
        }
        // A drag that barely moved still counts as a click: the last delta must be under 1.1 px
        // and the total distance from the press under 12 px. For example, 8 px of total travel
        // with a last delta of 0.5 counts.
        if (
            (!eventData.dragging)
            ||
            (eventData.delta.magnitude < 1.1f && Vector2.Distance(eventData.pressPosition, eventData.position) < 12)
            )
        {
            if (m_drag && m_drag.enabled && enableClickAnim)
            {
                PlayJumpAnim();
            }

            if (clickToolSound)
            {
                AudioManager.Instance.PlayMusic(clickToolSound);
            }
            else if (!string.IsNullOrEmpty(clickToolSoundPath))
            {
                AudioManager.Instance.PlayMusic(clickToolSoundPath);
            }

            OnClickTool();
        }

        // The PageView gets an end-drag here too, so a page that was nudged by the press can
        // settle.
        if (m_pageView)
        {
            m_pageView.OnEndDrag(eventData);
        }
    }

    /// <summary>
    /// Set by OnBeginDrag and cleared by OnEndDrag and SetDragEnable(false). OnDrag ignores events
    /// while it is false.
    /// </summary>
    protected bool m_isDown = false;

    public virtual void OnDrag(PointerEventData eventData)
    {
        if (!m_isDown)
        {
            return;
        }
        m_isDragTool = false;
        if (!m_drag)
        {
            if (m_pageView)
            {
                m_pageView.OnDrag(eventData);
            }
            return;
        }

        // While the tool's own drag is not active, the movement is forwarded so the page scrolls
        // instead.
        if (!m_drag.isDragging && m_pageView)
        {
            m_pageView.OnDrag(eventData);
        }
        m_isDragTool = m_drag.isDragging;
    }
    public virtual void OnBeginDrag(PointerEventData eventData)
    {
        // Guards against a second begin before the matching end, so the PageView sees one begin
        // per gesture.
        if (m_isDown)
        {
            return;
        }
        m_isDown = true;
        if (m_pageView)
        {
            m_pageView.OnBeginDrag(eventData);
        }
    }
    public virtual void OnEndDrag(PointerEventData eventData)
    {
        if (m_pageView)
        {
            // If the tool itself was dragged, the page snaps back to its current page. Otherwise
            // the PageView finishes its own swipe.
            if (m_isDragTool)
            {
                m_pageView.GotoPage(m_pageView.currentPage, true);
            }
            else
            {
                m_pageView.OnEndDrag(eventData);
            }
        }
        m_isDown = false;
    }

    protected virtual void OnClickTool()
    {
        m_OnToolClick.Invoke();
    }

    /// <summary>
    /// Disables the drag component and this behaviour for the 0.4 s bounce. The image moves in four
    /// 0.1 s steps; for example, with base Y 0 and jumpHeight 25 it goes 25, 0, 12.5, 0.
    /// </summary>
    public virtual void PlayJumpAnim()
    {
        if (m_drag)
        {
            m_drag.enabled = false;
        }
        this.enabled = false;
        var seq = DOTween.Sequence();
        float originY = m_cacheDefaultPos.y;

        seq.Append(tool_default_Image.rectTransform.DOAnchorPosY(originY + jumpHeight, 0.1f));
        seq.Append(tool_default_Image.rectTransform.DOAnchorPosY(originY, 0.1f));
        seq.Append(tool_default_Image.rectTransform.DOAnchorPosY(originY + jumpHeight * 0.5f, 0.1f));
        seq.Append(tool_default_Image.rectTransform.DOAnchorPosY(originY, 0.1f));
        // When the drag needs a reset, it comes back on unless a lock image exists; otherwise it
        // stays off. Without a drag component, touch-scale follows whether a lock image exists.
        seq.OnComplete(() =>
        {
            if (m_drag)
            {
                if (m_drag.needDragReset)
                {
                    if(lockImg)
                    {
                        m_drag.enabled = false;
                        if (m_uiTouchScale)
                        {
                            m_uiTouchScale.enabled = false;
                        }
                    }
                    else
                    {
                        m_drag.enabled = true;
                    }
                    if (m_uiTouchScale)
                    {
                        m_uiTouchScale.enabled = true;
                    }
                }
                else
                {
                    m_drag.enabled = false;
                }
            }
            else if(lockImg)
            {
                if (m_uiTouchScale)
                {
                    m_uiTouchScale.enabled = false;
                }
            }
            else
            {
                if (m_uiTouchScale)
                {
                    m_uiTouchScale.enabled = true;
                }
            }
            this.enabled = true;
        });
        seq.Play();

        // The bottom image flickers between alpha 0.2 and 1 twice, matching the 0.4 s jump.
        if (tool_bottom_img)
        {
            var seq2 = DOTween.Sequence();
            seq2.Append(tool_bottom_img.DOFade(0.2f, 0.1f));
            seq2.Append(tool_bottom_img.DOFade(1, 0.1f));
            seq2.Append(tool_bottom_img.DOFade(0.2f, 0.1f));
            seq2.Append(tool_bottom_img.DOFade(1, 0.1f));
            seq2.Play();
        }
    }

    /// <summary>
    /// Kills running tweens, lifts the image by jumpHeight, swings to +rotateAngle in 0.25 s, then
    /// loops forever between -angle and +angle. With an angle of 15 it sweeps from 15 to -15 every
    /// 0.5 s until ResetAnim kills it.
    /// </summary>
    public virtual void PlayRotateAnim()
    {
        tool_default_Image.rectTransform.DOKill();
        tool_default_Image.rectTransform.DOAnchorPosY(m_cacheDefaultPos.y + jumpHeight, 0.5f);
        tool_default_Image.rectTransform.DOLocalRotate(new Vector3(0, 0, rotateAngle), 0.25f).OnComplete(() => {
            tool_default_Image.rectTransform.DOLocalRotate(new Vector3(0, 0, -rotateAngle), 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        });

        if (tool_bottom_img)
        {
            tool_bottom_img.DOKill();
            tool_bottom_img.DOFade(0, 0.5f);
        }
    }

    /// <summary>
    /// Tweens back to the pose cached in Start. Restoring the cached scale also undoes any edge
    /// flip.
    /// </summary>
    public virtual void ResetAnim()
    {
        if (tool_default_Image)
        {
            tool_default_Image.rectTransform.DOKill();
            tool_default_Image.rectTransform.DOAnchorPos(m_cacheDefaultPos, 0.5f);
            tool_default_Image.rectTransform.DOLocalRotate(m_cacheDefaultRotate, 0.25f);
            tool_default_Image.rectTransform.DOScale(m_cacheToolScale, 0.5f);
        }
        if (tool_bottom_img)
        {
            tool_bottom_img.DOKill();
            tool_bottom_img.DOFade(1, 0.5f);
        }
    }

    public virtual void SetTouchEnable(bool value)
    {
        // Requires a Graphic on this object, since the GetComponent result is used without a
        // check.
        GetComponent<Graphic>().raycastTarget = value;
    }
    public bool GetTouchEnable()
    {
        return GetComponent<Graphic>().raycastTarget;
    }
    public virtual void SetDragEnable(bool value)
    {
        // Uses canDrag rather than enabled, so the enabled state set by the lock logic is left
        // alone.
        if (!value)
        {
            if (m_drag)
            {
                m_drag.canDrag = false;
            }
            m_isDown = false;
        }
        else
        {
            if (m_drag)
            {
                // Clears m_isDragTool so raycasts reach the tool again, and turns raycasting on
                // for the drag's Graphic.
                m_isDragTool = false;
                m_drag.canDrag = true;
                m_drag.GetComponent<Graphic>().raycastTarget = true;
            }
        }
    }

    protected bool m_isDragTool = false;
    int m_VoiceTime = 0;
    protected bool is_complete = false;

    /// <summary>
    /// Returning false while the tool is being dragged or returning lets pointer hits pass through
    /// it to whatever lies beneath.
    /// </summary>
    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        return !m_isDragTool;
    }

    public virtual void CompleteAction()
    {
    }
    public void CancelDrag()
    {
        // Assumes m_drag exists. Disabling drag before BackPosition also clears m_isDown for the
        // interrupted gesture.
        if (m_drag.isDragging)
        {
            SetDragEnable(false);
            m_drag.BackPosition();
        }
    }

    protected Vector3 m_originPos;

    /// <summary>
    /// Removes the handlers added in Start, so the drag component does not call into a destroyed
    /// tool.
    /// </summary>
    protected virtual void OnDestroy()
    {
        if (m_drag)
        {
            m_drag.DragValidCheckEvent -= DragValidCheck;
            m_drag.OnBeginDragAction -= OnDragToolBegin;
            m_drag.OnEndDragAction -= OnDragToolEnd;
            m_drag.OnDragAction -= OnDragTool;
            m_drag.OnTweenOverAction -= OnDragToolTweenOver;
            m_drag.OnTweenStartAction -= OnDragToolTweenStart;
        }
    }

    /// <summary>
    /// Parented either to this tool or to the group's parent, depending on groupId.
    /// </summary>
    protected Image m_lockImg;
    BaseTool m_groupTool;
}
