/*
 * Forwards touch-down and drag events from this sprite to the StickController on its parent,
 * putting it into Move state on touch-down; touch-up does nothing.
 */
using UnityEngine;
using DG.Tweening;

public class MoveTouch : MonoBehaviour {

	Transform target; 

	public MoveTouch() {
	}
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnDown(SpriteLayerInputManager.TouchEvent evt) {
		Transform parent = transform.parent;
		// Without a parent, the target from an earlier touch is kept.
		if(parent) {
			target = parent;
		}
		StickController stickController = target.GetComponent<StickController>();
		stickController.SetState(StickController.State.Move);
		stickController.OnDown(evt);
	}

	public void OnMove(SpriteLayerInputManager.TouchEvent evt) {
		// Only OnDown sets target, so drags before any touch-down are dropped.
		if(target == null) {
			return;
		}
		StickController stickController = target.GetComponent<StickController>();
		stickController.Move(evt);
	}

	public void OnUp(SpriteLayerInputManager.TouchEvent evt) {
	}
}
