/*
 * Serves as the base for each level page. Start records the level number from the scene name and
 * begins preloading. Once preloading completes, the page subscribes to unlock messages, runs the
 * subclass Init and removes the loading screen before calling OnLoadingRemoved. It also pauses
 * time during full-screen ads, tweens tools in and out, and checks tool completion. It plays
 * throttled random sounds through one lazily added AudioSource and shows particle bursts and scene
 * locks. OnDestroy undoes the subscriptions made in Start and PreLoadComplete.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using DG.Tweening;

public abstract class GamePageManager : BasePageManager
{

    [HideInInspector]
    public bool STEP_1;

    [HideInInspector]
    public bool STEP_2;

    [HideInInspector]
    public bool STEP_3;

    [HideInInspector]
    public bool STEP_4;

    [HideInInspector]
    public bool STEP_5;

    /// <summary>
    /// Called after preloading, once the unlock listeners are registered and before the loading
    /// screen is removed.
    /// </summary>
    protected abstract void Init();

    /// <summary>
    /// Called when the loading screen finishes its removal, or right away if there is no loading
    /// screen.
    /// </summary>
    protected abstract void OnLoadingRemoved();

    /// <summary>
    /// Set in Start, so it refers to the most recently started page.
    /// </summary>
    public static GamePageManager gamePageInstance; // pageInstance

    public Image[] tips;

    public string tips_format;

    protected void LoadTips()
    {
        // The format takes a 1-based index: with a format of "tip_{0}", tips[0] gets sprite
        // "tip_1". The names are looked up in loadedSprite, so those sprites must be loaded before
        // this runs.
        for (int i = 0; i < tips.Length; i++)
        {
            var idx = i + 1;
            var spriteName = string.Format(tips_format, idx);

            var img = tips[i];
            img.sprite = loadedSprite[spriteName];
        }
    }

    [Header("Particles")]


    public Particle2DSystem levelfinishParticle;

    public Particle2DSystem quanpingsmallParticle;

    public Particle2DSystem screenShotParticle;

    public Particle2DSystem levelPopParticle;

    protected virtual void Start()
    {
        // These ad handlers are removed again in OnDestroy.
        PluginManager.Instance.OnAdsShowHandler += OnAdsShowHandler;
        PluginManager.Instance.OnAdsRemoveHandler += OnAdsRemoveHandler;

        var name = gameObject.scene.name;
        int lv = 0;
        // Level scenes are named "Level" + number + "Scene", such as "Level03Scene" giving 3; any
        // other name leaves the current level unchanged.
        if (Int32.TryParse(name.Replace("Level", "").Replace("Scene", ""), out lv))
        {
            UnlockManager.currentLv = lv;
        }
        gamePageInstance = this;
        // The page's sprites receive OnDown/OnMove/OnUp touches from its input manager.
        gameObject.AddComponent<SpriteLayerInputManager>();
        StartPreLoad();
    }

    public static GamePageManager GetInstance()
    {
        return gamePageInstance;
    }

    protected string[] sounds = new string[] { "common 1", "common 2", "common 3", "common 4", "common 5", "common 6", "common 7", "common 8", "common 9" };

    /// <summary>
    /// Last clip index picked; -1 means none yet, so the first draw is always accepted.
    /// </summary>
    private int m_soundIndex = -1;

    private void OnAdsShowHandler(AdType at)
    {
        // A full-screen ad freezes game time; OnAdsRemoveHandler resumes it at normal speed 1.
        if (at == AdType.FULL)
        {
            Time.timeScale = 0;
        }
    }

    private void OnAdsRemoveHandler(AdType at)
    {
        if (at == AdType.FULL)
        {
            Time.timeScale = 1;
        }
    }

    public virtual void OnCameraStart() { }

    public virtual void OnCameraOver() { }

    /// <summary>
    /// 主页预加载完成后
    /// </summary>
    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
        // Listeners are added only after preloading, so this page gets no unlock messages sent
        // while it loads.
        Messenger.AddListener(GameManager.EVENT_UNLOCK_CONTENT, OnUnlockContents);
        Messenger.AddListener(GameManager.EVENT_UNLOCK_LEVEL, OnUnlockLevels);
        Messenger.AddListener(GameManager.EVENT_UNLOCK_NOADS, OnUnlockNoAds);
        Messenger.AddListener(GameManager.EVENT_UNLOCK_FULL, OnUnlockFull);
        Init();

        RemoveLoading();


    }

    protected void RemoveLoading()
    {
        // With a loading screen, OnLoadingRemoved waits for its OnRemoved callback; without one it
        // runs at once.
        if (Loading.current)
        {
            Loading.current.OnRemoved += (loading) =>
            {
                OnLoadingRemoved();
            };
            Loading.current.Remove();
        }
        else
        {
            OnLoadingRemoved();
        }


    }

    public void HideTool(RectTransform tran)
    {
        // The original scale comes from UGUIDrag and is restored after the image is hidden. This
        // lets a later ShowTool, which tweens back to the current scale, grow the tool to full
        // size.
        var scale = tran.GetComponent<UGUIDrag>().GetOriginScale();
        tran.DOScale(0, 1).OnComplete(() =>
        {
            var img = tran.GetComponent<Image>();
            img.enabled = false;
            tran.localScale = scale;
        });
    }

    public void ShowTool(RectTransform tran)
    {
        // The tool grows from zero to this saved scale over one second, after a half-second delay.
        var s = tran.localScale;
        tran.localScale = new Vector3(0, 0, 1);
        tran.gameObject.SetActive(true);

        var img = tran.GetComponent<Image>();
        img.enabled = true;
        tran.DOScale(s, 1).SetDelay(0.5f); ;
    }

    public void CheckFoamToolComplete(FoamTool tool)
    {
        if (tool.IsComplete())
        {
            tool.AddComplete();
        }
    }
    //擦画
    public void CheckScribbleCleanToolComplete(ScribbleCleanTool tool)
    {
        if (tool.IsComplete())
        {
            tool.OnComplete();
        }
    }

    //撕腊片
    public void CheckWaxPaperComplete()
    {
    }


    //接触伤口
    public void CheckHealTriggerComplete(CollisionTriggerTool healToolController)
    {
        // Complete unless a touched collider has a HealTriggerController that still reports hurt.
        // Colliders without one are skipped, and an empty list counts as complete.
        bool isComplete = true;
        foreach (Collider2D collider in healToolController.colliders)
        {
            var trigger = collider.gameObject.GetComponent<HealTriggerController>();
            if (trigger && trigger.IsHurt())
            {
                isComplete = false;
                break;
            }
        }

        if (isComplete)
        {
            healToolController.OnAllTrigger();
        }
    }

    protected virtual void OnUnlockContents()
    {
        // Unlock messages are forwarded only when a level UI controller exists.
        if (BaseLevelUIController.GetInstance())
        {
            BaseLevelUIController.GetInstance().OnUnlockContent();
        }
    }

    protected virtual void OnUnlockLevels()
    {
        if (BaseLevelUIController.GetInstance())
        {
            BaseLevelUIController.GetInstance().OnUnlockLevel();
        }
    }

    protected virtual void OnUnlockNoAds()
    {

    }

    protected virtual void OnUnlockFull()
    {

    }

    public virtual void CheckAllItemBuy()
    {

    }

    public void SetSounds(string[] snd)
    {
        sounds = snd;
    }

    /// <summary>
    /// Counts sound requests. PlayRandomSound plays only when the count wraps to 0, so with
    /// randCount 3 the first call plays, then one call in every three. ResetSoundRandCount sets it
    /// to randCount, so the next call wraps and plays.
    /// </summary>
    private int m_randCount = 3;

    /// <summary>
    /// Subclasses can change how often sounds play; a value of 1 plays on every call.
    /// </summary>
    protected int randCount = 3;

    public void ResetSoundRandCount()
    {
        m_randCount = randCount;
    }

    AudioSource soundAudio
    {
        get
        {
            // Added on first use as a non-looping source, so pages without sounds get no
            // AudioSource.
            if (!m_soundAudio)
            {
                m_soundAudio = this.gameObject.AddComponent<AudioSource>();
                m_soundAudio.loop = false;
                m_soundAudio.playOnAwake = false;
            }
            return m_soundAudio;
        }
    }

    private AudioSource m_soundAudio;

    public void PlayRandomSound()
    {
        m_randCount++;

        if (m_randCount >= randCount)
        {
            m_randCount = 0;
        }

        if (m_randCount != 0)
        {
            return;
        }

        // Redraws until the index differs from the last one, so the same clip never plays twice in
        // a row. With fewer than two sounds the first draw is taken, since it could never differ.
        while (true)
        {
            int r = UnityEngine.Random.Range(0, sounds.Length);
            if (m_soundIndex != r || sounds.Length < 2)
            {
                m_soundIndex = r;
                break;
            }
        }

        var clip = Resources.Load<AudioClip>(sounds[m_soundIndex]);
        // PlayOneShot lets this clip overlap any still playing on the same source.
        soundAudio.PlayOneShot(clip, 1f);
    }

    public void EnterMap()
    {
        Loading.Create("SelectScene", 0f);
    }

    public void PlayRandomSoundImmediately()
    {
        // Plays regardless of the throttle, but the count still advances, which shifts when
        // PlayRandomSound next plays.
        m_randCount++;


        while (true)
        {
            int r = UnityEngine.Random.Range(0, sounds.Length);
            if (m_soundIndex != r || sounds.Length < 2)
            {
                m_soundIndex = r;
                break;
            }
        }

        var clip = Resources.Load<AudioClip>(sounds[m_soundIndex]);
        soundAudio.PlayOneShot(clip, 1f);
    }

    public void PlayAudio(string path, bool addRandomCount = true)
    {
        // Counting this sound toward the throttle delays the next random sound; the particle
        // methods pass false.
        if (addRandomCount)
        {
            m_randCount++;
        }

        var clip = Resources.Load<AudioClip>(path);
        soundAudio.PlayOneShot(clip, 1f);
    }

    public void StopSound()
    {
        soundAudio.Stop();
    }

    /// <summary>
    /// Resets the level UI on the object tagged Canvas and the view on the object tagged GameView,
    /// skipping either object when it is not found.
    /// </summary>
    public virtual void Reset()
    {
        GameObject canvas = GameObject.FindGameObjectWithTag("Canvas");
        if (canvas != null)
        {
            BaseLevelUIController levelUI = canvas.GetComponent<BaseLevelUIController>();
            if (levelUI)
            {
                levelUI.Reset();
            }
        }

        GameObject gameView = GameObject.FindGameObjectWithTag("GameView");
        if (gameView)
        {
            BaseLevelViewController view = gameView.GetComponent<BaseLevelViewController>();
            view.Reset();
        }
    }

    public void ShowSceneLock(string sceneId, Action onLockRemoved)
    {
        // A locked scene gets the SceneLocked prefab, which holds the callback; an unlocked scene
        // runs the callback at once.
        if (!UnlockManager.instance.GetMapSceneUnlockStatus(sceneId))
        {
            var lockPrefab = Resources.Load<Transform>("SceneLocked");
            var go = Instantiate(lockPrefab);
            var lockCtl = go.GetComponent<ScenLockedController>();
            lockCtl.unlockId = sceneId;
            lockCtl.removed = onLockRemoved;
            var canvas = GameObject.FindWithTag("Canvas").transform;
            // Placed last under the canvas so it draws above the other UI, centered at unit scale.
            go.SetParent(canvas);
            go.SetAsLastSibling();
            go.localScale = Vector3.one;
            go.localPosition = Vector3.zero;
        }
        else
        {
            if (onLockRemoved != null)
            {
                onLockRemoved();
            }
        }
    }

    public virtual void OnCloseRateUs()
    {

    }


    public void PlaySmallParticle(float x = 0)
    {
        if (quanpingsmallParticle)
        {
            PlayAudio("sound/tool_complete", false);
            PlayParticle(quanpingsmallParticle);
        }
    }

    /// <summary>
    /// Plays the system, then after time seconds stops it and puts it back at its starting local
    /// position. The stop runs through a DOTween sequence on scaled time, so a full-screen ad's
    /// timeScale of 0 also holds it.
    /// </summary>
    void PlayParticle(Particle2DSystem particle, float time = 0.6f)
    {

        var pos = particle.transform.localPosition;
        particle.transform.localPosition = new Vector3(pos.x, pos.y, pos.z);
        particle.Play();

        var seq = DOTween.Sequence();
        seq.AppendInterval(time);
        seq.AppendCallback(() =>
        {
            particle.Stop(false);
            particle.transform.localPosition = new Vector3(pos.x, pos.y, pos.z);
        });
    }


    public void PlayFullParticle()
    {
        if (levelfinishParticle)
        {
            PlayAudio("sound/superpower", false);
            PlayParticle(levelfinishParticle);
        }
    }

    public void PlayShotParticle()
    {
        if (screenShotParticle)
        {
            PlayAudio("sound/superpower", false);
            PlayParticle(screenShotParticle);
        }
    }

    public void PlayLevelPopUpParticle()
    {
        if (levelPopParticle)
        {
            PlayAudio("sound/superpower", false);
            PlayParticle(levelPopParticle);
        }
    }

    public void OnClickMap()
    {
        BasePopUp.Show<MapPopUp>("MapPopUp", null);
    }

    /// <summary>
    /// Removes the Messenger listeners and ad handlers added in PreLoadComplete and Start before
    /// the base teardown.
    /// </summary>
    protected override void OnDestroy()
    {
        Messenger.RemoveListener(GameManager.EVENT_UNLOCK_CONTENT, OnUnlockContents);
        Messenger.RemoveListener(GameManager.EVENT_UNLOCK_LEVEL, OnUnlockLevels);
        Messenger.RemoveListener(GameManager.EVENT_UNLOCK_NOADS, OnUnlockNoAds);
        Messenger.RemoveListener(GameManager.EVENT_UNLOCK_FULL, OnUnlockFull);
        PluginManager.Instance.OnAdsShowHandler -= OnAdsShowHandler;
        PluginManager.Instance.OnAdsRemoveHandler -= OnAdsRemoveHandler;
        base.OnDestroy();
    }
}
