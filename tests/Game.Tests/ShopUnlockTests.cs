/*
 * Covers store and unlock flows: the full IapPopUp or the MiniIapPopup opened from level UI, home,
 * locked tools and icons, the locked-scene overlay, each product bought through the simulated
 * store plugin, restore, and rewarded-video unlocks. The constructor sets the four product ids
 * before each test. Helpers press buttons through onClick, tap through IPointerClickHandler, read
 * a greyed button, simulate a paid purchase and record Messenger events. Tests assert on greyed
 * buttons, lock images, Log lines and UnlockManager state read after Player.Clear.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ShopUnlockTests : GameTest
{
    /// <summary>
    /// xUnit makes a new instance for each test, so these ids are set before every test; the
    /// "Store:" log lines and Buy calls use them.
    /// </summary>
    public ShopUnlockTests()
    {
        // The store ids the launch sets.
        UnlockManager.full_version = "full_version";
        UnlockManager.all_content = "all_content";
        UnlockManager.all_level = "all_level";
        UnlockManager.no_ads = "no_ads";
    }

    static IapPopUp Shop() => Canvas.GetComponentInChildren<IapPopUp>();

    static void Press(Component c) => c.GetComponent<Button>().onClick.Invoke();

    /// <summary>
    /// Calls the click handler directly; the component must implement IPointerClickHandler or the
    /// cast throws.
    /// </summary>
    static void Tap(Component c) => ((IPointerClickHandler)c).OnPointerClick(new PointerEventData(EventSystem.current));

    /// <summary>
    /// A button counts as greyed only when it is disabled and its Image color equals Color.gray
    /// exactly.
    /// </summary>
    static bool Grey(Button b) => !b.enabled && b.GetComponent<Image>().color.Equals(Color.gray);

    static void Buy(string id) => PluginManager.Instance.iapPlugin.SimulatePurchaseSuccess(id);

    /// <summary>
    /// Each listed event appends its name when it fires, so the list shows the order and any
    /// repeats; S5 compares it with Distinct.
    /// </summary>
    static List<string> Sent(params string[] events)
    {
        var sent = new List<string>();
        foreach (string e in events) Messenger.AddListener(e, () => sent.Add(e));
        return sent;
    }

    /// <summary>
    /// A tool is an Image with a BaseTool carrying id, lock type, shop type and both lock sprites
    /// from Resources.
    /// </summary>
    static BaseTool Tool(string id, BaseTool.LockType type, IapPopUp.IapShopType shop, Transform parent)
    {
        BaseTool tool = Make<Image>(id, parent).gameObject.AddComponent<BaseTool>();
        tool.id = id;
        tool.lockType = type;
        tool.iapShopType = shop;
        tool.adUnlockSprite = Resources.Load<Sprite>("UI/lock_video");
        tool.iapUnlockSprite = Resources.Load<Sprite>("UI/lock_iap");
        return tool;
    }

    [Fact]
    public void S4_ShopOpensFromLevelUIAndLevelPopUpWithOwnedItemsGreyed()
    {
        // With all content already owned, only the all-content button is greyed when the shop
        // opens.
        UnlockManager.instance.SaveUnlockAllContent();
        Level02();
        Transform canvas = Canvas;
        Make<CommUIButtonController>("btnStore", canvas).OnClickStore();
        Run(1.5f);
        IapPopUp shop = Shop();
        Assert.Equal("IapPopUp(Clone)", shop.name);
        Assert.Equal(shop.loadedSprite["comm/store/Bg.png"], shop.bg.sprite);
        Assert.True(Grey(shop.btnAllContent));
        Assert.False(Grey(shop.btnFullVersion) || Grey(shop.btnAllLevel) || Grey(shop.btnNoAds));
        Press(shop.transform.Find("container/btnClose"));
        Run(1.5f);
        Assert.False(Shop());

        BasePopUp.Show<LevelPopUp>("LevelPopUp");
        Run(2f);
        Press(canvas.GetComponentInChildren<LevelPopUp>().storeBtn);
        Run(1.5f);
        Assert.False(canvas.GetComponentInChildren<LevelPopUp>());
        // Opened from the LevelPopUp, the shop sits at x 35. That pop-up closes while the shop is
        // up and comes back when it closes.
        Assert.Equal(35, Shop().transform.localPosition.x);
        Press(Shop().transform.Find("container/btnClose"));
        Run(1.5f);
        Assert.False(Shop());
        Assert.True(canvas.GetComponentInChildren<LevelPopUp>());
    }

    [Fact]
    public void S5_FullVersionUnlocksEverythingOnlyWhenPaid()
    {
        HomeManager home = MakeHome();
        Run(3f);
        home.OnClickShop();
        Run(1.5f);
        IapPopUp shop = Shop();
        List<string> sent = Sent(GameManager.EVENT_UNLOCK_CONTENT, GameManager.EVENT_UNLOCK_LEVEL, GameManager.EVENT_UNLOCK_NOADS, GameManager.EVENT_UNLOCK_FULL);
        // Pressing without paying only logs "not paid": nothing unlocks and no event is sent.
        Press(shop.btnFullVersion);
        Assert.Contains("Store: purchase full_version (PRODUCT) not paid", Log);
        Assert.False(UnlockManager.instance.GetUnlockFullVersion() || PluginManager.Instance.IsAdRemovedByIAP);
        Assert.Empty(sent);

        Buy(UnlockManager.full_version);
        // A paid full version greys all four buttons, sends all four unlock events, hides the home
        // shop button and closes the shop 1.5 seconds later.
        Assert.True(Grey(shop.btnFullVersion) && Grey(shop.btnAllLevel) && Grey(shop.btnAllContent) && Grey(shop.btnNoAds));
        Assert.Equal(new[] { "event_unlock_content", "event_unlock_level", "event_unlock_noAds", "event_unlock_full" }, sent.Distinct());
        Assert.False(home.shopBtn.gameObject.activeSelf);
        Run(1.5f);
        Assert.False(Shop());
        Player.Clear();
        Assert.True(UnlockManager.instance.GetUnlockFullVersion() && PluginManager.Instance.IsAdRemovedByIAP);
    }

    [Fact]
    public void S6_AllLevelsUnlocksTheLevelButtonsWhenPaid()
    {
        GameData.GetInstance().HasShowStory = true;
        Transform canvas = LoadScene("SelectScene").transform;
        SelectManager select = Make<SelectManager>("SelectManager");
        select.preLoadTextures = new[] { "Lv3/sofa.png", "select/1.png" }
            .Select(p => new BasePageManager.Asset { path = p, type = BasePageManager.AssetType.Sprite }).ToArray();
        select.bg = Make<SpriteRenderer>("bg");
        select.left_model = Make<Transform>("left");
        select.right_model = Make<Transform>("right");
        BaseTool level2 = Tool("Level02", BaseTool.LockType.Video, IapPopUp.IapShopType.Full_Level, canvas);
        select.btns = new[] { level2.GetComponent<RectTransform>() };
        Make<CommUIButtonController>("btnStore", canvas).OnClickStore();
        Run(1.5f);
        // The Video-locked level button shows a lock image until all levels are paid for.
        Assert.NotNull(level2.lockImg);

        IapPopUp shop = Shop();
        Buy(UnlockManager.all_level);
        Assert.Null(level2.lockImg);
        Assert.True(Grey(shop.btnAllLevel));
        Assert.False(Grey(shop.btnAllContent));
        Run(1.5f);
        // Unlike the full version, this purchase leaves the shop open. The saved state also marks
        // Level04Scene unlocked.
        Assert.True(Shop());
        Player.Clear();
        Assert.True(UnlockManager.instance.GetUnlockAllLevel() && UnlockManager.instance.GetMapSceneUnlockStatus("Level04Scene"));
    }

    [Fact]
    public void S7_AllDecorationsUnlocksTheLevelsDecorationToolsWhenPaid()
    {
        BaseLevelUIController ui = Level03().uiController;
        BaseTool cloth = Tool("lv03_colth_1_1", BaseTool.LockType.Video, IapPopUp.IapShopType.Full_Decora, Canvas);
        BaseTool seat = Tool("lv03_seat", BaseTool.LockType.Video, IapPopUp.IapShopType.Full_Level, Canvas);
        ui.all_tools = new[] { cloth.gameObject, seat.gameObject };
        Make<CommUIButtonController>("btnStore", Canvas).OnClickStore();
        Run(1.5f);
        IapPopUp shop = Shop();
        List<string> sent = Sent(GameManager.EVENT_UNLOCK_CONTENT, GameManager.EVENT_UNLOCK_LEVEL);
        Buy(UnlockManager.all_content);
        // Only the content event fires. The Full_Decora tool loses its lock while the Full_Level
        // seat keeps it.
        Assert.Equal(new[] { "event_unlock_content" }, sent);
        Assert.Null(cloth.lockImg);
        Assert.NotNull(seat.lockImg);
        Assert.True(Grey(shop.btnAllContent));
        Player.Clear();
        Assert.True(UnlockManager.instance.GetUnlockAllContent());
        Assert.True(UnlockManager.instance.GetToolUnlockStatus(cloth) && !UnlockManager.instance.GetToolUnlockStatus(seat));
    }

    [Fact]
    public void S8_NoAdsTurnsAdsOffAndRelaysHomeWhenPaid()
    {
        HomeManager home = MakeHome();
        Run(3f);
        Assert.Contains("Module: babycare_home (ads shown)", Log);
        // With ads shown, the first upRectTRan sits at y 180; after no-ads is bought it moves to
        // 80.
        Assert.Equal(180, home.upRectTRan[0].anchoredPosition.y, 2);
        home.OnClickShop();
        Run(1.5f);
        IapPopUp shop = Shop();
        Buy(UnlockManager.no_ads);
        Assert.True(Grey(shop.btnNoAds));
        Assert.False(Grey(shop.btnFullVersion));
        Run(1f);
        Assert.Equal(80, home.upRectTRan[0].anchoredPosition.y, 2);
        Player.Clear();
        Assert.True(PluginManager.Instance.IsAdRemovedByIAP && UnlockManager.instance.IsUnlockAds());
    }

    [Fact]
    public void S9_RestoreReappliesWhatTheStoreHoldsAsBought()
    {
        HomeManager home = MakeHome();
        Run(3f);
        Buy(UnlockManager.all_level);
        Buy(UnlockManager.no_ads);
        // Buys made before the shop opens are not applied, so both flags are still false until
        // restore.
        Assert.False(UnlockManager.instance.GetUnlockAllLevel() || PluginManager.Instance.IsAdRemovedByIAP);
        home.OnClickShop();
        Run(1.5f);
        IapPopUp shop = Shop();
        Press(shop.btnRestore);
        // Restore reports two owned products and applies just those: levels and no-ads, not
        // content or full version.
        Assert.Contains("Store: restore, owned 2", Log);
        Assert.True(UnlockManager.instance.GetUnlockAllLevel() && PluginManager.Instance.IsAdRemovedByIAP);
        Assert.False(UnlockManager.instance.GetUnlockAllContent() || UnlockManager.instance.GetUnlockFullVersion());
        Assert.True(Grey(shop.btnAllLevel) && Grey(shop.btnNoAds));
        Assert.False(Grey(shop.btnAllContent));
    }

    [Fact]
    public void S10_VideoUnlocksAnIconOnlyWhenTheAdRewards()
    {
        Level02();
        ToolIconButton icon = Make<Image>("nappy_icon", Canvas).gameObject.AddComponent<ToolIconButton>();
        icon.id = "nappy_icon";
        icon.lockType = ToolIconButton.LockType.Video;
        icon.adUnlockSprite = Resources.Load<Sprite>("UI/lock_video");
        Run(0.1f);
        Tap(icon);
        Run(1.5f);
        IapPopUp mini = Shop();
        Assert.Equal("MiniIapPopup(Clone)", mini.name);
        Press(mini.btnVideo);
        // With no rewarded ad ready, pressing the video button only logs that.
        Assert.Contains("PluginManager: no rewarded ad ready", Log);

        PluginManager.Instance.SimulateRewardedAdReady();
        Press(mini.btnVideo);
        // Volume is 0 while the ad plays and back to 1 after the ad is removed. An ad given true
        // as its third argument leaves the icon locked and the mini shop open.
        Assert.Equal(0, AudioManager.Instance.volume);
        PluginManager.Instance.SimulateRewardedAd("video", 1, true);
        PluginManager.Instance.SimulateAdRemoved(AdType.REWARD);
        Run(1.5f);
        Assert.Equal(1, AudioManager.Instance.volume);
        Assert.True(mini);
        Assert.False(UnlockManager.instance.GetSideIconUnlockStatus(icon));

        PluginManager.Instance.SimulateRewardedAdReady();
        Press(mini.btnVideo);
        // With false the reward unlocks the icon: the lock image goes, an IconParticle and the
        // unlock sound appear, and the mini shop closes.
        PluginManager.Instance.SimulateRewardedAd("video", 1, false);
        Run(1.5f);
        Assert.False(mini);
        Assert.Null(icon.transform.Find("lockImg"));
        Assert.NotNull(icon.transform.Find("IconParticle(Clone)"));
        Assert.Contains("AudioManager: sound UI/KeyUnlock", Log);
        Assert.True(UnlockManager.instance.GetSideIconUnlockStatus(icon));
    }

    [Fact]
    public void S11_TapOnALockedToolOrIconOpensItsUnlockOffer()
    {
        Level02();
        Transform canvas = Canvas;
        BaseTool video = Tool("milk_video", BaseTool.LockType.Video, IapPopUp.IapShopType.Full_Decora, canvas);
        BaseTool iap = Tool("milk_iap", BaseTool.LockType.Iap, IapPopUp.IapShopType.Full_Level, canvas);
        ToolIconButton icon = Make<Image>("icon_iap", canvas).gameObject.AddComponent<ToolIconButton>();
        icon.lockType = ToolIconButton.LockType.Iap;
        icon.iapUnlockSprite = iap.iapUnlockSprite;
        bool used = false;
        video.onToolClick.AddListener(() => used = true);
        Run(0.1f);
        foreach (Component tapped in new Component[] { video, iap, icon })
        {
            Tap(tapped);
            Run(1.5f);
            IapPopUp shop = Shop();
            // The video-locked tool opens the mini shop for Full_Decora without the all-level
            // button. The Iap tool and the icon open the full shop.
            Assert.Equal(tapped == video ? "MiniIapPopup(Clone)" : "IapPopUp(Clone)", shop.name);
            if (tapped == video)
            {
                Assert.Equal(IapPopUp.IapShopType.Full_Decora, shop.shopType);
                Assert.False(shop.btnAllLevel.gameObject.activeSelf);
            }
            shop.Close();
            Run(1.5f);
        }
        // A tap on a locked tool opens the offer instead of firing the tool's click, and each tap
        // plays the common button sound once.
        Assert.False(used);
        Assert.Equal(3, Log.Split('\n').Count(l => l.Contains("sound UI/button_common")));
    }

    [Fact]
    public void S12_LockedSceneStaysCoveredUntilAllLevelsAreBought()
    {
        Level03(locked: true);
        Run(4f);
        ScenLockedController overlay = Canvas.GetComponentInChildren<ScenLockedController>();
        IapPopUp mini = Shop();
        // The locked Level03Scene is covered by an overlay, and a Full_Level mini shop opens on
        // its own.
        Assert.Equal("Level03Scene", overlay.unlockId);
        Assert.Equal(IapPopUp.IapShopType.Full_Level, mini.shopType);
        Press(mini.btnAllLevel);
        Run(1f);
        // Pressing the all-level button without paying leaves both overlay and shop in place; only
        // a paid purchase removes them.
        Assert.True(overlay && mini);

        Buy(UnlockManager.all_level);
        Run(2f);
        Assert.False(overlay || mini);
        Assert.True(UnlockManager.instance.GetMapSceneUnlockStatus("Level03Scene"));
    }

    [Fact]
    public void X1_RewardedVideoUnlocksALockedToolInALevel()
    {
        Level03();
        BaseTool tool = Tool("lv03_colth_2_1", BaseTool.LockType.Video, IapPopUp.IapShopType.Full_Decora, Canvas);
        Run(0.1f);
        Tap(tool);
        Run(1.5f);
        PluginManager.Instance.SimulateRewardedAdReady();
        Press(Shop().btnVideo);
        PluginManager.Instance.SimulateRewardedAd("video", 1, false);
        Run(1.2f);
        Assert.False(Shop());
        Assert.Null(tool.lockImg);
        // The rewarded video removes the lock image, closes the shop and starts the screen_shot
        // particle on the tool.
        Assert.True(tool.transform.Find("screen_shot(Clone)").GetComponent<Particle2DSystem>().IsPlaying);
        Player.Clear();
        Assert.True(UnlockManager.instance.GetToolUnlockStatus(tool));
    }
}
