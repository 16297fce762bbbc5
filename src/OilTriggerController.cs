/*
 * Declares no members of its own, so it behaves exactly as PopupTriggerController.
 */
using UnityEngine;
using DG.Tweening;

public class OilTriggerController : PopupTriggerController
{
}
