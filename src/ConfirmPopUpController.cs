/*
 * Yes/no confirmation dialog. CreateAlert instantiates it under the root Canvas, and Show sets the
 * text, registers the callback and animates the dialog in. Either button closes it, and the result
 * reaches the callbacks only after the closing fade, after which the object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class ConfirmPopUpController : MonoBehaviour {

	public static ConfirmPopUpController instance;
	public Image mask;
	public RectTransform container;
	public Text txtInfo;

	public event Action<bool> OnCallBack;

	void Awake()
	{
		instance = this;
		Color color = mask.color;
		color.a = 0f;
		mask.color = color;
		container.localScale = Vector3.zero;
	}

	public void Show(string info,Action<bool> callBack)
	{
        if(!string.IsNullOrEmpty(info))
        {
            txtInfo.text = info;

        }
		Messenger.DispatchEvent ("event_popup");
		container.localScale = Vector3.zero;

		// Callbacks accumulate: two Show calls add both, and each is invoked with the one result.
		OnCallBack += callBack;

		mask.DOFade (0.5f,0.25f);
		AudioManager.Instance.PlaySoundEffect ("UI/pop_up_open",1,0.5f);
		container.DOScale (Vector3.one, 0.7f).SetEase (Ease.OutQuart).SetDelay(0.5f);
	}

	private bool m_result;

	public void OnClickYES()
	{
		// Close clears enabled, so a second click during the closing animation is ignored.
		if(enabled){
		AudioManager.Instance.PlaySoundEffect ("UI/button_common");
		m_result = true;
		Close ();
		}
	}

	public void OnClickNO()
	{
		if (enabled) {
			AudioManager.Instance.PlaySoundEffect ("UI/button_common");
			m_result = false;
			Close ();
		}
	}

	void Close()
	{
		enabled = false;

		foreach (Button item in GetComponentsInChildren<Button>()) {
			item.enabled = false;
		}

		AudioManager.Instance.PlaySoundEffect ("UI/pop_up_close",1,0.5f);
		container.DOScale (0, 0.7f).SetDelay(0.5f).SetEase (Ease.InQuart);
		// The fade starts after a 1 second delay and lasts 0.3 seconds; the callbacks are then
		// invoked once, cleared, and the object destroyed.
		mask.DOFade (0, 0.3f).SetDelay(1).OnComplete(()=>{
			if(OnCallBack != null){
				OnCallBack(m_result);
			}
			OnCallBack = null;
			Destroy(gameObject);
		});
	}

	public static ConfirmPopUpController CreateAlert()
	{
		RectTransform prefab = Resources.Load<RectTransform> ("ConfirmPopUp");
		if (prefab) {
			RectTransform rt = GameObject.Instantiate (prefab) as RectTransform;
			rt.SetParent (GameObject.Find ("/Canvas").transform);
			rt.localScale = Vector3.one;
			rt.localPosition = Vector3.zero;
			return rt.GetComponent<ConfirmPopUpController>();
		}
		return null;
	}
	

	void OnDestroy()
	{
		// instance points at the most recently awakened dialog and is cleared when any one is
		// destroyed.
		instance = null;
	}
}
