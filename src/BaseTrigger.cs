/*
 * Passes a tool's hit on to whatever the tool is hovering over. AddTrigger, run from Start, hooks
 * HoverTool to the hover events of this object's CollisionTriggerTool and
 * SpriteCollisionTriggerTool. HoverTool then finds a BaseTriggerController on each collider those
 * tools report and calls its OnTrigger with this object and the Hurt type. HoverHealTool does the
 * same for CollisionTriggerTool colliders, using a type the caller chooses. An optional clip plays
 * on a hit, at most once per second, guarded by hasPlay.
 */
using UnityEngine;
using DG.Tweening;
public class BaseTrigger : MonoBehaviour
{
	/// <summary>
	/// Cast to int for BaseTriggerController.OnTrigger, Hurt becomes 0 and Heal becomes 1.
	/// </summary>
	public enum TriggerTyle
    {
        Hurt,
        Heal
    }
	public AudioClip clip;
    /// <summary>
    /// Set while the clip plays so further hits do not restart it; a delayed call clears it one
    /// second later.
    /// </summary>
    protected bool hasPlay = false;
    protected bool ramdom_vo = true;
    public bool playOnce = true;
	void Start ()
	{
        hasPlay = false;
		AddTrigger ();
	}

	void Update ()
	{

	}

	public virtual void AddTrigger ()
	{
		// All listeners on these events are cleared first, so calling AddTrigger again does not
		// stack a second HoverTool listener.
		RemoveTrigger ();
		CollisionTriggerTool collisionTool = GetComponent<CollisionTriggerTool> ();
		if (collisionTool) {
			collisionTool.onHoverCollisionsEvt.AddListener ( () => {
				this.HoverTool ();
			});
		}
		SpriteCollisionTriggerTool spTool = GetComponent<SpriteCollisionTriggerTool> ();
		if (spTool) {
			spTool.onHover.AddListener (()=>{
				this.HoverTool ();
			});
		}
	}

	public virtual void RemoveTrigger ()
	{
		CollisionTriggerTool collisionTool = GetComponent<CollisionTriggerTool> ();
		if (collisionTool) {
			collisionTool.onHoverCollisionsEvt.RemoveAllListeners ();
		}

		SpriteCollisionTriggerTool spriteColliderTool = GetComponent<SpriteCollisionTriggerTool>();

		if (spriteColliderTool)
		{
			spriteColliderTool.onHover.RemoveAllListeners();
		}
	}

	public virtual void HoverOutTool ()
	{
	}

	public virtual void HoverTool(){
		// Every CollisionTriggerTool on this object is read, and each one with a current collider
		// is handled in turn.
		var collisionTool = GetComponents<CollisionTriggerTool>();
		var triggerTyle = TriggerTyle.Hurt;
		foreach (var item in collisionTool) {
			if (item) {
				var collider = item.currentCollider;
				if (collider == null) {
					continue;
				}
				var controller = collider.gameObject.GetComponent<BaseTriggerController> ();
				// Disabled controllers are skipped on this path, while HoverHealTool below does
				// not check enabled.
				if (controller && controller.enabled) {
					controller.OnTrigger (this.gameObject,(int)triggerTyle);
				}
                // Both loops share hasPlay, so a hover that reaches several colliders plays the
                // clip only once.
                if (clip && !hasPlay)
                {
                    AudioManager.Instance.PlaySoundEffect(clip, 1f, 0f);
                    hasPlay = true;
                    Helper.DelayCall(1f, () =>
                    {
                        hasPlay = false;
                    });
                }
            }

        }
        var spCollisionTool = GetComponents<SpriteCollisionTriggerTool>();
        foreach (var item in spCollisionTool)
        {

            if (item)
            {
                var collider = item.hoverCollider2D;
				if (collider == null) {

					continue;
				}
                var controller = collider.gameObject.GetComponent<BaseTriggerController>();
                if (controller && controller.enabled)
                {
                    controller.OnTrigger(this.gameObject,(int)triggerTyle);
                }
                if (clip && !hasPlay)
                {
                    AudioManager.Instance.PlaySoundEffect(clip, 1f, 0f);
                    hasPlay = true;
                    Helper.DelayCall(1f, () =>
                    {
                        hasPlay = false;

                    });
                }
            }
        }
    }

	/// <summary>
	/// Unlike HoverTool, this reads only CollisionTriggerTool components and plays no sound. type_
	/// is passed through as the heal type, so a caller can pass (int)TriggerTyle.Heal.
	/// </summary>
	public void HoverHealTool(int type_ = 0){
		
		var collisionTool = GetComponents<CollisionTriggerTool>();
		foreach (var item in collisionTool) {
			if (item) {
				var collider = item.currentCollider;
				if (collider == null) {
					continue;
				}
				var controller = collider.gameObject.GetComponent<BaseTriggerController> ();
				if (controller) {
					controller.OnTrigger (this.gameObject,type_);
				}
			}
		}
	}
}
