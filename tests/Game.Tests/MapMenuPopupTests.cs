/*
 * Drives the game's shared UI one scenario at a time: the map and level pop-ups, the SelectScene
 * menu, camera buttons, the home page and its quit confirm, the more-games bounce, gift boxes,
 * scroll arrows, the tip alert and the progress bar. Each test loads a scene, builds only the
 * components it needs with Make, and fires buttons by invoking onClick or calling the handler. It
 * then lets time pass with Run and asserts on scene names, sprites, positions and the Log. Helpers
 * find the pop-up by tag, click a button by path under a view and compare vectors within 0.01.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MapMenuPopupTests : GameTest
{
    static string Scene => SceneManager.GetActiveScene().name;

    /// <summary>
    /// FindGameObjectWithTag returns one object carrying the "PopUp" tag, so this only works with a
    /// single pop-up open.
    /// </summary>
    static T PopUp<T>() => GameObject.FindGameObjectWithTag("PopUp").GetComponent<T>();

    /// <summary>
    /// The path is relative to the view, for example "container/cha"; a missing child makes Find
    /// return null and the call throw.
    /// </summary>
    static void Click(Component view, string path) => view.transform.Find(path).GetComponent<Button>().onClick.Invoke();

    /// <summary>
    /// Passes when the vectors are less than 0.01 apart; the failure message prints both.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " != " + actual);

    [Fact]
    public void S20_MapButtonAsksFirstAndTheCommonMapButtonGoesStraightToSelectScene()
    {
        LoadScene("Level02Scene");
        // The common map button skips any pop-up and goes straight to SelectScene.
        Make<CommUIButtonController>("comm").OnClickMapButton();
        Run(3);
        Assert.Equal("SelectScene", Scene);

        Level02();
        var map = Make<MapBtnController>("map_btn");
        Run(1);
        map.OnClickMap();
        Run(1.5f);
        var pop = PopUp<MapPopUp>();
        // The pop-up's gou image must use the sprite it loaded from "UI/map/gou.png".
        Assert.Same(pop.loadedSprite["UI/map/gou.png"], pop.gou.sprite);
        Click(pop, "container/cha");
        Run(2);
        // Unity's bool conversion is false for a destroyed object, so this asserts the pop-up is
        // gone; cha keeps the player in Level02Scene.
        Assert.False(pop);
        Assert.Equal("Level02Scene", Scene);

        map.OnClickMap();
        Run(1.5f);
        // Confirming with gou leaves for SelectScene.
        Click(PopUp<MapPopUp>(), "container/gou");
        Run(3);
        Assert.Equal("SelectScene", Scene);
    }

    [Fact]
    public void S21_LevelPopUpRestartsTheLevelAndNextAsksForARatingOrGoesToTheMap()
    {
        var level = Level03();
        // The manager is tagged LevelManager; the again button's reset then disables the
        // needResetHideTools image, which is checked below.
        level.gameObject.tag = "LevelManager";
        var used = Make<Image>("used", Canvas);
        level.uiController.needResetHideTools = new[] { used.gameObject };
        Run(0.5f);

        var pop = BasePopUp.Show<LevelPopUp>("LevelPopUp"); // no game code opens it; the test plays the level end
        Run(3);
        // Level 3 shows title "3" and the next-button sprite.
        Assert.Same(pop.loadedSprite["comm/level/3.png"], pop.title.sprite);
        Assert.Same(pop.loadedSprite["comm/level/next.png"], pop.levelBtn.sprite);
        Click(pop, "container/again");
        Run(2);
        Assert.False(pop);
        Assert.False(used.enabled);

        // Its store button is S4's path (ShopUnlockTests). Next after every third level asks for a rating.
        pop = BasePopUp.Show<LevelPopUp>("LevelPopUp");
        Run(3);
        Click(pop, "container/next");
        Run(1.5f);
        Assert.False(pop);
        Assert.NotNull(PopUp<RateUsPopUp>());

        // From level 2, next goes to the map instead of a rating.
        Level02();
        pop = BasePopUp.Show<LevelPopUp>("LevelPopUp");
        Run(3);
        Click(pop, "container/next");
        Run(4.5f);
        Assert.Equal("SelectScene", Scene);
    }

    [Fact]
    public void S22_MenuFoldsOutInARowAndAColumnAndBack()
    {
        // The menu is built under SelectScene's root with its two buttons and the two containers
        // whose children fold out.
        var menu = Make<MenuController>("menu", LoadScene("SelectScene").transform);
        menu.normalBtn = Make<RectTransform>("normal", menu.transform);
        menu.expandBtn = Make<RectTransform>("expand", menu.transform);
        menu.virtical = Make<RectTransform>("virtical", menu.transform);
        menu.horical = Make<RectTransform>("horical", menu.transform);
        var rate = Make<RectTransform>("rate", menu.virtical);
        var shop = Make<RectTransform>("shop", menu.horical);
        var sound = Make<RectTransform>("sound", menu.horical);
        Run(0.1f);
        // Before expanding, the rate item and the expand button are both hidden.
        Assert.False(rate.gameObject.activeSelf || menu.expandBtn.gameObject.activeSelf);

        menu.ExpandMenu();
        Run(1);
        Assert.False(menu.normalBtn.gameObject.activeSelf);
        // Children of virtical move left in steps of 120, and children of horical move down in
        // steps of 120: shop to -120, sound to -240.
        Near(new Vector3(-120, 0, 0), rate.localPosition);
        Near(new Vector3(0, -120, 0), shop.localPosition);
        Near(new Vector3(0, -240, 0), sound.localPosition);

        menu.CloseMenu();
        Run(1);
        Assert.True(menu.normalBtn.gameObject.activeSelf);
        Assert.False(sound.gameObject.activeSelf);
        // Closing hides the items again and pulls them back to the origin.
        Near(Vector3.zero, sound.localPosition);

        // Every product bought on its own: the shop is left out and the column closes up.
        UnlockManager.instance.SaveUnlockAllContent();
        UnlockManager.instance.SaveUnlockAllLevel();
        PluginManager.Instance.IsAdRemovedByIAP = true;
        menu.ExpandMenu();
        Run(1);
        Assert.False(shop.gameObject.activeSelf);
        // With the shop hidden, sound takes the first slot at -120 instead of -240.
        Near(new Vector3(0, -120, 0), sound.localPosition);
    }

    [Fact]
    public void S23_CameraButtonsOpenThePhotoPopUp()
    {
        var canvas = LoadScene("Level01Scene").transform;
        // Both buttons open a PhotoPopUp; they are made outside the canvas, so the canvas holds
        // only the two pop-up clones.
        Make<CameraButtonController>("camera").OnClickButton();
        Make<CommUIButtonController>("comm").OnClickCameraButton();
        Run(0.1f);
        Assert.Equal(new[] { "PhotoPopUp(Clone)", "PhotoPopUp(Clone)" },
            Enumerable.Range(0, canvas.childCount).Select(i => canvas.GetChild(i).name));
        // The camera button sound is logged.
        Assert.Contains("sound UI/button_camera", Log);
    }

    /// <summary>
    /// Builds a HomePageManager with materials, a logo animator and six RawImage buttons, each with
    /// a Button. Preloads the jpg as a Sprite and the other files as Texture2D under "HomePage/".
    /// </summary>
    HomePageManager MakeHomePage()
    {
        LoadScene("HomePage");
        var home = Make<HomePageManager>("HomePageManager");
        // A 1x1 texture gives the logo material a starting texture that S25 checks is put back
        // after leaving.
        home.logoMat = new Material(null) { mainTexture = new Texture2D(1, 1) };
        home.startpageMat = new Material(null);
        home.logoAnimator = Make<Animator>("logo");
        RawImage Button(string name) { var b = Make<RawImage>(name); b.gameObject.AddComponent<Button>(); return b; }
        home.btnPrivacy = Button("privacy");
        home.btnReset = Button("reset");
        home.btnRateUs = Button("rate");
        home.btnPlay = Button("play");
        Make<Particle2DUGUI>("stars", home.btnPlay.transform);
        home.btnArrow = Button("arrow");
        home.btnStore = Button("store");
        home.bg = Make<SpriteRenderer>("bg");
        home.preLoadTextures = new[] { "LogoAnim_tex.png", "PRIVACY_POLICY.png", "RESET.png", "RATEUS2.png", "play2.png", "play3.png", "store.png", "startpage_girl.png", "startpage.jpg" }
            .Select(f => new BasePageManager.Asset { path = "HomePage/" + f, type = f.EndsWith("jpg") ? BasePageManager.AssetType.Sprite : BasePageManager.AssetType.Texture2D }).ToArray();
        return home;
    }

    [Fact]
    public void S24_BackAsksOnceThenQuitsOnYes()
    {
        MakeHomePage();
        Run(1);
        // Escape opens the quit confirm. A second Escape while it is open must not stack a second
        // one, so the canvas holds exactly one confirm.
        Player.PressKey(KeyCode.Escape);
        Run(1.5f);
        var confirm = ConfirmPopUpController.instance;
        Assert.Equal("Are you sure you want to quit this game?", confirm.txtInfo.text);
        Player.PressKey(KeyCode.Escape);
        Run(0.1f);
        var canvas = GameObject.Find("/Canvas").transform;
        Assert.Single(Enumerable.Range(0, canvas.childCount), i => canvas.GetChild(i).GetComponent<ConfirmPopUpController>());

        // No closes the confirm without quitting; a later Escape then Yes quits.
        Click(confirm, "container/btnNo");
        Run(2);
        Assert.False(confirm);
        Assert.False(Player.Quitted);

        Player.PressKey(KeyCode.Escape);
        Run(1.5f);
        Click(ConfirmPopUpController.instance, "container/btnYes");
        Run(2);
        Assert.True(Player.Quitted);
    }

    [Fact]
    public void S25_AlternateHomePlaysItsIntroThenPlayOpensTheStory()
    {
        var home = MakeHomePage();
        var logo = home.logoMat.mainTexture;
        Run(1);
        // After one second the play button and logo use the preloaded textures, the home module is
        // entered, and play is disabled while the intro runs.
        Assert.Same(BasePageManager.loadedTexture2D["HomePage/play2.png"], home.btnPlay.texture);
        Assert.Same(BasePageManager.loadedTexture2D["HomePage/LogoAnim_tex.png"], home.logoMat.mainTexture);
        Assert.Equal(new[] { "comb1.0_home" }, ModuleManager.Instance.EnteredModules);
        Assert.False(home.btnPlay.GetComponent<Button>().enabled);

        Run(8.5f);
        // By the end of the intro the logo animator is in "animation", the logo music is logged
        // and play is enabled.
        Assert.Equal("animation", home.logoAnimator.currentState);
        Assert.Contains("music Home/femalelogo0011", Log);
        Assert.True(home.btnPlay.GetComponent<Button>().enabled);

        home.OnClickPlay();
        Run(4);
        Assert.Equal("StoryPage", Scene);
        // Leaving for StoryPage restores the logo material's original texture. The loading screen
        // and the on-UI flag stay set until a StorySceneManager appears.
        Assert.Same(logo, home.logoMat.mainTexture);
        Assert.True(Loading.current && InputUtil.isOnUI);

        Make<StorySceneManager>("StorySceneManager");
        Run(1);
        Assert.False(Loading.current || InputUtil.isOnUI);
    }

    [Fact]
    public void S26_TapOnMoreGamesBouncesButNotOverTheUI()
    {
        LoadScene("HomeScene");
        var more = Make<MoreGameAnim>("more_game");
        more.gameObject.AddComponent<BoxCollider2D>();
        // The more-games collider sits at the world origin, so pressing at its screen point hits
        // it.
        var screen = Camera.main.WorldToScreenPoint(Vector3.zero);
        Player.SetPointer(screen, true);
        Run(0.2f);
        // 0.2 seconds in, the press has scaled it above 1.05, and by 0.5 seconds it is back at 1
        // with the common button sound.
        Assert.True(more.transform.localScale.x > 1.05f);
        Run(0.3f);
        Near(Vector3.one, more.transform.localScale);
        Assert.Contains("sound UI/button_common", Log);

        Player.SetPointer(screen, false);
        Run(0.1f);
        // The pointer is released first; a press while over the UI must leave the scale at 1.
        Player.PointerOverUI = true;
        Player.SetPointer(screen, true);
        Run(0.2f);
        Near(Vector3.one, more.transform.localScale);
    }

    [Fact]
    public void S27_PickingAGiftBoxSavesOneRewardThenGoesToTheMap()
    {
        LoadScene("Level01Scene");
        var gift = BasePopUp.Show<PresentPopupController>("PresentPopup");
        Run(2);
        Assert.True(gift.GetComponent<Animator>().enabled);
        gift.OnAnimComplete(); // the Animator's event at the end of the opening
        // Picking box2 disables box1's button and swaps box2 to its opened sprite.
        Click(gift, "container/box2");
        Assert.False(gift.box1.GetComponent<Button>().interactable);
        Assert.Same(gift.loadedSprite["comm/box/box2_1.png"], gift.box2.sprite);
        // The reward list is kept before the scene changes to SelectScene.
        var datas = gift.datas;

        Run(8);
        Assert.Equal("SelectScene", Scene);
        // Exactly one reward id unlocks an Iap-locked tool built with that id.
        Assert.Single(datas, d => UnlockManager.instance.GetToolUnlockStatus(LockedTool(d.id)));
    }

    /// <summary>
    /// Builds a bare BaseTool with the given id and Iap lock type, the form GetToolUnlockStatus is
    /// checked with.
    /// </summary>
    static BaseTool LockedTool(string id)
    {
        var tool = Make<BaseTool>(id);
        tool.id = id;
        tool.lockType = BaseTool.LockType.Iap;
        return tool;
    }

    [Fact]
    public void S28_ArrowsScrollTheWayTheyPoint()
    {
        LoadScene("SelectScene");
        var list = Make<ScrollRect>("list");
        list.verticalNormalizedPosition = 0.5f;
        Button Arrow(ScrollButtonController.Direction direction)
        {
            var arrow = Make<ScrollButtonController>(direction.ToString());
            arrow.scrollRect = list;
            arrow.direction = direction;
            return arrow.gameObject.AddComponent<Button>();
        }
        var up = Arrow(ScrollButtonController.Direction.TopBtn);
        var down = Arrow(ScrollButtonController.Direction.DownBtn);
        var right = Arrow(ScrollButtonController.Direction.RightBtn);
        Run(0.1f);

        up.onClick.Invoke();
        Run(0.5f);
        // Each click moves the scroll by 0.1: up takes 0.5 to 0.6, two downs take 0.6 to 0.4, and
        // right sets horizontal to 0.1.
        Assert.Equal(0.6f, list.verticalNormalizedPosition, 3);
        down.onClick.Invoke();
        Run(0.5f);
        down.onClick.Invoke();
        Run(0.5f);
        Assert.Equal(0.4f, list.verticalNormalizedPosition, 3);
        right.onClick.Invoke();
        Run(0.5f);
        Assert.Equal(0.1f, list.horizontalNormalizedPosition, 3);
    }

    [Fact]
    public void P7_TipAlertShowsTheTipAndOkCallsBackOnce()
    {
        LoadScene("Level01Scene");
        int called = 0;
        var tip = GameTipPopUpController.CreateAlert();
        tip.Show("Drag the sponge", () => called++);
        Run(0.6f);
        Assert.Equal("Drag the sponge", tip.word.text);
        // After 0.6 seconds the text is shown and the container has scaled up to 1.
        Near(Vector3.one, tip.container.localScale);

        // A double click on ok calls back only once, and the alert is destroyed.
        Click(tip, "container/ok");
        Click(tip, "container/ok");
        Run(0.5f);
        Assert.Equal(1, called);
        Assert.False(tip);
    }

    [Fact]
    public void P14_HeadAndFillFollowTheProgressWithinTheirBounds()
    {
        LoadScene("Level01Scene");
        var bar = Make<ProgressBar>("progress");
        bar.bar = Make<RectTransform>("head", bar.transform);
        bar.lights = Make<RectTransform>("lights", bar.transform);
        bar.probar = Make<RectTransform>("fill", bar.transform);
        // Lights start at x 270 so the sweep back to 270 can be checked.
        bar.lights.anchoredPosition = new Vector2(270, 0);

        bar.progress = 0.5f;
        Run(0.3f);
        // At progress 0.5 the head is at 167.5, half of 335 at progress 1, and the fill is 183.5,
        // half of 367. Lights jump to -270 and sweep back to 270 within 1.5 seconds.
        Assert.Equal(167.5f, bar.bar.anchoredPosition.x, 2);
        Assert.Equal(183.5f, bar.probar.sizeDelta.x, 2);
        Assert.Equal(-270f, bar.lights.anchoredPosition.x, 2);
        Run(1.5f);
        Assert.Equal(270f, bar.lights.anchoredPosition.x, 2);

        bar.progress = 2;
        Run(0.3f);
        // Progress above 1 is clamped to 1. At 0 the fill stays 30 wide rather than shrinking to
        // nothing.
        Assert.Equal(1f, bar.progress);
        Assert.Equal(335f, bar.bar.anchoredPosition.x, 2);
        Assert.Equal(367f, bar.probar.sizeDelta.x, 2);
        bar.progress = 0;
        Run(0.3f);
        Assert.Equal(30f, bar.probar.sizeDelta.x, 2);
    }
}
