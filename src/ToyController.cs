/*
 * Clicking a toy button copies its image onto the scene toy and, 0.2 s later, switches the UI back
 * to the normal tools, unless the toy's BaseTool is locked.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ToyController : MonoBehaviour
{
	Image image;
	void Start ()
	{
		image = GetComponent<Image> ();
		Button btn = GetComponent<Button> ();
		btn.onClick.AddListener (OnClickToy);
	}

	public void OnClickToy(){
		BaseTool tool = GetComponent<BaseTool>();
		// A locked toy changes nothing and leaves the tool panel as it is.
		if (tool.lockImg) {
			return;
		}
		Level01Manager.Instance.viewController.ChangeToy (image);
		Helper.DelayCall (0.2f,()=>{
			Level01Manager.Instance.uiController.ShowNormalTools();
		});
	}

	void Update ()
	{
	}
}
