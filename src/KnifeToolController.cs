/*
 * Declares a tool controller that adds no members and uses BaseToolController's behavior
 * unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public class KnifeToolController : BaseToolController
{

}
