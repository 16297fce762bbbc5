/*
 * Drags a sprite object with the finger and mirrors it on a UI Image. Each move sets the object's
 * local position, converts that world point to screen space through the main camera and places
 * testImg there. The first move of each drag also copies the sprite onto the image, and release
 * destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
public class StickTouchController : MonoBehaviour
{
    bool isFirstDown = true;
    public Image testImg;
    void Start()
	{

	}

	void Update()
	{

	}

    public void OnDown(SpriteLayerInputManager.TouchEvent evt)
    {
        Debug.Log("onDown~~~~~");
    }

    public void OnMove(SpriteLayerInputManager.TouchEvent evt)
    {
        transform.localPosition = evt.position;
        var uiPos = RectTransformUtility.WorldToScreenPoint(Camera.main, evt.position);
        Debug.Log("onMove~~~~" + uiPos.x + "  " + uiPos.y);
        var rt = testImg.transform as RectTransform;
        rt.anchoredPosition = uiPos;
        var sr = this.GetComponent<SpriteRenderer>();
        // isFirstDown limits the sprite copy to once per drag, and OnUp sets it back.
        if (isFirstDown)
        {
            var image = testImg.GetComponent<Image>();
            image.sprite = sr.sprite;
            isFirstDown = false;
        }

    }
    public void OnUp(SpriteLayerInputManager.TouchEvent evt)
    {
        Debug.Log("OnUp~~~~");
        isFirstDown = true;
        Destroy(this.gameObject);
    }
}
