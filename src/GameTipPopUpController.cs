/*
 * Single-button tip dialog built like the confirmation dialog: CreateAlert instantiates it under
 * the Canvas-tagged object, Show sets the tip and scales it in, and closing invokes the callbacks
 * once the scale-out tween finishes, then destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class GameTipPopUpController : MonoBehaviour {

	public static GameTipPopUpController instance;
	public Image mask;
	public RectTransform container;
	public Text word;
	
	public event Action OnCallBack;
	
	void Awake()
	{
		instance = this;
		Color color = mask.color;
		color.a = 0f;
		mask.color = color;
		container.localScale = Vector3.zero;
	}
	
	public void Show(string tip,Action callBack)
	{
		Messenger.DispatchEvent ("event_popup");
		word.text = tip;
		mask.DOFade (0.5f,0.25f);
		AudioManager.Instance.PlaySoundEffect ("UI/pop_up_open");
		container.DOScale (Vector3.one, 0.3f).SetEase (Ease.OutBack).SetDelay (0.2f);
		// Callbacks accumulate across Show calls and all run together on close.
		OnCallBack += callBack;
		
	}
	
	public void OnClickClose()
	{
		// Close clears enabled, so repeated clicks while closing do nothing.
		if (enabled) {
			AudioManager.Instance.PlaySoundEffect ("UI/button_common");
		Close ();
		}
	}
	
	void Close()
	{
		enabled = false;
		mask.DOFade (0, 0.25f);
		AudioManager.Instance.PlaySoundEffect ("UI/pop_up_close");
		// Callbacks run only after the 0.3 second scale-out completes, and the object is destroyed
		// right after them.
		container.DOScale (Vector3.zero, 0.3f).SetEase (Ease.InBack).OnComplete(()=>{
			if(OnCallBack != null){
				OnCallBack();
			}
			Destroy(gameObject);
		});
	}
	
	public static GameTipPopUpController CreateAlert()
	{
		RectTransform prefab = Resources.Load<RectTransform> ("GameTipAlertPop");
        if (prefab)
        {
			RectTransform rt = GameObject.Instantiate (prefab) as RectTransform;
			rt.SetParent (GameObject.FindGameObjectWithTag("Canvas").transform);
			rt.localScale = Vector3.one;
			rt.localPosition = Vector3.zero;
			return rt.GetComponent<GameTipPopUpController>();
		}
		return null;
	}
	
	void OnDestroy()
	{
		// instance points at the most recently awakened tip and is cleared when any one is
		// destroyed.
		instance = null;
	}
}
