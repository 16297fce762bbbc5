/*
 * Level UI controller that registers itself as a static singleton in Awake; other code reaches it
 * through GetInstance. It runs a looping DOTween hint pointer, scales the shoot and map buttons in
 * and out, and switches tools between the gray and default materials and between enabled and
 * disabled drag and touch. Reset resets every configured tool group, restores tool positions and
 * Image visibility, then calls StartGame. StartGame waits two seconds and then asks
 * GamePageManager to show a lock over the scene if it is still locked. OnUnlockLevel and
 * OnUnlockContent unlock tools that match an IAP shop type.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;



public class BaseLevelUIController : MonoBehaviour
{

	/// <summary>
	/// Assigned in Awake, so GetInstance returns the most recently awoken controller. If two
	/// controllers are alive, the later one wins.
	/// </summary>
	protected static BaseLevelUIController instance;

	public Material grayMaterial;

	public FoamTool[] foamTools;

	public FoamCleanTool[] foamCleanTools;

	public ScribbleTool[] scribbleTools;

	public ScribbleCleanTool[] scribbleCleanTools;

	public CollisionTriggerTool[] triggerTools;

	public MakeupTool[] makeupTools;

	public GameObject[] all_tools;

	public GameObject[] needResetActiveTools;

	public GameObject[] needResetHideTools;

	/// <summary>
	/// The field initializer reads GameData.isGrey once, when the component is created; later
	/// changes to GameData.isGrey are not picked up.
	/// </summary>
	protected bool isShowAllGray = GameData.isGrey;

	public UnityEvent onAllDone;

	public RectTransform shoot_btn;

	public RectTransform map_btn;

	public RectTransform tip;

	/// <summary>
	/// Holds the running hint sequence so the next TipFromTo, TipClick or HideTip can kill it
	/// first. Without that, two loops would fight over the tip's anchored position.
	/// </summary>
	protected Sequence tip_seq;

	public Image banner;

	public virtual void HideTip()
	{
        tip.gameObject.SetActive(false);
        if (tip_seq != null)
        {
            tip_seq.Kill();
            // Nulled after Kill so the next call skips killing a sequence that is already dead.
            tip_seq = null;
        }
    }

    public virtual void TipFromTo(Vector2 from_pos, Vector2 to_pos, float time_ = 0.8f)
	{
		if (tip_seq != null) tip_seq.Kill();
		// The tip snaps to from_pos before the sequence is built, so every loop starts from there.
		tip.anchoredPosition = from_pos;
		tip_seq = DOTween.Sequence();

		// One cycle moves out in time_ and back in 0.2 × time_. With the default 0.8s that is 0.8s
		// out plus 0.16s back, a 0.96s cycle, repeated until killed because of SetLoops(-1).
		tip_seq.Append(tip.DOAnchorPos(to_pos, time_, false));
		tip_seq.Append(tip.DOAnchorPos(from_pos, 0.2f * time_, false));
		tip_seq.SetLoops(-1);
		tip.gameObject.SetActive(true);
    }

    public void TipClick(Vector2 pos, float time_ = 1f, float height = 20f, bool flip = false) {
        if (tip_seq != null) tip_seq.Kill();
        tip.anchoredPosition = pos;
        // A scale of (-1,-1,1) mirrors both axes, which turns the pointer 180 degrees. The else
        // branch resets the scale to one so an earlier flip does not carry over.
        if (flip)
        {
            tip.transform.localScale = new Vector3(-1, -1, 1);
        }
        else {
            tip.transform.localScale = Vector3.one;
        }

        tip_seq = Helper.PlayDownTop(tip, time_, height);
		tip.gameObject.SetActive(true);
	}

	public void HideUIBtn()
	{
		// These button methods only tween the scale, so the buttons stay active; OnCameraStart
		// hides them with SetActive instead.
		shoot_btn.DOScale(0, 0.5f);
		map_btn.DOScale(0, 0.5f);
	}

	public void ShowUIBtn()
	{
		shoot_btn.DOScale(1, 0.5f);
		map_btn.DOScale(1, 0.5f);
	}

	public void HideUIMapBtn(float ani_time = 0.5f)
	{
		map_btn.DOScale(0, ani_time);
    }

	public void ShowUIMapBtn(float ani_time = 0.5f)
	{
	    map_btn.DOScale(1, ani_time);
    }

	public void ShowUIShootBtn(float ani_time = 0.5f)
	{
		shoot_btn.DOScale(1, ani_time);
	}

	public void HideUIShootBtn(float ani_time = 0.5f)
	{
		shoot_btn.DOScale(0, ani_time);
	}

	public void ShowStar(int i, bool needPlaySound = true)
	{
    }

	private void Awake()
	{
		instance = this;

        // The banner is shown only when running in the macOS editor and is hidden on every other
        // platform.
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            if (banner)
            {
                banner.gameObject.SetActive(true);
            }
        }
        else {
            if (banner)
            {
                banner.gameObject.SetActive(false);
            }
        }
    }

    public void StartGame()
	{
        StartCoroutine(ShowEnterAnimation());
    }

    public virtual IEnumerator ShowEnterAnimation() {
        yield return new WaitForSeconds(2);
        string sceneId = gameObject.scene.name;

        if (NeedShowLock(sceneId)) {
            // onUnlockScene is passed as the callback; it plays the small particle effect 0.5s
            // after it is called.
            GamePageManager.GetInstance().ShowSceneLock(sceneId, onUnlockScene);
        }
    }

    public static BaseLevelUIController GetInstance()
	{
		return instance;
	}

    public void onUnlockScene() {
        Helper.DelayCall(0.5f, () => {
            GamePageManager.GetInstance().PlaySmallParticle();
        });
    }

    bool NeedShowLock(string sceneid) {
        bool need_lock_scene = true;
        // SceneShow and Level01Scene are never locked. Every other scene is locked until UnlockManager
        // reports it unlocked.
        need_lock_scene = (sceneid == "SceneShow" || sceneid == "Level01Scene") ? false : true;
        // UnlockManager is consulted only for scenes that are not exempt; the lock is needed when
        // it reports the scene as not unlocked.
        if (need_lock_scene) {
            need_lock_scene = (UnlockManager.instance.GetMapSceneUnlockStatus(sceneid) == false);
        }

        return need_lock_scene;
    }

    public virtual void Init()
	{

	}

	/// <summary>
	/// The order matters: tool groups are reset first, then positions and Image visibility are
	/// restored, and StartGame runs last. all_tools, needResetActiveTools and needResetHideTools
	/// are iterated without null checks, so they must be assigned. Each of their entries must carry
	/// a BaseTool or Image component.
	/// </summary>
	public virtual void Reset()
	{
		if (isShowAllGray)
		{
			SetAllGray();
		}

		if (foamTools != null && foamTools.Length > 0)
		{
			foreach (FoamTool tool in foamTools)
			{
				tool.Reset();
			}
		}

		if (foamCleanTools != null && foamCleanTools.Length > 0)
		{
			foreach (FoamCleanTool tool in foamCleanTools)
			{
				tool.ResetStatus();
			}
		}

		if (scribbleCleanTools != null)
		{
			foreach (ScribbleCleanTool tool in scribbleCleanTools)
			{
				tool.ResetStatus();
			}
		}

		if (scribbleTools != null && scribbleTools.Length > 0)
		{
			foreach (ScribbleTool tool in scribbleTools)
			{
				tool.ResetStatus();
			}
		}

		if (triggerTools != null)
		{
			foreach (CollisionTriggerTool tool in triggerTools)
			{
				tool.ResetStatus();
			}
		}

		if (makeupTools != null)
		{
			foreach (MakeupTool tool in makeupTools)
			{
				tool.ResetStatus();
			}
		}

		foreach (GameObject obj in all_tools)
		{
			BaseTool baseTool = obj.GetComponent<BaseTool>();
			baseTool.ResetPosition();
		}

		foreach (GameObject go in needResetActiveTools)
		{
			go.GetComponent<Image>().enabled = true;
		}

		foreach (GameObject go in needResetHideTools)
		{
			go.GetComponent<Image>().enabled = false;
		}

		StartGame();
	}

	/// <summary>
	/// Null entries are skipped. GetComponents returns every BaseTool on the object, so one object
	/// can hold several tools. Only tools of type Full_Level are unlocked here, while
	/// OnUnlockContent handles Full_Decora.
	/// </summary>
	public virtual void OnUnlockLevel()
	{
        foreach (GameObject obj in all_tools)
        {
            if (obj == null)
            {
                continue;
            }

            BaseTool[] baseTools = obj.GetComponents<BaseTool>();
			foreach (BaseTool baseTool in baseTools)
			{
				if (baseTool.iapShopType == IapPopUp.IapShopType.Full_Level)
				{
					baseTool.Unlock();
				}
			}
        }
	}

    public virtual void OnUnlockContent()
    {
        foreach (GameObject obj in all_tools)
        {
            if (obj == null)
            {
                continue;
            }

            BaseTool[] baseTools = obj.GetComponents<BaseTool>();
            foreach (BaseTool baseTool in baseTools)
            {
                if (baseTool && baseTool.iapShopType == IapPopUp.IapShopType.Full_Decora)
                {
                    baseTool.Unlock();
                }
            }
        }
    }

    public void PlaySoundEffect(AudioClip clip)
	{
        AudioManager.Instance.PlaySoundEffect(clip);
    }

	public void TurnGray(GameObject obj)
	{
		// GetComponentsInChildren includes obj itself, so obj's own Image turns gray as well.
		Image[] imgs = obj.GetComponentsInChildren<Image>();
		foreach (Image img in imgs)
		{
			img.material = grayMaterial;
		}
	}

	public bool IsGray(Image img)
	{
		// This is a reference comparison, so only an Image that was assigned grayMaterial counts
		// as gray.
		return img.material == grayMaterial;
	}

	public void TurnNormalMaterial(GameObject obj)
	{
		Image[] imgs = obj.GetComponentsInChildren<Image>();
		foreach (Image img in imgs)
		{
            if (img)
            {
                // Setting the material to null makes the Image fall back to its default material,
                // which undoes TurnGray.
                img.material = null;
            }
        }
	}

	/// <summary>
	/// index addresses all_tools directly, so an out-of-range index throws. The material is
	/// restored first. Drag is re-enabled only when needDragReset is set. Then the jump animation
	/// plays and touch is enabled.
	/// </summary>
	public void TurnNormal(int index)
	{
		GameObject prefab = all_tools[index];

		TurnNormalNoJump(prefab);

		BaseTool tool = prefab.GetComponent<BaseTool>();
		if (tool)
		{
			tool.PlayJumpAnim();
		}

		EnableToolTouch(prefab);
	}

	public void TurnNormalNoJump(GameObject tool)
	{
		TurnNormalMaterial(tool);

		UGUIDrag drag = tool.GetComponent<UGUIDrag>();
		if (drag && drag.needDragReset)
		{
			EnableToolDrag(tool);
		}
	}

	private void SetAllGray()
	{
	}

	/// <summary>
	/// Disables dragging and sends the tool back to its start position in one step.
	/// </summary>
	public void DisableToolDragAndBack(GameObject obj)
	{
		UGUIDrag drag = obj.GetComponent<UGUIDrag>();
		if (drag)
		{
			drag.enabled = false;
			drag.BackPosition();
		}
	}

	public void DisableToolTouch(GameObject obj)
	{
		UITouchScale scale = obj.GetComponent<UITouchScale>();
		if (scale)
		{
			scale.enabled = false;
		}

		Button button = obj.GetComponent<Button>();
		if (button)
		{
			button.enabled = false;
		}
	}

	public void EnableToolTouch(GameObject obj)
	{
		UITouchScale scale = obj.GetComponent<UITouchScale>();
		if (scale)
		{
			scale.enabled = true;
		}

		Button button = obj.GetComponent<Button>();
		if (button)
		{
			button.enabled = true;
		}
	}

	/// <summary>
	/// Disabling drag also disables touch, and EnableToolDrag re-enables both, so the two stay
	/// paired.
	/// </summary>
	public void DisableToolDrag(GameObject obj)
	{
		UGUIDrag drag = obj.GetComponent<UGUIDrag>();
		if (drag)
		{
			drag.enabled = false;
		}

		DisableToolTouch(obj);
	}

	public void EnableToolDrag(GameObject obj)
	{
		UGUIDrag drag = obj.GetComponent<UGUIDrag>();
		if (drag)
		{
			drag.enabled = true;
		}

		EnableToolTouch(obj);
	}

	protected virtual void Start()
	{
		if (isShowAllGray)
		{
			SetAllGray();
		}
	}

	/// <summary>
	/// Requires UGUIDrag, BaseTool and a Graphic on obj. raycastTarget is set back to true so the
	/// tool can receive pointer events and be picked up again.
	/// </summary>
	public void BackPosAndStopSound(GameObject obj)
	{
		obj.GetComponent<UGUIDrag>().BackPosition();
		obj.GetComponent<BaseTool>().StopSounds();
        obj.GetComponent<BaseTool>().HideDraggingTip();

		obj.GetComponent<Graphic>().raycastTarget = true;
	}

	/// <summary>
	/// startIndex is passed to ShowStar. The tool's drag and touch are then turned off before the
	/// full-screen particle effect plays.
	/// </summary>
	public virtual void CompleteFinalTool(GameObject obj, int startIndex)
    {
        ShowStar(startIndex);

        DisableToolDrag(obj);

        GamePageManager.GetInstance().PlayFullParticle();
	}

	public void ShowMapPopup()
	{
        BasePopUp.Show<MapPopUp>("MapPopUp", null);
    }


    /// <summary>
    /// Mirrors Awake: the banner is toggled only in the macOS editor. OnCameraOver restores what
    /// this method hides.
    /// </summary>
    public virtual void OnCameraStart() {
        shoot_btn.gameObject.SetActive(false);
        map_btn.gameObject.SetActive(false);

        if (banner && Application.platform == RuntimePlatform.OSXEditor)
        {
            banner.gameObject.SetActive(false);
        }
    }

    public virtual void OnCameraOver() {
        shoot_btn.gameObject.SetActive(true);
        map_btn.gameObject.SetActive(true);

        if (banner && Application.platform == RuntimePlatform.OSXEditor)
        {
            banner.gameObject.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
