/*
 * Sets up level four: it keeps a static Instance, initialises its UI and view controllers and
 * assigns background sprites from BasePageManager.loadedSprite. Once loading is removed, it starts
 * the UI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.UI;

public class Level04Manager : GamePageManager
{
    public SpriteRenderer bg;
    public SpriteRenderer bed_bg, beizi_bg;
    public Image bench_bg;
    public Image bed_ui;
    public Level04UIController uiController;
    public Level04ViewManager viewController;

    public static Level04Manager Instance;

    protected List<int> list_left_model = new List<int>()
    {
        1,2,3,4,5,6
    };
    protected List<int> list_right_model = new List<int>()
    {
        1,2,3,4,5,6
    };
    public int GetRandomId( int model_id)
    {
        // model_id 1 draws from the left list and any other value from the right. Each draw
        // removes its entry, so ids 1 to 6 come out without repeats; once a list is empty, each
        // draw picks from a fresh 1 to 6 list.
        List<int> target_list = model_id == 1 ? list_left_model : list_right_model;
        if (target_list.Count <= 0)
        {
            target_list = new List<int>()
            {
                1,2,3,4,5,6
            };
        }
        // Integer Random.Range excludes the upper bound, giving an index from 0 to Count-1.
        int rand_id = Random.Range(0,target_list.Count);
        int target_id = target_list[rand_id];
        target_list.RemoveAt(rand_id);
        return target_id;
    }
    void Awake()
    {
        // Set before any Start: the babies' Start draws their wishes through Instance.
        Instance = this;
    }
    protected override void Init()
    {
        uiController.Init();
        viewController.Init();
        bg.sprite = BasePageManager.loadedSprite["Lv4/bg.png"];
        bench_bg.sprite = BasePageManager.loadedSprite["Lv4/dilan.png"];
        bed_bg.sprite = BasePageManager.loadedSprite["Lv4/1.png"];
        bed_ui.sprite = BasePageManager.loadedSprite["Lv4/1.png"];
        beizi_bg.sprite = BasePageManager.loadedSprite["Lv4/5.png"];
    }
    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("babycare_level04");
        uiController.StartGame();
        StartCoroutine(ShowAni());
    }
    private IEnumerator ShowAni()
    {
        yield return new WaitForEndOfFrame();
    }
    public void RandomUnhappyVo()
    {
        Helper.RandomBabyUnhappy();
    }

}
