/*
 * Drives the home screen. Awake and Start hide the more-game button's sprites and load the
 * background, and Init fills sprites from loadedSprite and hides the shop when everything is
 * bought. When loading is removed, the home module is entered with ads unless they were removed by
 * purchase, and ShowAnim drops the title, raises the buttons and reveals the play button. Button
 * handlers open popups, URLs or the next scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class HomeManager : GamePageManager
{
    public string privacyUrl;
    public string facebookUrl;

    public GameObject btnPlay;

    public Transform playTran;

    public RectTransform title;

    public AudioClip titleDropSound;

    public AudioClip playStartSound;

    public RectTransform bottom;

    public Particle2DSystem playParticle;

    public RectTransform[] fallRectTran;

    public RectTransform[] upRectTRan;

    public SpriteRenderer bg;
    public SpriteRenderer chair;

    public SpriteRenderer desk;

    public RectTransform shopBtn;

    public RectTransform moreGameBtn;
    /// <summary>
    /// The button's own sprite stays off until ShowAnim re-enables it together with its first
    /// child's sprite.
    /// </summary>
    void Awake()
    {
        moreGameBtn.GetComponent<SpriteRenderer>().enabled = false; 
    }

    /// <summary>
    /// Also called from Init, so the shop button is hidden on every later visit once all items are
    /// unlocked.
    /// </summary>
    public override void CheckAllItemBuy()
    {
        if (UnlockManager.instance.IsAllUnlock())
        {
            UnlockManager.instance.SaveUnlockFullVersion();
            shopBtn.gameObject.SetActive(false);
        }
    }

    protected override void Start()
    {
        base.Start();

        string pic = "bg/home_bg.png";

        // A cached background is assigned at once; otherwise it is loaded through a coroutine.
        if (!TextureCache.GetInstance().IsContains(pic))
        {
            StartCoroutine(Helper.ChangeSpriteAsync(pic, bg, 0, null, true));
        }
        else
        {
            bg.sprite = TextureCache.GetInstance().GetSprite(pic);
        }

        StartCoroutine(MoreGameAni());
    }

    /// <summary>
    /// Hides the first child's sprite 0.01 s after Start; ShowAnim turns it back on.
    /// </summary>
    protected IEnumerator MoreGameAni()
    {
        yield return new WaitForSeconds(0.01f);
        moreGameBtn.transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = false;
    }

    protected override void Init()
    {
        // The keys read here must already be in loadedSprite when Init runs.
        title.GetComponent<Image>().sprite = loadedSprite["Home/title.png"];
        chair.sprite = loadedSprite["Home/dengzi.png"];
        desk.sprite = loadedSprite["Home/zhuozi.png"];

        // The one value from Helper.FloatP is used on all three axes, so the title scales evenly.
        float s = Helper.FloatP(0.9f,1f);

        title.localScale = new Vector3(s,s,s);

        CheckAllItemBuy();

        Vector3 pos = moreGameBtn.localPosition;

        // The button waits at local y -6.75 until ShowAnim or OnUnlockNoAds tweens it to its final
        // height.
        moreGameBtn.localPosition = new Vector3(pos.x, -6.75f, pos.z);
    }


    /// <summary>
    /// Does nothing when no particle is assigned; otherwise emission stops 0.8 s after the restart.
    /// </summary>
    public void PlayBtnParticle()
    {
        if(playParticle)
        {
            playParticle.ResetParticle();
            playParticle.Play();

            Helper.DelayCall(0.8f, () =>
            {
                playParticle.Stop(false);
            });
        }
    }

    protected override void OnLoadingRemoved()
    {
        //hide or show ad
        bool showAd = !PluginManager.Instance.IsAdRemovedByIAP;
        ModuleManager.Instance.EnterModule("babycare_home", showAd);

        StartCoroutine(ShowAnim());
    }

    /// <summary>
    /// Tweens the buttons to the end positions ShowAnim uses: upRectTRan items go to anchored y 80
    /// when ads are unlocked and 180 otherwise, and the more-game button goes to the matching
    /// height.
    /// </summary>
    protected override void OnUnlockNoAds()
    {
        float moveToY = UnlockManager.instance.IsUnlockAds() ? 80 : 180;

        float moreMoveToY = UnlockManager.instance.IsUnlockAds() ? Helper.FloatP(-4.43f, -4.43f) : Helper.FloatP(-3.43f, -3.43f);

        moreGameBtn.DOLocalMoveY(moreMoveToY, 0.5f).SetEase(Ease.OutBack);
        foreach (var item in upRectTRan)
        {
            item.DOAnchorPosY(moveToY, 0.5f).SetEase(Ease.OutBack);
        }
    }

    /// <summary>
    /// After the 0.3 s wait, the title drops from y 903. The buttons rise 0.5 s later, fallRectTran
    /// items move to y -66 after another 0.5 s, the play button scales in 0.5 s after that, and
    /// Helper.PlayScale starts on it after a final 0.5 s.
    /// </summary>
    IEnumerator ShowAnim()
    {
        yield return new WaitForEndOfFrame();

        yield return new WaitForSeconds(0.3f);

        title.localPosition = new Vector3(0, 903, 0);

        title.DOAnchorPosY(Helper.FloatP(280, 280), 1.0f).SetEase(Ease.OutBack);

        if(titleDropSound)
            AudioManager.Instance.PlaySoundEffect(titleDropSound);


        yield return new WaitForSeconds(0.5f);

        moreGameBtn.GetComponent<SpriteRenderer>().enabled = true;
        moreGameBtn.transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = true;

        // Ad state is read again here, so an unlock bought while the animation runs is still
        // reflected.
        float finalY = UnlockManager.instance.IsUnlockAds() ? 80 : 180;
        foreach (var item in upRectTRan)
        {
            item.DOAnchorPosY(finalY, 0.5f).SetEase(Ease.OutBack);
        }

        float moreFinalY = UnlockManager.instance.IsUnlockAds() ? Helper.FloatP(-4.43f, -4.43f) : Helper.FloatP(-3.43f, -3.43f);

        moreGameBtn.DOLocalMoveY(moreFinalY, 0.5f).SetEase(Ease.OutBack);

        yield return new WaitForSeconds(0.5f);

        foreach (var item in fallRectTran)
        {
            item.DOAnchorPosY(-66, 0.5f).SetEase(Ease.OutBack);
        }

        yield return new WaitForSeconds(0.5f);

        btnPlay.SetActive(true);
        playTran.DOScale(1f, 0.5f);

        if (playStartSound)
            AudioManager.Instance.PlaySoundEffect(playStartSound);

        yield return new WaitForSeconds(0.5f);

        Helper.PlayScale(playTran as RectTransform, 1f, 1.2f);
    }

    public void OnClickShop()
    {
        IapPopUp m_iapPop = BasePopUp.Show<IapPopUp>("IapPopUp");
        // Centres the popup horizontally and keeps its y and z.
        RectTransform rect = m_iapPop.GetComponent<RectTransform>();
        Vector3 pos = rect.localPosition;
        rect.localPosition = new Vector3(0, pos.y, pos.z);
    }

    public void OnClickPlay()
    {
        // The scene load starts one second after the click.
        Helper.DelayCall(1f, () =>
        {
            Loading.Create("SelectScene", 1.0f);
        });
    }

    public void OnClickReset()
    {
    }

    public void OnClickFaceBook()
    {
        Application.OpenURL(facebookUrl);
    }

    public void OnClickRateus()
    {
        RateUsPopUp rateus = BasePopUp.Show<RateUsPopUp>("RateUsPopUp");
        rateus.transform.localPosition = new Vector3(0, 0, 0);
    }

    public override void OnCloseRateUs()
    {

    }

    public void OnClickPrivacy()
    {
        Application.OpenURL(privacyUrl);
    }

    void Update()
    {

       
    }
}
