/*
 * Button handler that opens the PhotoPopUp prefab under the Canvas-tagged object, centred and at
 * unit scale.
 */
using UnityEngine;

public class CameraButtonController : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	//点击摄像机按钮，拍照
	public void OnClickButton()
	{
		Transform pp = Instantiate(Resources.Load<Transform>("PhotoPopUp"));
		pp.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
		pp.transform.localPosition = Vector3.zero;
		pp.transform.localScale = Vector3.one;
	}
}
