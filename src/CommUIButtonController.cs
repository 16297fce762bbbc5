/*
 * Shared UI button handlers: camera plays a sound and opens PhotoPopUp directly, home and map load
 * scenes through Loading, and rate, reset and store open their pop-ups through BasePopUp.Show.
 */
using UnityEngine;

public class CommUIButtonController : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	//点击进入photo界面
	public void OnClickCameraButton()
	{
		AudioManager.Instance.PlaySoundEffect ("UI/button_camera");

		Transform pp = Instantiate(Resources.Load<Transform>("PhotoPopUp"));
		pp.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
		pp.transform.localPosition = Vector3.zero;
		pp.transform.localScale = Vector3.one;

	}
	
	public void OnClickHomeButton()
	{
		Loading.Create ("HomeScene");
	}
	
	public void OnClickRateButton()
	{
		RateUsPopUp rateUsPopUp=BasePopUp.Show<RateUsPopUp>("RateUsPopUp");
		// Show already sets local position to zero; this repeats it.
		rateUsPopUp.transform.localPosition =new Vector3(0,0,0);

	}
	
	public void OnClickResetButton()
	{
		ResetPopUp resetPopUp=BasePopUp.Show<ResetPopUp>("ResetPopUp");
	}
	
	public void OnClickMapButton()
	{
		Loading.Create ("SelectScene",0);
	}

	public void OnClickStore(){
		IapPopUp iap = BasePopUp.Show<IapPopUp>("IapPopUp");
	}
}
