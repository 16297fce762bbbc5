/*
 * Presents a three-box reward choice. The boxes become clickable through OnAnimComplete, and
 * clicking one opens that box, picks a random entry from datas, saves its id with UnlockManager
 * and loads its reward image at the box's position. Once the image arrives, ShowRewardAnim flies
 * the reward up and down, fades the boxes and plays particles with a looping pulse. After three
 * more seconds it invokes OnComplete and, when autoMap is set, loads SelectScene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PresentPopupController : BasePopUp
{
    [System.Serializable]
    public class Data
    {
        public string lv;
        public string id;
        public string img;
    }

    [Space]
    public Image bg;
    public Image title;
    public Image box1;
    public Image box2;
    public Image box3;
    public Image reward;
    public ParticleSystem paticle;

    [Header("数据")]
    public TextAsset csv;
	public Data[] datas;


	public System.Action OnComplete;

	public bool autoMap = true;

    protected override void OnStart()
    {
		base.OnStart();

		bg.sprite = loadedSprite["comm/box/bg.png"];
		title.sprite = loadedSprite["comm/box/choose.png"];
		box1.sprite = loadedSprite["comm/box/box1_2.png"];
		box2.sprite = loadedSprite["comm/box/box2_2.png"];
		box3.sprite = loadedSprite["comm/box/box3_2.png"];
    }

    protected override void OnShow()
    {
		base.OnShow();
		GetComponent<Animator>().enabled = true;
    }

    /// <summary>
    /// Enables all three boxes; OnClickBox disables them again, so only one box can be opened per
    /// showing.
    /// </summary>
    public void OnAnimComplete()
    {
        box1.GetComponent<Button>().interactable = true;
        box2.GetComponent<Button>().interactable = true;
        box3.GetComponent<Button>().interactable = true;
    }

    public void OnClickBox(Image img)
    {
		AudioManager.Instance.PlaySoundEffect("UI/button_common");
		box1.GetComponent<Button>().interactable = false;
		box2.GetComponent<Button>().interactable = false;
		box3.GetComponent<Button>().interactable = false;
		// The opened sprite key comes from the clicked image's GameObject name, so an image named
		// box2 loads comm/box/box2_1.png.
		img.sprite = loadedSprite["comm/box/" + img.name+"_1.png"];
        img.SetNativeSize();
        reward.rectTransform.anchoredPosition = img.rectTransform.anchoredPosition;
		
		
		// The int overload of Random.Range excludes its upper bound, so any index from 0 to
		// datas.Length - 1 can be chosen; an empty datas array throws here.
		var data = datas[Random.Range(0, datas.Length)];

		string url = "rewards/"+data.img+".png";
		StartCoroutine(LoadSpriteAndReplace(url, reward, (obj) => 
		{

			reward.SetNativeSize();

			StartCoroutine(ShowRewardAnim());

		}));



        // The unlock is saved straight away, before the reward image has loaded or the animation
        // has played.
        UnlockManager.instance.SaveById(data.id);
    }

	IEnumerator ShowRewardAnim()
    {
        AudioManager.Instance.PlaySoundEffect("UI/magic");
        reward.color = Color.white;
        reward.transform.localScale = Vector3.zero;
        reward.transform.DOScale(1, 1f);
        reward.rectTransform.DOAnchorPos(new Vector2(0, 70), 1f).SetEase(Ease.OutSine);
        // The first move rises to y 70 over 1 s, and this one starts after a 1.2 s delay and drops
        // to y -80, so the coroutine resumes at about 2.2 s.
        yield return reward.rectTransform.DOAnchorPos(new Vector2(0, -80), 1).SetEase(Ease.InSine).SetDelay(1.2f).WaitForCompletion();

        //动画
        box1.DOFade(0, 0.3f);
        box2.DOFade(0, 0.3f);
        box3.DOFade(0, 0.3f);

        paticle.transform.position = reward.transform.position;
        paticle.Play();
        // Pulses the reward between scale 1 and 1.5 indefinitely while the following 3-second wait
        // runs.
        reward.transform.DOScale(1.5f, 0.75f).SetLoops(-1, LoopType.Yoyo);
        yield return new WaitForSeconds(3);
        OnComplete?.Invoke();

		if (autoMap)
		    Loading.Create("SelectScene");
    }
}
