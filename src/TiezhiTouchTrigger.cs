/*
 * Triggering hides the object by disabling its SpriteRenderer, leaving the object active.
 * ShowTiezhi turns the renderer back on for subclasses.
 */
using UnityEngine;

public class TiezhiTouchTrigger : BaseTouchTrigger
{
    public override void OnTrigger()
    {
        HideTiezhi();
    }


    protected void HideTiezhi()
    {
        SpriteRenderer render = GetComponent<SpriteRenderer>();
        render.enabled = false;
    }

    protected void ShowTiezhi()
    {
        SpriteRenderer render = GetComponent<SpriteRenderer>();
        render.enabled = true;
    }
}
