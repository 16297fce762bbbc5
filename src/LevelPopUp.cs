/*
 * A level-complete popup that loads its sprites, picks the title by the current level number and
 * animates the title and check mark. It offers restart, next level (which may show a rating prompt
 * first) and a store that reopens this popup when it closes.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelPopUp : BasePopUp
{
	public Image bg;
	public Image storeBtn;
	public Image levelBtn;

    public Image restartBtn;

	public Image title;
	public Image gou;

	protected override void OnStart()
	{
		base.OnStart();

		bg.sprite = loadedSprite["comm/level/bg.png"];
		storeBtn.sprite = loadedSprite["comm/level/store.png"];
        restartBtn.sprite = loadedSprite["comm/level/again.png"];
        // When everything is unlocked, the store button is hidden and the level and restart
        // buttons move to fixed y positions; the 0.01 s tweens act as near-instant moves.
        if (UnlockManager.instance.IsAllUnlock())
        {
            storeBtn.gameObject.SetActive(false);
            levelBtn.transform.DOLocalMoveY(-246, 0.01f);
            restartBtn.transform.DOLocalMoveY(-90, 0.01f);
        }

        int curLv = UnlockManager.currentLv;
        // Levels below 6 get the "next" sprite and level 6 and above get the "to" sprite.
        if ( curLv<6 ) {
            levelBtn.sprite = loadedSprite["comm/level/next.png"]; 
        } else {
			
            levelBtn.sprite = loadedSprite["comm/level/to.png"];
        }

		// For example, level 4 gives the key "comm/level/4.png", which must be present in
		// loadedSprite.
		string titleSpr = string.Format("comm/level/{0}.png", curLv);
		title.sprite = loadedSprite[titleSpr];
		gou.sprite = loadedSprite["comm/level/gou.png"];

		RectTransform titleTran = title.gameObject.GetComponent<RectTransform>();
		if (titleTran != null)
		{
			// The title and check mark start at 0.01 scale so that ShowAni appears to grow them
			// from nothing.
			titleTran.localScale = new Vector3(.01f, .01f, 1);
		}

		RectTransform gouTran = gou.GetComponent<RectTransform>();
		if (gouTran != null)
		{
			gouTran.localScale = new Vector3(.01f, .01f, 1);
		}

		StartCoroutine(ShowAni());
	}

	/// <summary>
	/// Waits for the end of the frame plus 0.5 s, then plays particles and scales the title to 2
	/// while spinning it a full turn in 0.5 s. After another 0.5 s, the check mark jumps to scale 2
	/// and eases back to 1 with InBack.
	/// </summary>
	IEnumerator ShowAni()
	{
		yield return new WaitForEndOfFrame();

		yield return new WaitForSeconds(.5f);

        GamePageManager.GetInstance().PlayLevelPopUpParticle();

        RectTransform titleTran = title.GetComponent<RectTransform>();
		titleTran.DOScale(2, .5f);
		titleTran.DOLocalRotate(new Vector3(0, 0, 360), .5f, RotateMode.FastBeyond360);

		yield return new WaitForSeconds(.5f);

		RectTransform gouTran = gou.GetComponent<RectTransform>();
		gouTran.localScale = new Vector3(2, 2, 1);
		gouTran.DOScale(1, .5f).SetEase(Ease.InBack);
	}

	/// <summary>
	/// Prefers the GamePageManager on the object tagged LevelManager. Otherwise it resets the UI
	/// and view controllers wherever those tagged objects exist. Both paths close the popup.
	/// </summary>
	public void onClickRestart()
	{
		GameObject spineMgr = GameObject.FindGameObjectWithTag("LevelManager");
		if (spineMgr)
		{
			GamePageManager manager = spineMgr.GetComponent<GamePageManager>();
			manager.Reset();
			Close();
		}
		else
		{
			GameObject canvas = GameObject.FindGameObjectWithTag("Canvas");
			if (canvas != null)
			{
				BaseLevelUIController uiController = canvas.GetComponent<BaseLevelUIController>();
				uiController.Reset();
			}

			GameObject view = GameObject.FindGameObjectWithTag("GameView");
			if (view)
			{
				BaseLevelViewController viewController = view.GetComponent<BaseLevelViewController>();
				viewController.Reset();
			}
			Close();
		}
	}

	/// <summary>
	/// The decision uses currentLv; the completion count is only logged. Levels 3, 6 and 9 return
	/// true until rating is recorded, and level 0 returns false.
	/// </summary>
	private bool IsNeedShowRate()
	{
		bool result = false;
		int lvCompleteCount = UnlockManager.instance.GetLvCompleteCount();
		bool rateused = UnlockManager.instance.GetRateused();
		Debug.Log("lvCompletCount: " + lvCompleteCount + "lvCompletCount%3==0: " + (lvCompleteCount % 3 == 0) + "rateus: " + rateused);

        int curLv = UnlockManager.currentLv;
        if ( curLv > 0 && curLv % 3 == 0 && !rateused ) {
            result = true;
        }
		return result;
	}

	/// <summary>
	/// Closes first, then shows the rating popup offset to x 35, or loads SelectScene after
	/// Helper.DelayCall with 1.
	/// </summary>
	public void onClickNextLevel()
	{
        Close();
        if ( IsNeedShowRate() ) {
			RateUsPopUp rateUsPopUp = BasePopUp.Show<RateUsPopUp>("RateUsPopUp");
            rateUsPopUp.transform.localPosition = new Vector3(35, 0, 0);
        } else {
            Helper.DelayCall(1, () => {
                Loading.Create("SelectScene", 0);
            });
        }
	}

	public void onClickStore()
	{
        // 一次点击只能有一次叠加，
        // 如果已经有一个 IapPopUp 存在，则无改动
        // 如果不存在，则隐藏自身，并创建 IapPopUp，关闭 IapPopUp 后再显示自身
        if ( null == GameObject.FindGameObjectWithTag("IapPopUp") )
        {
            Close();
            IapPopUp iap = BasePopUp.Show<IapPopUp>("IapPopUp");
            iap.onCloseEvent.AddListener(
                ()=>{
                    LevelPopUp levelPop = BasePopUp.Show<LevelPopUp>("LevelPopUp");
                }
            );
            // Applies the same x offset of 35 that onClickNextLevel uses for the rating popup.
            RectTransform rt = iap.GetComponent<RectTransform>();
            Vector3 currentPos = rt.localPosition;
            rt.localPosition = new Vector3(35, currentPos.y, currentPos.z);
        }
	}

	public override void Close()
	{
		base.Close();
	}
}
