/*
 * A store popup that sells the full version, all levels, all content and ad removal, and also
 * offers a rewarded video unlock. OnStart loads the button sprites from the base popup's
 * loadedSprite cache, subscribes to PluginManager's purchase events and greys out items already
 * owned. Click handlers check ownership and the network, then call the IAP plugin; in the editor
 * they unlock directly. Purchase and restore results come back as product ids, which go to the
 * Unlock methods: these save through UnlockManager, broadcast Messenger events, refresh the
 * buttons and may close the popup. OnDestroy removes every subscription added here.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class IapPopUp : BasePopUp
{
	/// <summary>
	/// Sets the layout: All shows every product and greys owned ones; Full_Decora hides the level
	/// button and Full_Level hides the content button. Any value other than All also loads the
	/// go-to-store sprite and closes the popup after an unlock.
	/// </summary>
	public enum IapShopType
	{
		All,
        Full_Level,
        Full_Decora
	}

	/// <summary>
	/// Assigned in Awake, so it points to the most recently woken popup.
	/// </summary>
	public static IapPopUp Instance;

	public IapShopType shopType;
    public Button btnFullVersion;
	public Button btnAllLevel;
	public Button btnAllContent;
	public Button btnStore;
	public Button btnNoAds;
	public Button btnRestore;
	public Button btnVideo;
	public Image bg;
	public Image bottomImg;
	public Image centerImg;
	public Image topImg;
    public Image miniShopBg;
    public Image miniMainShop;
	public Image miniLvAndDecoa;
    public Image miniPartTitle;
    /// <summary>
    /// Stays empty until SetVideoUnlockCallback is called, and OnClickVideo does nothing while it
    /// is empty.
    /// </summary>
    private string m_videoId;
    private Action callBack;
    /// <summary>
    /// Holds the volume saved before a rewarded ad mutes audio. The reward handler, the removal
    /// handler and OnUnlocked all restore it. OnStart overwrites the starting value of 1.
    /// </summary>
    float m_Vol=1;
    string m_Alert = "The rewarding ads is not avaliable,please check your network settings & try again later.";
    void Awake()
    {
        Instance = this;
    }
	/// <summary>
	/// Looks up the sprite by its path key in the same loadedSprite cache used in OnStart; the
	/// object must carry an Image.
	/// </summary>
	void loadSpriteUI ( GameObject obj, string url ) {
        Image image = obj.GetComponent<Image>();
        image.sprite = loadedSprite[ url ];
    }
    protected override void OnStart()
    {
        base.OnStart();
        // Subscribing here pairs with RemoveIapListener in OnDestroy, so store results reach this
        // popup only while it exists.
        AddIapListener();
        m_Vol = AudioManager.Instance.volume;
        if ( bg != null )
        {
            bg.sprite = loadedSprite["comm/store/Bg.png"];
        }
        if ( btnFullVersion != null )
        {
            loadSpriteUI ( btnFullVersion.gameObject, "comm/store/full_version.png" ) ;
        }
        if ( btnAllLevel != null )
        {
            loadSpriteUI ( btnAllLevel.gameObject, "comm/store/all_tools.png" );
        }
        if ( btnAllContent != null )
        {
            loadSpriteUI ( btnAllContent.gameObject, "comm/store/all_decorations.png" );
        }
        
        if ( btnNoAds != null )
        {
            loadSpriteUI ( btnNoAds.gameObject, "comm/store/no_ads.png" );
        }
        
        // Clears tweens targeting the button before Helper.PlayScale gets the values 1 and 1.03.
        // If the full version is already owned, InitBtns later kills tweens on this button's
        // transform.
        btnFullVersion.DOKill();
        Helper.PlayScale(btnFullVersion.transform as RectTransform, 1, 1.03f);

        // Reduced shop variants need the go-to-store button and the mini shop sprite, so
        // miniMainShop must be assigned in those prefabs.
        if ( shopType != IapShopType.All ) {
            if ( btnStore != null ) {
                loadSpriteUI( btnStore.gameObject, "comm/store/goStore.png" );
            }
            miniMainShop.sprite = loadedSprite["comm/store/MiniStore.png"];
        }

		// 声明适配公式
        float para = Helper.FloatP(0.8f,1);
        // Applies the same Helper.FloatP(0.8f, 1) value to x and y and leaves z at 1.
        transform.localScale = new Vector3(para,para,1);

        // This runs after PlayScale so that InitBtns can stop the full-version tween when that
        // item is already owned.
        InitBtns();
    }
	/// <summary>
	/// Tints the button and, when recur is set, every Image found by GetComponentsInChildren, which
	/// in Unity includes the button's own Image. Nothing here resets the color.
	/// </summary>
	void GrayBtn ( Button button, bool recur = true) {
        Image image = button.GetComponent<Image>();
        image.color = Color.gray;
        if ( recur ) {
            Image[] itImgs = button.GetComponentsInChildren<Image>();
            if ( itImgs.Length > 0) {
                foreach ( var item in  itImgs) {
                    item.color = Color.gray;
                }
            }
        }
    }
	/// <summary>
	/// Called from OnStart and after each unlock. It only disables, greys or hides buttons and
	/// never re-enables them, so the button state only moves toward locked-out.
	/// </summary>
	void InitBtns() {
		// 初始化各按钮的置灰状态
        bool bFull = UnlockManager.instance.GetUnlockFullVersion();
        // The `||` on bFull in each check below means that owning the full version greys every
        // button in the All layout.
        if ( bFull) {
            // This disables the Button component, not the popup, so clicks on it stop while the
            // popup's own enabled flag is unchanged.
            btnFullVersion.enabled = false;
            GrayBtn( btnFullVersion);
            btnFullVersion.transform.DOKill();
        }
        if ( shopType == IapShopType.All) {
            if ( bFull || UnlockManager.instance.GetUnlockAllLevel() ) {
                btnAllLevel.enabled = false;
                GrayBtn( btnAllLevel);
            }
            if ( bFull || UnlockManager.instance.GetUnlockAllContent() ) {
                btnAllContent.enabled = false;
                GrayBtn( btnAllContent);
            }
            if ( bFull || PluginManager.Instance.IsAdRemovedByIAP )
            {
                btnNoAds.enabled = false;
                GrayBtn( btnNoAds);
            }
        } else if ( shopType==IapShopType.Full_Decora ) {
            btnAllLevel.gameObject.SetActive(false);// 全级隐藏
        } else if ( shopType==IapShopType.Full_Level ) {
            btnAllContent.gameObject.SetActive(false);
        }
		
	}

	/// <summary>
	/// `enabled` here is this popup component's flag, not the button's. Only this handler closes
	/// the popup when the item is already owned.
	/// </summary>
	public void OnClickGetFullVersion()
    {
        if ( enabled ) {
            if ( Application.isEditor ) {
                UnlockedFullVersion ();
                return;
            }
            bool bFull = UnlockManager.instance.GetUnlockFullVersion();
            if ( bFull ) {
                PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
                Close();
                return;
            }
            if (PluginManager.netAvailable)
            {
                // The plugin reports the result through the events subscribed in AddIapListener,
                // and OnPurchaseSuccess then performs the unlock.
                PluginManager.Instance.iapPlugin.PurchaseById(UnlockManager.full_version, SkuType.PRODUCT);
                
            }
            else
            {
                PluginManager.Instance.internalSDk.popAlertDialog("Network is NOT available.");
            }
        }
    }

    public void OnClickGetAllContent()
    {
        if ( enabled ) {
            if ( Application.isEditor ) {
                UnlockAllContent ();
                return;
            }
            // Checks the full version before the single item, so a full-version owner sees the
            // "all items" message. The popup stays open in both cases.
            bool bFull = UnlockManager.instance.GetUnlockFullVersion();
            if ( bFull ) {
                PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
                return;
            }
            bool bAllContent = UnlockManager.instance.GetUnlockAllContent();
            if ( bAllContent) {
                PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased this item.");
                return;
            }
            if (PluginManager.netAvailable)
            {
                PluginManager.Instance.iapPlugin.PurchaseById(UnlockManager.all_content, SkuType.PRODUCT );
            }
            else
            {
                PluginManager.Instance.internalSDk.popAlertDialog("Network is NOT available.");
            }
        }
    }

    public void OnClickGetAllLevel()
    {
        if ( enabled ) {
            if ( Application.isEditor ) {
                UnlockAllLevel ();
                return;
            }
            bool bFull = UnlockManager.instance.GetUnlockFullVersion();
            if ( bFull ) {
                PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
                return;
            }
            bool bAllLevel = UnlockManager.instance.GetUnlockAllLevel();
            if ( bAllLevel) {
                PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased this item.");
                return;
            }
            if (PluginManager.netAvailable)
            {
                PluginManager.Instance.iapPlugin.PurchaseById(UnlockManager.all_level, SkuType.PRODUCT );
            }
            else
            {
                PluginManager.Instance.internalSDk.popAlertDialog("Network is NOT available.");
            }
        }
    }

    /// <summary>
    /// Ad-removal ownership is read from PluginManager.IsAdRemovedByIAP, not from UnlockManager.
    /// </summary>
    public void OnClickGetNoAds()
    {
        if ( enabled ) {
            if ( Application.isEditor ) {
                UnlockNoAds ();
                return;
            }
            bool bFull = UnlockManager.instance.GetUnlockFullVersion();
            if ( bFull ) {
                PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
                return;
            }
            if ( PluginManager.Instance.IsAdRemovedByIAP ) {
                PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased this item.");
                return;
            }
            if (PluginManager.netAvailable)
            {
                PluginManager.Instance.iapPlugin.PurchaseById(UnlockManager.no_ads, SkuType.PRODUCT );
            }
            else
            {
                PluginManager.Instance.internalSDk.popAlertDialog("Network is NOT available.");
            }
        }
    }

    /// <summary>
    /// This handler has no editor shortcut. Restored ids arrive through OnRestoreQuerySuccess.
    /// </summary>
    public void OnClickRestore()
    {
        if ( enabled ) {
            bool bFull = UnlockManager.instance.GetUnlockFullVersion();
            if ( bFull ) {
                PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
                return;
            }
            if (PluginManager.netAvailable)
            {
                PluginManager.Instance.iapPlugin.RestoreAllPurchases();
            }
            else
            {
                PluginManager.Instance.internalSDk.popAlertDialog("Network is NOT available.");
            }
        }
    }
    /// <summary>
    /// Must be called before OnClickVideo. The callback runs once, after the popup is destroyed,
    /// following a successful unlock.
    /// </summary>
    public void SetVideoUnlockCallback( string id,Action callBack)
    {
        this.callBack = callBack;
        m_videoId = id;
        
    }
	public void OnClickVideo()
    {
        if ( enabled && !string.IsNullOrEmpty(m_videoId) ) {
            if ( Application.isEditor ) {
                OnUnlocked();
                return;
            }
            if (PluginManager.netAvailable)
            { 
                // The handlers are subscribed and the volume is muted only when this call returns
                // true; when it returns false, the volume is left alone.
                if(PluginManager.Instance.ShowRewardAdOrShowCrossIfRewardNotReady())
                {
                    m_Vol=AudioManager.Instance.volume;
                    AudioManager.Instance.volume=0;
                    PluginManager.Instance.OnAdsRewardHandler += this.OnAdsRewardHandler;
                    PluginManager.Instance.OnAdsRemoveHandler+=this.OnAdsRemovedHandler;
                }
            }
            else
            {
                 PluginManager.Instance.internalSDk.popAlertDialog(m_Alert);
            }
        }
    }

    /// <summary>
    /// Unlocks unless the video was skipped, and unsubscribes only the reward handler; the
    /// removal handler still restores volume when the ad closes.
    /// </summary>
    private void OnAdsRewardHandler(string itemName, int amount, bool isSkipped)
    {
        PluginManager.Instance.OnAdsRewardHandler -= this.OnAdsRewardHandler;
        if (!isSkipped) OnUnlocked();
        AudioManager.Instance.volume=m_Vol;
    }
    /// <summary>
    /// Only the end of a reward ad unsubscribes and restores the volume; other ad types leave the
    /// subscription in place.
    /// </summary>
    private void OnAdsRemovedHandler ( AdType adType )
    {
        if(adType == AdType.REWARD )
        {
            PluginManager.Instance.OnAdsRemoveHandler-=this.OnAdsRemovedHandler;
            AudioManager.Instance.volume=m_Vol;
        }
    }
    /// <summary>
    /// Called from OnDestroy so that a late ad event does not reach a destroyed popup.
    /// </summary>
    void RemoveAllVideoListeners() {
        PluginManager.Instance.OnAdsRewardHandler -= this.OnAdsRewardHandler;
        PluginManager.Instance.OnAdsRemoveHandler-=this.OnAdsRemovedHandler;
    }
    /// <summary>
    /// Adds a close listener that destroys this popup and then runs the stored callback, clearing
    /// it so it runs once. The listener is registered before Close so that it is already in place
    /// when the close event fires.
    /// </summary>
    void OnUnlocked () {
        AudioManager.Instance.volume=m_Vol;
        onCloseEvent.AddListener(()=>{
			Destroy(this.gameObject);
            if ( callBack!=null ) {
                callBack();
            }
            callBack =null;
		});
		Close();
        
    }

    /// <summary>
    /// Closes this popup, and from its close event destroys it and opens a fresh IapPopUp with its
    /// x position set to 0. The new popup's shopType is whatever that prefab holds.
    /// </summary>
    public void OnClickStore()
    {
        if ( enabled ) {
            AudioManager.Instance.volume=m_Vol;
            onCloseEvent.AddListener(
                ()=>{
                    Destroy( this.gameObject);
                    IapPopUp iap = BasePopUp.Show<IapPopUp>("IapPopUp");
					RectTransform rt = iap.GetComponent<RectTransform>();
					Vector3 currentPos = rt.localPosition;
					rt.localPosition = new Vector3(0, currentPos.y, currentPos.z);
                }
            );
            
            Close();
        }
        
    }
    void AddIapListener()
    {
        PluginManager.Instance.OnPurchaseSuccessEvent += this.OnPurchaseSuccess;
        PluginManager.Instance.OnPurchaseFailedEvent += this.OnPurchaseFailed;
        PluginManager.Instance.OnRestoreFailedEvent += this.OnRestoreFailed;
        PluginManager.Instance.OnRestoreQuerySuccessEvent += this.OnRestoreQuerySuccess;
        PluginManager.Instance.OnPurchaseCancelledEvent += this.OnPurchaseCancelled;
        PluginManager.Instance.OnStartIapEvent += this.OnProductRequestBegin;
        PluginManager.Instance.OnEndIapEvent += this.OnProductRequestEnd;
        PluginManager.Instance.OnProductsNotReadyEvent += this.OnProductsNotReady;
    }
    void RemoveIapListener()
    {
        PluginManager.Instance.OnPurchaseSuccessEvent -= this.OnPurchaseSuccess;
        PluginManager.Instance.OnPurchaseFailedEvent -= this.OnPurchaseFailed;
        PluginManager.Instance.OnRestoreFailedEvent -= this.OnRestoreFailed;
        PluginManager.Instance.OnRestoreQuerySuccessEvent -= this.OnRestoreQuerySuccess;
        PluginManager.Instance.OnPurchaseCancelledEvent -= this.OnPurchaseCancelled;
        PluginManager.Instance.OnStartIapEvent -= this.OnProductRequestBegin;
        PluginManager.Instance.OnEndIapEvent -= this.OnProductRequestEnd;
        PluginManager.Instance.OnProductsNotReadyEvent -= this.OnProductsNotReady;
    }

    /// <summary>
    /// Ids that match none of the four products are ignored.
    /// </summary>
    private void OnPurchaseSuccess(string iapId)
    {
        if (iapId.Equals(UnlockManager.full_version))
        {
            UnlockedFullVersion();
        }
        else if (iapId.Equals(UnlockManager.all_content))
        {
            UnlockAllContent();
        }
        else if (iapId.Equals(UnlockManager.all_level))
        {
            UnlockAllLevel();
        }
        else if (iapId.Equals(UnlockManager.no_ads))
        {
            UnlockNoAds();
        }
    }
    /// <summary>
    /// No response: on a failed purchase the popup stays open and the buttons stay as they were.
    /// </summary>
    private void OnPurchaseFailed(string iapId)
    {
    }
    /// <summary>
    /// No response on cancel; the popup stays open.
    /// </summary>
    private void OnPurchaseCancelled(string iapId)
    {
    }
    /// <summary>
    /// No response on a failed restore.
    /// </summary>
    private void OnRestoreFailed(string iapId)
    {
    }
    /// <summary>
    /// A null or empty array does nothing. The loop stops at the full version, since
    /// UnlockedFullVersion dispatches the content, level and ad events itself. For example,
    /// [no_ads, full_version, all_level] runs UnlockNoAds and UnlockedFullVersion and never reaches
    /// all_level.
    /// </summary>
    private void OnRestoreQuerySuccess(string[] iapIds)
    {
        if (iapIds != null && iapIds.Length > 0)
        {
            for (int i = 0; i < iapIds.Length; ++i)
            {
                string iapId = iapIds[i];
                if (iapId.Equals(UnlockManager.full_version))
                {
                    UnlockedFullVersion();
                    break;
                }
                if (iapId.Equals(UnlockManager.all_content))
                {
                    UnlockAllContent();
                }
                else if (iapId.Equals(UnlockManager.all_level))
                {
                    UnlockAllLevel();
                }
                else if (iapId.Equals(UnlockManager.no_ads))
                {
                    UnlockNoAds();
                }
            }
        }
    }
    private void OnProductRequestBegin()
    {
        // Covers the UI while a store request is in progress. OnProductRequestEnd removes it,
        // passing 0.5f.
        BlockLayer.Show("BlockLayer");
    }
    private void OnProductRequestEnd()
    {
        BlockLayer.Remove(0.5f);
    }
    /// <summary>
    /// No response when products are not ready.
    /// </summary>
    private void OnProductsNotReady()
    {
    }
    private void UnlockedFullVersion()
    {
        // The guard means a second call, such as a purchase followed by a restore, skips saving
        // and broadcasting but still refreshes the buttons and may close the popup.
        if (!UnlockManager.instance.GetUnlockFullVersion())
        {
            UnlockManager.instance.SaveUnlockFullVersion();

            // The full version also marks ads removed and broadcasts the content, level, no-ads
            // and full events.
            PluginManager.Instance.IsAdRemovedByIAP = true;
            Messenger.DispatchEvent("event_unlock_content");
            Messenger.DispatchEvent("event_unlock_level");

            Messenger.DispatchEvent("event_unlock_noAds");
            Messenger.DispatchEvent("event_unlock_full");

            GamePageManager.GetInstance().CheckAllItemBuy();
        }
        InitBtns();
        // In a reduced shop where everything is now unlocked, Close is reached twice: here and
        // again below.
        if (shopType != IapShopType.All)
        {
			Close();
        }
        if (UnlockManager.instance.IsAllUnlock())
        {
            // Broadcasts event_unlock_full whenever everything is unlocked, even if the guarded
            // block above already sent it.
            Messenger.DispatchEvent("event_unlock_full");
            Close();
        }
    }

    private void UnlockAllContent()
    {
        if (!UnlockManager.instance.GetUnlockAllContent())
        {
            UnlockManager.instance.SaveUnlockAllContent();

            Messenger.DispatchEvent("event_unlock_content");
            GamePageManager.GetInstance().CheckAllItemBuy();
        }
        InitBtns();
        if (shopType != IapShopType.All)
        {
            Close();
        }
        if (UnlockManager.instance.IsAllUnlock())
        {
            Messenger.DispatchEvent("event_unlock_full");
            Close();
        }
    }

    private void UnlockAllLevel()
    {
        if (!UnlockManager.instance.GetUnlockAllLevel())
        {
            UnlockManager.instance.SaveUnlockAllLevel();

            Debug.Log("DispatchEvent~~~~Level~~~~~");

            Messenger.DispatchEvent("event_unlock_level");

            GamePageManager.GetInstance().CheckAllItemBuy();
        }
        InitBtns();

        if (shopType != IapShopType.All)
        {
            Close();
        }
        if (UnlockManager.instance.IsAllUnlock())
        {
            Messenger.DispatchEvent("event_unlock_full");
            Close();
        }
    }
    /// <summary>
    /// Unlike the other unlocks, this has no ownership guard, so each call dispatches
    /// event_unlock_noAds again. It also never closes a reduced shop unless everything is unlocked.
    /// </summary>
    private void UnlockNoAds()
    {
        PluginManager.Instance.IsAdRemovedByIAP = true;
        InitBtns();

        Messenger.DispatchEvent("event_unlock_noAds");

        GamePageManager.GetInstance().CheckAllItemBuy();

        if (UnlockManager.instance.IsAllUnlock())
        {
            Messenger.DispatchEvent("event_unlock_full");
            Close();
        }
    }
    protected override void OnDestroy()
	{
		base.OnDestroy();
		// Paired with AddIapListener in OnStart, and with the video subscriptions made in
		// OnClickVideo.
		RemoveIapListener();
        RemoveAllVideoListeners();
	}
}
