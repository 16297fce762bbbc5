/*
 * A confirmation popup for entering the map. Yes calls GamePageManager.EnterMap without closing
 * the popup; No closes it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MapPopUp : BasePopUp
{
	public Image bg;
    public Image cha;
    public Image gou;

	protected override void OnStart()
	{
		base.OnStart();

		bg.sprite = loadedSprite["UI/map/back.png"];
        cha.sprite = loadedSprite["UI/map/cha.png"];
        gou.sprite = loadedSprite["UI/map/gou.png"];
	}

    public void OnClickNo()
    {
        Close();
    }

    public void OnClickYes()
    {
        GamePageManager.GetInstance().EnterMap();
    }

	public override void Close()
	{
		base.Close();
	}
}
