using UnityEngine;

/// <summary>
/// Book spot of a baby: when the baby wishes for the book, the baby waits for the book puzzle and
/// the pop-up named popup_name ("BookPopUp") opens.
/// </summary>
public class BookTriggerController : PopupTriggerController {

	public override void OnMaxContact ()
	{
		Level04ModelController m_model = GetComponentInParent<Level04ModelController> ();
		if (m_model && m_model.CheckCanUseBook ()) {
			m_model.AddFinishBookCallBack ();
			base.OnMaxContact ();
		}
	}
}
