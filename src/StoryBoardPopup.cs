/*
 * Story-board popup that shows a background image, plays a sound and closes itself after soundTime
 * seconds. ShowStoryBoard creates it and fills bgUrl, sound and soundTime. Start appends bgUrl to
 * preLoadTextures as a sprite before the base loading runs, so OnStart can look it up in
 * loadedSprite.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StoryBoardPopup : BasePopUp
{
	public Image bg;

	public RawImage txtInfo;

	[HideInInspector]
	public string bgUrl;
	[HideInInspector]
	public string txtInfoUrl;

	[HideInInspector]
	public string sound;

	[HideInInspector]
	public float soundTime;
	protected override IEnumerator Start()
	{
		// A new array is built so the extra sprite is added without changing the entries already
		// listed.
		List<BasePageManager.Asset> getAssets = new List<BasePageManager.Asset>(preLoadTextures);
		BasePageManager.Asset asset = new BasePageManager.Asset();
		asset.path = bgUrl;
		asset.type = BasePageManager.AssetType.Sprite;

		getAssets.Add(asset);
		preLoadTextures = getAssets.ToArray();

		return base.Start();
	}

	protected override void OnStart()
	{
		Debug.Log("bgUrl~~~"+bgUrl);

		// The background is set only when bgUrl was loaded; otherwise the image keeps its current
		// sprite.
		if (loadedSprite.ContainsKey(bgUrl))
		{
			bg.sprite = loadedSprite[bgUrl];
			bg.SetNativeSize();
		}

		base.OnStart();

	}

	protected override void OnShow()
	{
		base.OnShow();

		AudioManager.Instance.PlayMusic(sound, 1, false, false);

		// Closes automatically once soundTime seconds have passed.
		Invoke("Close", soundTime);
	}

	public static StoryBoardPopup ShowStoryBoard(string bgurl, string txtInfoUrl, string sounds, float soundTime)
	{
		var ui = BasePopUp.Show<StoryBoardPopup>("StoryBoardPopup");

		ui.bgUrl = bgurl;
		ui.txtInfoUrl = txtInfoUrl;
		ui.sound = sounds;
		ui.soundTime = soundTime;

		return ui;
	}

	public static StoryBoardPopup ShowStoryBoard(string bgurl, string sounds, float soundTime)
	{
		var ui = BasePopUp.Show<StoryBoardPopup>("StoryBoardPopup");

		ui.bgUrl = bgurl;
		ui.sound = sounds;
		ui.soundTime = soundTime;

		return ui;
	}
	public override void Close()
	{
		// Cancels the pending timed Close, so a manual close is not followed by a second one.
		CancelInvoke("Close");
		base.Close();
		AudioManager.Instance.StopMusicByPath(sound);
	}

}
