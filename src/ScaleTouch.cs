/*
 * Scales its parent by how far the finger has moved from the press point, showing a tip sprite
 * meanwhile. The tip is hidden at start, shown on press and hidden again on release, and OnMove
 * sets the parent's x and y scale.
 */
using UnityEngine;

public class ScaleTouch : MonoBehaviour
{
    public SpriteRenderer tip;
    private Transform target;
    void Start()
    {
        tip.enabled = false;
    }

    void Update()
    {

    }
    public void OnDown(SpriteLayerInputManager.TouchEvent evt)
    {
        Debug.Log("onDown~~~~~");
		var parent = this.transform.parent;
		if (parent)
		{		
			target = parent;
		}
        tip.enabled = true;
    }

    public void OnMove(SpriteLayerInputManager.TouchEvent evt)
    {
        if (target == null)
        {
            return;
        }
        var direct = evt.position - evt.pressPosition;
        var dis = Vector3.Distance(evt.position, evt.pressPosition);
		var scale = target.localScale;
		// Mathf.Lerp clamps t to 0..1, so the scale runs from 1 at the press point to 2 at one
		// unit away and stays at 2 beyond that; for example, 0.5 units gives 1.5.
		var resultScale = Mathf.Lerp (1,2,dis);
        Debug.Log("Vecter:" + direct.x + "  " + direct.y + "  Length:" + dis+ "scale:"+resultScale);
		// The z scale is held at 1, whatever it was before.
		target.localScale = new Vector3(resultScale,resultScale,1);
    }

    public void OnUp(SpriteLayerInputManager.TouchEvent evt)
    {
        Debug.Log("OnUp~~~~");
        tip.enabled = false;
    }
}
