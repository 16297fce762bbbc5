/*
 * Max contact does nothing for this trigger type.
 */
using UnityEngine;

public class WaxTongTriggerController : BaseTriggerController
{
    public override void OnMaxContact()
    {
    }
}
