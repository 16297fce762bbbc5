/*
 * A BaseTrigger that hits only when the tool is let go over a target, not while it hovers.
 * HoverTool and HoverOutTool only set and clear isHover. ToolEndEvent is hooked to the
 * CollisionTriggerTool's onToolEnd, and if isHover is still set it calls OnTrigger, with the
 * default heal type, on the controller of each current collider.
 */
using UnityEngine;
using DG.Tweening;
public class ChangeSpriteTrigger : BaseTrigger
{
    protected bool isHover;
    public override void AddTrigger()
    {
        RemoveTrigger();
        CollisionTriggerTool collisionTool = GetComponent<CollisionTriggerTool>();
        if (collisionTool)
        {
            collisionTool.onHoverCollisionsEvt.AddListener(() =>
            {
                this.HoverTool();
            });
            collisionTool.onHoverOutEvent.AddListener(() =>
            {
                this.HoverOutTool();
            });
            // A method group is used instead of a lambda so that RemoveTrigger can remove exactly
            // this listener and leave any others on onToolEnd.
            collisionTool.onToolEnd.AddListener(this.ToolEndEvent);
        }
    }

    public override void RemoveTrigger()
    {
        CollisionTriggerTool collisionTool = GetComponent<CollisionTriggerTool>();
        if (collisionTool)
        {
            collisionTool.onHoverCollisionsEvt.RemoveAllListeners();
            collisionTool.onHoverOutEvent.RemoveAllListeners();
            collisionTool.onToolEnd.RemoveListener(this.ToolEndEvent);
        }
    }

    public override void HoverOutTool()
    {
        isHover = false;
        var collisionTool = GetComponents<CollisionTriggerTool>();
        foreach (var item in collisionTool)
        {
            if (item)
            {
            }
        }
    }

    void ToolEndEvent()
    {
        // Releasing the tool after it has hovered out does nothing, because HoverOutTool has
        // already cleared the flag.
        if (isHover)
        {
            var collisionTool = GetComponents<CollisionTriggerTool>();
            foreach (var item in collisionTool)
            {
                if (item)
                {
                    var collider = item.currentCollider;
                    if (collider == null)
                    {
                        continue;
                    }
                    var controller = collider.gameObject.GetComponent<BaseTriggerController>();
                    if (controller && controller.enabled)
                    {
                        controller.OnTrigger(this.gameObject);
                    }
                }
            }
        }
    }

    public override void HoverTool()
    {
        // No controller is called here; this only marks the tool as over a target until
        // HoverOutTool clears the flag.
        isHover = true;
    }
}
