/*
 * Overlay that blocks a locked scene. On Start it stretches to fill its parent, fades in a mask
 * and pops in a pulsing lock button. It then opens a mini IAP popup that offers a video unlock for
 * unlockId and listens for event_unlock_level. A video unlock or that event calls Remove, which
 * unsubscribes and animates the overlay out, then invokes removed and destroys it.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ScenLockedController : MonoBehaviour
{
	public static ScenLockedController Instance;
	public Image mask;
	public Transform lockBtn;
	DG.Tweening.Tween m_yoyoTween;
	/// <summary>
	/// 解锁Icon
	/// </summary>
	[HideInInspector]
	public string unlockId;
	public System.Action removed;

	Vector3 m_LockSc;

	private IEnumerator Start()
	{
		(transform as RectTransform).offsetMin = new Vector2(0, 0);
		(transform as RectTransform).offsetMax = new Vector2(0, 0);

		Instance = this;
		// Stores the designed scale before zeroing it, so the pop-in and the pulse can return to
		// it.
		m_LockSc = lockBtn.localScale;
		mask.color = new Color(0, 0, 0, 0);
		lockBtn.localScale = Vector3.zero;
		lockBtn.GetComponent<Button>().enabled = false;


		yield return mask.DOFade(0.7f, 0.25f).WaitForCompletion();
		yield return lockBtn.DOScale(m_LockSc, 0.5f).SetEase(Ease.OutBack).WaitForCompletion();
		m_yoyoTween = lockBtn.transform.DOScale(m_LockSc*1.1f, 1).SetLoops(-1, LoopType.Yoyo);
		yield return new WaitForSeconds(0.25f);


		ShowVideoAlert();
		lockBtn.GetComponent<Button>().enabled = true;
		Messenger.AddListener("event_unlock_level", Remove);
	}

	void ShowVideoAlert()
	{
		var shopName = "MiniIapPopup";

		var shop = GameObject.Instantiate<Transform>(Resources.Load<Transform>(shopName));
		shop.SetParent(transform.parent);
		shop.localScale = Vector3.one;
		shop.localPosition = Vector3.zero;

		var shopPop = shop.GetComponent<IapPopUp>();
		shopPop.shopType = IapPopUp.IapShopType.Full_Level;

		// OnUnlock saves unlockId as unlocked before removing the overlay.
		shopPop.SetVideoUnlockCallback(unlockId, OnUnlock);

	}

	void OnUnlock()
	{
		UnlockManager.instance.SaveMapSceneUnlocked(unlockId);
		Remove();
	}

	public void OnClickMap()
	{
		GamePageManager.GetInstance().EnterMap();
	}

	public void OnClickLock()
	{
		// m_yoyoTween is set only after the intro and cleared in Remove, so clicks before the
		// intro ends or after removal do nothing.
		if (enabled && m_yoyoTween != null)
		{
			AudioManager.Instance.PlaySoundEffect("UI/button_common");
			ShowVideoAlert();
		}
	}

	public void Remove()
	{
		AudioManager.Instance.PlaySoundEffect("UI/KeyUnlock");
		Messenger.RemoveListener("event_unlock_level", Remove);
		enabled = false;
		m_yoyoTween.Kill();
		m_yoyoTween = null;
		lockBtn.GetComponent<Button>().interactable = false;
		lockBtn.DOScale(0f, 0.4f).SetEase(Ease.InBack);
		mask.DOFade(0, 0.25f).SetDelay(0.3f).OnComplete(() =>
		{
			removed?.Invoke();
			Destroy(this.gameObject);
			// Instance is cleared only after the fade-out, so it still points here while the
			// overlay animates away.
			Instance = null;
		});


	}
}
