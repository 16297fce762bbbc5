/*
 * Runs the start page. Init swaps the logo and start-page material textures for loaded ones,
 * keeping the originals so OnDisable can put them back, and hides the logo and play controls.
 * After loading is removed, ShowAnim waits five seconds, plays the logo music and animation, then
 * scales in the play button and arrow and finally makes the button clickable. Escape asks for
 * confirmation before quitting.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class HomePageManager : GamePageManager
{
    [Space]
    public Material logoMat;
    public Material startpageMat;
    public Animator logoAnimator;
    public RawImage btnPrivacy;
    public RawImage btnReset;
    public RawImage btnRateUs;
    public RawImage btnPlay;
    public RawImage btnArrow;
    public RawImage btnStore;
    public SpriteRenderer bg;
    public string privacyUrl;

    /// <summary>
    /// Original material textures, saved in Init and restored in OnDisable.
    /// </summary>
    Texture m_logoTex;
    Texture m_cacheStartpageTex;

    /// <summary>
    /// Zero scales keep the logo, play button and arrow hidden, and the play button stays disabled
    /// until ShowAnim finishes.
    /// </summary>
    protected override void Init()
    {
        logoAnimator.transform.localScale = Vector3.zero;
        // A Material asset is shared by everything that uses it, so the textures it had before are
        // saved here for OnDisable to restore.
        m_logoTex = logoMat.mainTexture;
        m_cacheStartpageTex = startpageMat.mainTexture;

        logoMat.mainTexture = loadedTexture2D["HomePage/LogoAnim_tex.png"];

        btnPrivacy.texture = loadedTexture2D["HomePage/PRIVACY_POLICY.png"];
        btnReset.texture = loadedTexture2D["HomePage/RESET.png"];
        btnRateUs.texture = loadedTexture2D["HomePage/RATEUS2.png"];
        btnPlay.texture = loadedTexture2D["HomePage/play2.png"];
        btnArrow.texture = loadedTexture2D["HomePage/play3.png"];
        btnStore.texture = loadedTexture2D["HomePage/store.png"];

        bg.sprite = loadedSprite["HomePage/startpage.jpg"];

        startpageMat.mainTexture = loadedTexture2D["HomePage/startpage_girl.png"];

        btnPlay.transform.localScale = Vector3.zero;
        btnArrow.transform.localScale = Vector3.zero;
        // The arrow starts turned 90 degrees and ShowAnim rotates it back to 0.
        btnArrow.transform.localRotation = Quaternion.Euler(0, 0, 90);
        btnPlay.GetComponent<Button>().enabled = false;
    }

    protected override void OnLoadingRemoved()
    {
        //hide or show ad
        ModuleManager.Instance.EnterModule("comb1.0_home", !PluginManager.Instance.IsAdRemovedByIAP);

        StartCoroutine(ShowAnim());
    }

    IEnumerator ShowAnim()
    {
        yield return new WaitForSeconds(5.0f);
        AudioManager.Instance.PlayMusic("Home/femalelogo0011", 1, false, true);

        logoAnimator.Play("animation");

        // Two frames pass after Play before the logo is scaled from zero to 100, so it stays
        // invisible for those frames.
        yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
        logoAnimator.transform.localScale = Vector3.one * 100;

        yield return new WaitForSeconds(1.75f);

        // Yielding on WaitForCompletion holds the arrow tweens until the play button has fully
        // scaled in.
        yield return btnPlay.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).WaitForCompletion();

        btnArrow.transform.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack);
        btnArrow.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.4f).SetEase(Ease.OutBack);



        // Clicks are accepted only once the arrow tweens have started.
        btnPlay.GetComponent<Button>().enabled = true;
    }

    public void OnClickPlay()
    {
        AudioManager.Instance.PlaySoundEffect("Home/femaleplaybutton");

        btnPlay.GetComponentInChildren<Particle2DUGUI>().Play();
        Loading.Create("StoryPage", 1.2f);
    }

    public void OnClickReset()
    {
        ConfirmPopUpController comp = ConfirmPopUpController.CreateAlert();
        comp.txtInfo.fontSize += 5;
        // Only a confirmed answer resets the map levels; a cancel leaves progress as it is.
        comp.Show("Reset all progress?", (obj) =>
        {
            if (obj)
            {
                UnlockManager.instance.ResetMapLevel();
            }
        });
    }

    public void OnClickRateus()
    {
        RateUsPopUp rateus = BasePopUp.Show<RateUsPopUp>("RateUsPopUp");
        rateus.transform.localPosition = new Vector3(35, 0, 0);
    }

    public void OnClickPrivacy()
    {
        Application.OpenURL(privacyUrl);
    }

    void OnDisable()
    {
        // Each restore is skipped when its texture was never cached or the material is gone.
        if (m_cacheStartpageTex && startpageMat)
            startpageMat.mainTexture = m_cacheStartpageTex;
        if (m_logoTex && logoMat)
            logoMat.mainTexture = m_logoTex;
    }

    void Update()
    {
        // The quit prompt opens only with no loading screen active and no confirm popup already
        // open, so repeated presses do not stack popups.
        if (Loading.current == null && Input.GetKeyDown(KeyCode.Escape))
        {
            if (ConfirmPopUpController.instance == null)
            {
                ConfirmPopUpController comp = ConfirmPopUpController.CreateAlert();
                comp.Show("Are you sure you want to quit this game?", (result) =>
                {
                    if (result)
                    {
                        PluginManager.Instance.QuitGame();
                    }
                });
            }
        }
    }
}
