/*
 * Turns its parent around a center transform as the finger moves. OnDown stores the parent as
 * target, and each OnMove rotates the target about z by the angle the finger swept around center
 * since the previous event.
 */
using UnityEngine;

public class RotateTouch : MonoBehaviour
{
    private Transform target;
    public Transform center;
    void Start()
    {

    }

    void Update()
    {

    }
    public void OnDown(SpriteLayerInputManager.TouchEvent evt)
    {
		var parent = this.transform.parent;
		if (parent)
		{		
			target = parent;
		}
    }

    public void OnMove(SpriteLayerInputManager.TouchEvent evt)
    {
		if (target == null) {
			return;
		}
		Helper.DumpVector3 (evt.position,"evt:");
		var direct = evt.position - evt.pressPosition;
		var dis = Vector3.Distance (evt.position,center.localPosition);
		Debug.Log ("dis:" + dis);
		// Turns the target by the change of the finger's angle around center since the last move.
		var from = evt.position - evt.detal - center.position;
		var to = evt.position - center.position;
		// Atan2 gives each vector's angle. For example, if from points along x (0°) and to points
		// along y (90°), the target turns by 90°.
		target.Rotate (0, 0, (Mathf.Atan2 (to.y, to.x) - Mathf.Atan2 (from.y, from.x)) * Mathf.Rad2Deg);

    }

    public void OnUp(SpriteLayerInputManager.TouchEvent evt)
    {

    }
}
