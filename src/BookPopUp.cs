/*
 * Opens the book puzzle with its own background and base sprites and a voice line, then announces
 * OnFinishBook one second after the puzzle is complete.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BookPopUp : PinTuPopUp {

	public Image bench;

	protected override void OnPinTuComplete()
	{
		base.OnPinTuComplete ();
		Helper.DelayCall (1f, () => {
			Messenger.DispatchEvent ("OnFinishBook");
		});
	}

    protected override void OnStart() {
        base.OnStart();
		bg.sprite = loadedSprite ["Lv4/shu.png"];
		bench.sprite = loadedSprite ["Lv4/dilan.png"];
		AudioManager.Instance.PlaySoundEffect ("vo/level04/4_2");
    }
}
