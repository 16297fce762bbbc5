/*
 * A handle that passes touches on to its parent's StickController. On press it takes the parent as
 * target, puts the parent's controller into the RotateScale state and forwards the press. Each
 * later move is forwarded to that controller's Move.
 */
using UnityEngine;

public class RotateScaleTouch : MonoBehaviour
{
    private Transform target;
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
        var stickController = target.GetComponent<StickController>();
        // The state is set before OnDown so that Move later rotates and scales the object instead
        // of making it follow the finger.
        stickController.SetState(StickController.State.RotateScale);
        stickController.OnDown(evt);
    }

    public void OnMove(SpriteLayerInputManager.TouchEvent evt)
    {
        var stickController = target.GetComponent<StickController>();
        if (stickController)
        {
            stickController.Move(evt);
        }
    }

    public void OnUp(SpriteLayerInputManager.TouchEvent evt)
    {
    }
}
