/*
 * On max contact, wax is shown on the current tool if it has a WaxStickController; other tools are
 * ignored.
 */
using UnityEngine;

public class WaxBottleTriggerController : BaseTriggerController
{
    public override void OnMaxContact()
    {
        WaxStickController comp = m_tool.GetComponent<WaxStickController>();
        if (comp)
            comp.ShowWax();
    }
}
