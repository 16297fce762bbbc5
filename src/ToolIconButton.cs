/*
 * Makes a side-panel icon that can be locked behind a video or an in-app purchase. In Start,
 * UnlockManager decides whether a lock overlay is added and the attached Toggle disabled. While
 * locked, a click opens the matching popup. A video unlock calls OnUnlock, which saves the state,
 * removes the overlay and plays effects. Once unlocked, a click invokes onClickEvent directly, or
 * through the Toggle when one is present.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using DG.Tweening;

public class ToolIconButton : MonoBehaviour, IPointerClickHandler
{
    public enum LockType
    {
        None,
        Iap,
        Video
    }
    [Header("Unlock Setting")]
    public string id;
    public LockType lockType;
    public IapPopUp.IapShopType iapShopType = IapPopUp.IapShopType.Full_Decora;
    public Sprite iapUnlockSprite;
    public Sprite adUnlockSprite;
    public float lockImgScale = 1.0f;
    public Material unlockMat;
    public Vector2 lockImgPos;
    Toggle m_tg;
    /// <summary>
    /// Last seen Toggle state, so OnToggleChange can tell off-to-on changes apart.
    /// </summary>
    bool m_tg_default;
    Image m_lockImg;
    
    /// <summary>
    /// 设置挂在按钮上的函数
    /// </summary>
    [Header("Call Funtions")]
    [SerializeField]
    UnityEvent m_onClick = new UnityEvent();
    public UnityEvent onClickEvent { get { return m_onClick; } }
    
    void Start()
    {
        m_tg = GetComponent<Toggle>();
        if (m_tg)
        {
            m_tg.onValueChanged.AddListener(OnToggleChange);
            m_tg_default = m_tg.isOn;
        }

        if (lockType != LockType.None)
        {
            Sprite unlockSprite = lockType == LockType.Iap ? iapUnlockSprite : adUnlockSprite;
            if (!UnlockManager.instance.GetSideIconUnlockStatus(this))
            {
                GameObject go = new GameObject("lockImg");
                m_lockImg = go.AddComponent<Image>();
                // The overlay does not take raycasts, so clicks still reach this icon's
                // OnPointerClick.
                m_lockImg.raycastTarget = false;
                m_lockImg.sprite = unlockSprite;
                m_lockImg.material = unlockMat;
                m_lockImg.rectTransform.SetParent(transform);
                // A z of -0.01 puts the lock image just in front of the icon.
                m_lockImg.transform.localPosition = new Vector3(lockImgPos.x, lockImgPos.y, -0.01f);
                m_lockImg.transform.localScale = Vector3.one * lockImgScale;
                m_lockImg.SetNativeSize();
                if (m_tg) m_tg.interactable = false;
            }
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (m_lockImg != null && lockType != LockType.None)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            // The sprite is checked as well as the lock type, so the popup opens only while the
            // overlay shows the sprite for that type. Drags are ignored.
            if (lockType == LockType.Video && m_lockImg.sprite == adUnlockSprite)
            {
                if (!eventData.dragging)
                {
                    ShowVideoAlert();
                }
            }
            else if (lockType == LockType.Iap && m_lockImg.sprite == iapUnlockSprite)
            {
                if (!eventData.dragging)
                {
                    ShowIapPopUp();
                }
            }
        }
        else if (m_tg == null)
        {
            onClickEvent.Invoke();
        }
    }
    private void ShowVideoAlert()
    {
        IapPopUp  pu = BasePopUp.Show<IapPopUp>("MiniIapPopup");
        pu.shopType = iapShopType;
        // The video popup calls OnUnlock with this id once it succeeds.
        pu.SetVideoUnlockCallback(id, OnUnlock);
    }
    private void ShowIapPopUp()
    {
        Transform pop = Instantiate(Resources.Load<Transform>("IapPopUp"));
        pop.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        pop.localScale = Vector3.one;
        pop.localPosition = Vector3.zero;
    }

    private void OnUnlock()
    {
        Unlock();
        AudioManager.Instance.PlaySoundEffect("UI/KeyUnlock");
        Transform particle = Instantiate(Resources.Load<Transform>("IconParticle"));
        particle.transform.SetParent(transform);
        particle.transform.localScale = Vector3.one;
        particle.transform.localPosition = Vector3.zero;
        Destroy(particle.gameObject, 3);
        Sequence seq = DOTween.Sequence();
        // Both targets are read before the tween starts, so the scale goes from s to s+0.2 and
        // back to s (1.0 to 1.2 to 1.0), 0.2 s each.
        seq.Append(transform.DOScale(transform.localScale.x + 0.2f, 0.2f));
        seq.Append(transform.DOScale(transform.localScale.x, 0.2f));
        seq.Play();
    }
    /// <summary>
    /// Passing save=false unlocks the visuals only, without saving through UnlockManager.
    /// </summary>
    public void Unlock(bool save = true)
    {
        if (save) UnlockManager.instance.SaveSideIconUnlock(this);
        if (m_lockImg) Destroy(m_lockImg.gameObject);
        if (m_tg) m_tg.interactable = true;
        m_lockImg = null;
    }
    private void OnToggleChange(bool isOn)
    {
        // Fires only on a change to on, so turning the toggle off does not invoke the click event.
        if (isOn && m_tg_default != isOn)
        {
            onClickEvent.Invoke();
        }
        m_tg_default = isOn;
    }
}
