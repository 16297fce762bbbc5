using UnityEngine;
using UnityEngine.UI;

public class Level01Manager : GamePageManager
{
    public Level01UIController uiController;

    public Level01ViewController viewController;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null before the manager wakes and after it
    /// is destroyed.
    /// </summary>
    public static Level01Manager Instance = null;

    public SpriteRenderer bg_bath;
    public SpriteRenderer bg_bed;
    public SpriteRenderer front_tub;

    public SpriteRenderer bubble_full;
    public SpriteRenderer water_bottom;
    public SpriteRenderer water_top;

    public Image ui_water_bottom;
    public Image ui_water_top;

    public Image screen_full_water;

    bool is_play_fifteen;
    bool is_play_fourteen;
    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("babycare_level01", false);
    }

    void Awake()
    {
        Instance = this;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Instance = null;
    }

    protected override void Init()
    {
        // Both controllers are initialised before any sprite is assigned.
        uiController.Init();
        viewController.Init();

        bg_bath.sprite = loadedSprite["bg/bg_bath.png"];
        bg_bed.sprite = loadedSprite["bg/bg_bed.png"];
        
        front_tub.sprite = loadedSprite["lv1/bath/xizaopengban.png"];

        bubble_full.sprite = loadedSprite["lv1/bath/muyupaopao.png"];
        water_bottom.sprite = loadedSprite["lv1/bath/shui_xia.png"];
        // The same water sprites go to the world renderers and to the UI images.
        ui_water_bottom.sprite = loadedSprite["lv1/bath/shui_xia.png"];

        water_top.sprite = loadedSprite["lv1/bath/shui_shang.png"];
        ui_water_top.sprite = loadedSprite["lv1/bath/shui_shang.png"];

        screen_full_water.sprite = loadedSprite["lv1/bath/jintoushui.png"];
    }

    public void PlayLevelVo(int id)
    {
        // D2 pads to two digits: id 5 gives vo/level01/05 and id 15 gives vo/level01/15.
        string file = string.Format("vo/level01/{0:D2}", id);

        AudioManager.Instance.PlaySoundEffect(file); 
    }

    public void PlayLevelVo15()
    {
        if (is_play_fifteen)
            return;

        PlayLevelVo(15);

        is_play_fifteen = true;
    }

    public void PlayLevelVo14()
    {
        if (is_play_fourteen)
            return;

        PlayLevelVo(14);

        is_play_fourteen = true;
    }

    public void RandomSoundFile()
    {
        Helper.RandomPlayRandomFile();
    }

    public override void OnCameraStart()
    {
        // Base handling runs first, then the event is passed on to the UI controller.
        base.OnCameraStart();

        uiController.OnCameraStart();
    }

    public override void OnCameraOver()
    {
        base.OnCameraOver();
        uiController.OnCameraOver();
    }
}
