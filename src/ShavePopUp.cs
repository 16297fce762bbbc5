/*
 * Sets the shave popup's background and gives button i the sprite UI/shave/{5+i}.png, so the first
 * button gets 5.png.
 */
using UnityEngine;
using UnityEngine.UI;
public class ShavePopUp : BasePopUp
{
    public Image bg;
    public Image[] buttons;


    protected override void OnStart()
    {
        base.OnStart();

        bg.sprite = loadedSprite["UI/hair/dibu.png"];

		for (int i=0;i<buttons.Length;i++)
		{
			var b = buttons[i];
			var url = string.Format("UI/shave/{0}.png", 5 + i);
			b.sprite = loadedSprite[url];
		}
    }
}
