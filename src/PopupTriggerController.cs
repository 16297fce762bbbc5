using UnityEngine;

/// <summary>
/// Opens the pop-up prefab named popup_name on max contact, unless a pop-up is already open.
/// </summary>
public class PopupTriggerController : BaseTriggerController
{
    public string popup_name;

    public override void OnMaxContact()
    {
        if (GameObject.FindGameObjectWithTag("PopUp"))
        {
            return;
        }
        BasePopUp.Show<BasePopUp>(popup_name);
        isFinish = true;
    }
}
