/*
 * At maximum contact, calls ShowFen on the tool's SpoonController, if the tool has one.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class PowerTriggerController : BaseTriggerController
{
    public override void OnMaxContact()
    {
        SpoonController spoon = m_tool.GetComponent<SpoonController>();
        if(spoon)
            spoon.ShowFen();
    }
}
