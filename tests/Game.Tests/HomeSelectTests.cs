/*
 * Tests of the home and level-select pages: the home intro and its buttons, ad pauses, the rate,
 * reset and confirm popups, the mute button, and the select page's story and level buttons. Each
 * test builds its page with GameTest's helpers or with MakeSelect and MakeSound here, then
 * advances time with Run. It then checks sprites, active states, the active scene, saved settings
 * and lines in Log. Popups are found under the current Canvas with Popup, and their buttons are
 * pressed by invoking onClick directly.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HomeSelectTests : GameTest
{
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void S2_HomeIntroLoadsArtEntersModuleAndShowsButtons(bool allBought)
    {
        // With all content and levels bought and ads removed, the intro should report no ads and
        // hide the shop. The assertions below cover both cases, with the expected value chosen by
        // allBought.
        if (allBought)
        {
            UnlockManager.instance.SaveUnlockAllContent();
            UnlockManager.instance.SaveUnlockAllLevel();
            PluginManager.Instance.IsAdRemovedByIAP = true;
        }
        HomeManager home = MakeHome();
        Assert.False(home.moreGameBtn.GetComponent<SpriteRenderer>().enabled);

        Run(3f);
        Assert.Equal(BasePageManager.loadedSprite["Home/title.png"], home.title.GetComponent<Image>().sprite);
        Assert.Equal(BasePageManager.loadedSprite["Home/dengzi.png"], home.chair.sprite);
        Assert.Equal(BasePageManager.loadedSprite["Home/zhuozi.png"], home.desk.sprite);
        Assert.True(home.bg.sprite && TextureCache.GetInstance().IsContains("bg/home_bg.png"));
        Assert.Contains("Module: babycare_home " + (allBought ? "(no ads)" : "(ads shown)"), Log);
        Assert.Equal(allBought, UnlockManager.instance.GetUnlockFullVersion());
        Assert.Equal(!allBought, home.shopBtn.gameObject.activeSelf);
        // The rate button ends at y 80 when everything is bought and 180 otherwise, while the
        // privacy button ends at -66 in both cases, each to two decimals.
        Assert.Equal(allBought ? 80 : 180, home.upRectTRan[0].anchoredPosition.y, 2);
        Assert.Equal(-66, home.fallRectTran[0].anchoredPosition.y, 2);
        Assert.True(home.btnPlay.activeSelf && home.moreGameBtn.GetComponent<SpriteRenderer>().enabled);
    }

    [Fact]
    public void S2_FullScreenAdFreezesThePageUntilItCloses()
    {
        HomeManager home = MakeHome();
        Run(3f);
        // A reward ad leaves time running, and a full-screen ad freezes it. The play press made
        // during the full ad brings no loading screen within 2 s.
        PluginManager.Instance.SimulateAdShown(AdType.REWARD);
        Assert.Equal(1f, Time.timeScale);
        PluginManager.Instance.SimulateAdShown(AdType.FULL);
        home.OnClickPlay();
        Run(2f);
        Assert.False(Loading.current);
        // Time stays at 0 after the reward ad closes, so the freeze comes from the full ad alone.
        // Once that ad closes, 1.1 s is enough for the loading screen, which S3 shows waits one
        // second.
        PluginManager.Instance.SimulateAdRemoved(AdType.REWARD);
        Assert.Equal(0f, Time.timeScale);
        PluginManager.Instance.SimulateAdRemoved(AdType.FULL);
        Run(1.1f);
        Assert.True(Loading.current);
    }

    [Fact]
    public void S3_PlayShowsLoadingThenSelectScene()
    {
        HomeManager home = MakeHome();
        Run(3f);
        home.OnClickPlay();
        Run(0.95f);
        Assert.False(Loading.current); // Helper.DelayCall's sequence waits its full second
        // 0.95 s plus 0.1 s passes the one-second delay. The loading screen appears while
        // HomeScene is still active, and SelectScene becomes active within three more seconds.
        Run(0.1f);
        Assert.Equal("Loading(Clone)", Loading.current.name);
        Assert.Equal("HomeScene", SceneManager.GetActiveScene().name);
        Run(3f);
        Assert.Equal("SelectScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void S13_RateSavesFlagAndAsksStoreWhyOpensOtherRateUs()
    {
        HomeManager home = MakeHome();
        Run(3f);
        home.OnClickRateus();
        Run(1.5f);
        RateUsPopUp rate = Popup<RateUsPopUp>();
        Assert.Equal(rate.loadedSprite["comm/rate/1.png"], rate.bg.sprite);
        Assert.False(UnlockManager.instance.GetRateused());
        // Pressing Rate saves the flag and logs the store request before the popup closes.
        Press(rate.btnRateus);
        Assert.True(UnlockManager.instance.GetRateused());
        Assert.Contains("Rate us: store rating page", Log);
        Run(1.5f);
        Assert.False(Popup<RateUsPopUp>());

        home.OnClickRateus();
        Run(1.5f);
        // Not Now on the first popup brings up OtherRateUs rather than simply closing.
        Press(Popup<RateUsPopUp>().btnNotNow);
        Run(1.5f);
        Assert.False(Popup<RateUsPopUp>());
        OtherRateUs other = Popup<OtherRateUs>();
        Assert.Equal(other.loadedSprite["comm/rate/2.png"], other.bg.sprite);
        Press(other.btnNotNow);
        Run(1.5f);
        Assert.False(Popup<OtherRateUs>());
        // Over both rounds only the Rate press logged a Rate us line; neither Not Now button did.
        Assert.Single(Log.Split('\n'), l => l.StartsWith("Rate us"));
    }

    [Fact]
    public void S14_PrivacyAndFacebookOpenTheirAddresses()
    {
        HomeManager home = MakeHome();
        // No time is run, because both addresses are logged at the click itself.
        home.OnClickPrivacy();
        home.OnClickFaceBook();
        Assert.Contains("OpenURL: https://example.com/privacy", Log);
        Assert.Contains("OpenURL: https://example.com/facebook", Log);
    }

    [Fact]
    public void S15_ResetPopUpYesClearsMapProgressKeepsPurchases()
    {
        UnlockManager.instance.SaveMapSceneUnlocked("Level02Scene");
        UnlockManager.instance.SaveUnlockAllContent();
        MakeSelect();
        Run(1f);
        // The reset button belongs to a menu made on the select scene's Canvas; on the popup, gou
        // is the yes button.
        Make<CommUIButtonController>("menu", GameObject.FindGameObjectWithTag("Canvas").transform).OnClickResetButton();
        Run(1.5f);
        ResetPopUp reset = Popup<ResetPopUp>();
        Assert.Equal(reset.loadedSprite["UI/map/gou.png"], reset.gou.sprite);
        Press(reset.gou);
        Run(1.5f);
        Assert.False(Popup<ResetPopUp>());
        // Yes clears the map unlocks while the bought-all-content flag stays.
        Assert.False(UnlockManager.instance.GetMapSceneUnlockStatus("Level02Scene"));
        Assert.True(UnlockManager.instance.GetUnlockAllContent());
    }

    [Fact]
    public void S15_ConfirmPopUpClearsProgressOnYesOnly()
    {
        UnlockManager.instance.SaveMapSceneUnlocked("Level02Scene");
        LoadScene("HomeScene");
        // Only the page's reset button is used; its intro needs art this job does not look up.
        HomePageManager page = Make<HomePageManager>("HomePageManager");
        page.enabled = false;
        // No first, then yes: the unlock survives the no round and is gone after the yes round.
        foreach (bool yes in new[] { false, true })
        {
            page.OnClickReset();
            ConfirmPopUpController confirm = ConfirmPopUpController.instance;
            Assert.Equal("Reset all progress?", confirm.txtInfo.text);
            Run(1.5f);
            Press(confirm.transform.Find(yes ? "container/btnYes" : "container/btnNo"));
            Run(1.5f);
            Assert.False(ConfirmPopUpController.instance);
            Assert.Equal(!yes, UnlockManager.instance.GetMapSceneUnlockStatus("Level02Scene"));
        }
    }

    [Fact]
    public void S16_MuteSetsVolumeAndIconAndIsRemembered()
    {
        SoundController sound = MakeSound();
        Run(0.1f);
        Assert.Equal(sound.normal_sprite, sound.GetComponent<Image>().sprite);
        sound.OnMux();
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(sound.mux_sound_sprite, sound.GetComponent<Image>().sprite);

        // Player.Clear drops the first page's objects while saved settings in the temporary folder
        // stay, so the second button starts showing the muted sprite.
        Player.Clear();
        sound = MakeSound();
        Run(0.1f);
        Assert.Equal(sound.mux_sound_sprite, sound.GetComponent<Image>().sprite);
        sound.OnMux();
        Assert.Equal(1f, AudioListener.volume);
        Assert.Equal(sound.normal_sprite, sound.GetComponent<Image>().sprite);
        // Unmuting saves 1 under audio; the default 0 passed to GetInt would show only if nothing
        // had been saved.
        Assert.Equal(1, PlayerPrefs.GetInt("audio", 0));
    }

    [Fact]
    public void S17_SelectIntroPlaysStoryOnceThenShowsButtons()
    {
        // The story is marked unseen so the select intro shows it, and MakeSelect(false) leaves
        // the flag as set here.
        GameData.GetInstance().HasShowStory = false;
        SelectManager select = MakeSelect(false);
        Run(2f);
        Assert.Contains("Module: babycare_map (no ads)", Log);
        Assert.Equal(BasePageManager.loadedSprite["Lv3/sofa.png"], select.bg.sprite);
        Assert.Equal(BasePageManager.loadedSprite["select/4.png"], select.btns[3].GetComponent<Image>().sprite);
        StoryBoardPopup story = Popup<StoryBoardPopup>();
        Assert.Equal(story.loadedSprite["bg/story.png"], story.bg.sprite);
        Assert.Contains("AudioManager: music vo/MC/Opening", Log);
        // The level buttons stay at zero scale while the story plays and have grown past 0.7
        // within 12 s.
        Assert.Equal(Vector3.zero, select.btns[0].localScale);

        Run(12f);
        Assert.False(Popup<StoryBoardPopup>());
        Assert.All(select.btns, b => Assert.True(b.localScale.x > 0.7f));

        // The page is built again with the flag untouched and no story comes, so the first showing
        // marked it seen.
        select = MakeSelect(false);
        Run(5f);
        Assert.False(Popup<StoryBoardPopup>());
        Assert.All(select.btns, b => Assert.True(b.localScale.x > 0.7f));
    }

    [Fact]
    public void S18_ChoosingALevelLoadsItsScene()
    {
        SelectManager select = MakeSelect();
        Run(1f);
        // Index 3 selects Level03Scene. Its voice line plays, and every level button's Button is
        // disabled at once.
        select.OnClickLevel(3);
        Assert.Contains("AudioManager: sound vo/select/03", Log);
        Assert.All(select.btns, b => Assert.False(b.GetComponent<Button>().enabled));
        // There is still no loading screen 2.5 s after the click, and Level03Scene is active 3 s
        // later.
        Run(2.5f);
        Assert.False(Loading.current);
        Run(3f);
        Assert.Equal("Level03Scene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void S19_BackAndHomeButtonsLoadHomeScene()
    {
        SelectManager select = MakeSelect();
        Run(1f);
        select.OnClickBack();
        Run(3f);
        Assert.Equal("HomeScene", SceneManager.GetActiveScene().name);
        // The loading screen left from the first trip is removed and given a second before the
        // second part starts.
        Loading.current.Remove();
        Run(1f);

        // The home button is tested from Level02Scene, with a menu made on that scene's Canvas.
        Transform canvas = LoadScene("Level02Scene").transform;
        Make<CommUIButtonController>("btnHome", canvas).OnClickHomeButton();
        Run(2f);
        Assert.Equal("HomeScene", SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Gives null when no such popup is under the current Canvas, which the assertions treat as
    /// closed.
    /// </summary>
    static T Popup<T>() where T : Component => GameObject.FindGameObjectWithTag("Canvas").GetComponentInChildren<T>();

    /// <summary>
    /// Calls the Button's onClick listeners directly, without any pointer event.
    /// </summary>
    static void Press(Component c) => c.GetComponent<Button>().onClick.Invoke();

    static SelectManager MakeSelect(bool storySeen = true)
    {
        // storySeen true marks the story seen so the intro goes straight to the buttons; false
        // leaves the flag as it is.
        if (storySeen) GameData.GetInstance().HasShowStory = true;
        Transform canvas = LoadScene("SelectScene").transform;
        SelectManager select = Make<SelectManager>("SelectManager");
        select.preLoadTextures = Assets("Lv3/sofa.png", "select/1.png", "select/2.png", "select/3.png", "select/4.png");
        select.bg = Make<SpriteRenderer>("bg");
        // Four buttons named btnLevel1 to btnLevel4, so btns[3] is the fourth, whose sprite comes
        // from select/4.png.
        select.btns = Enumerable.Range(1, 4).Select(i =>
        {
            Image img = Make<Image>("btnLevel" + i, canvas);
            img.gameObject.AddComponent<Button>();
            return img.rectTransform;
        }).ToArray();
        select.left_model = Make<Transform>("left");
        select.right_model = Make<Transform>("right");
        return select;
    }

    static SoundController MakeSound()
    {
        Image img = Make<Image>("btnSound", LoadScene("HomeScene").transform);
        SoundController sound = img.gameObject.AddComponent<SoundController>();
        // The on and off sprites come from Resources, and the button starts showing the on one.
        sound.normal_sprite = Resources.Load<Sprite>("UI/sound_on");
        sound.mux_sound_sprite = Resources.Load<Sprite>("UI/sound_off");
        img.sprite = sound.normal_sprite;
        return sound;
    }
}
