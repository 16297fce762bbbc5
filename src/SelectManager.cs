/*
 * Drives the level select page. Init gives each button in btns the sprite select/{n}.png, with n
 * starting at 1, plus zero scale and a touch base scale. Once loading is removed, ShowAni may play
 * the opening story, slides in the two models and pops the buttons in. OnClickLevel plays the
 * level voice, shows a particle on the chosen button, disables all buttons and loads the level
 * scene after a delay. The unlock hooks unlock each button's BaseTool or close the menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SelectManager : GamePageManager
{
    public SpriteRenderer bg;

    public RectTransform[] btns;

    public Particle2DSystem click_particle;

    public Transform left_model;
    public Transform right_model;

    public MenuController menu_controller;

    /// <summary>
    /// Skips the story when running in the macOS editor.
    /// </summary>
    bool show_story = Application.platform != RuntimePlatform.OSXEditor;

    protected override void Start()
    {
        base.Start();
    }

    protected override void Init()
    {
        bg.sprite = BasePageManager.loadedSprite["Lv3/sofa.png"];
        
        float s = Helper.FloatP(0.8f, 0.9f);
        int index = 0;
        foreach(RectTransform r in btns)
        {
            index += 1;
            // Buttons start at zero scale, and ShowAni grows them in later.
            r.localScale = Vector3.zero;
            UITouchScale scale = r.GetComponent<UITouchScale>();
            if(scale)
            {
                scale.baseScale = new Vector3(s,s,s);
            }

            Image image = r.GetComponent<Image>();
            if(image)
            {
                string name = string.Format("select/{0}.png",index);
                image.sprite = BasePageManager.loadedSprite[name];
            }
        }
    }


    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("babycare_map", false);
        StartCoroutine(ShowAni());
    }



    IEnumerator ShowAni()
    {
        yield return new WaitForEndOfFrame();



        // The story plays only once, because the flag is set right after it starts; the 9-second
        // wait holds the rest of the intro behind it.
        if(show_story && !GameData.GetInstance().HasShowStory)
        {
            StoryBoardPopup.ShowStoryBoard("bg/story.png","vo/MC/Opening",7);

            GameData.GetInstance().HasShowStory = true;
            yield return new WaitForSeconds(9f);
        }

        yield return new WaitForSeconds(1.0f);
        float left_x = Helper.FloatP(-0.48f,-0.48f);
        left_model.DOLocalMoveX(left_x,0.6f).SetEase(Ease.OutBack);

        yield return new WaitForSeconds(0.3f);
        float right_x = Helper.FloatP(2.3f,2.3f);
        right_model.DOLocalMoveX(right_x,0.6f).SetEase(Ease.OutBack);

        yield return new WaitForSeconds(0.6f);


        float scale = Helper.FloatP(0.8f,0.9f);
        for(int i = 0; i < btns.Length; i++)
        {
            RectTransform btn = btns[i];
            // btn is declared inside the loop, so each completion callback bobs its own button.
            // Delays are staggered by 0.3 s, so the third button starts at 0.6 s.
            btn.DOScale(scale,1.0f).SetDelay(i * 0.3f).OnComplete(()=>{
                Helper.PlayDownTop(btn,UnityEngine.Random.Range(1.0f,2.0f),10);
            });
        }
    }

    public void OnClickBack()
    {
        Loading.Create("HomeScene", 1.0f);
    }

    public void OnClickPlay()
    {
    }

    public void OnClickLevel(int id)
    {
        // D2 pads the id with a zero: id 3 gives vo/select/03 and later Level03Scene.
        string vo = string.Format("vo/select/{0:D2}",id);
        AudioManager.Instance.PlaySoundEffect(vo, 1f);

        float delay_ = 2.0f;
        // Levels 3 and 4 wait 3 seconds instead of 2 before loading.
        if(id == 4 || id == 3)
        {
            delay_ = 3;
        }

        Helper.DelayCall(delay_,()=>{
            string name_ = string.Format("Level{0:D2}Scene", id);
            Loading.Create(name_, 1.0f);
        });


        // id is 1-based against btns.
        RectTransform btn = btns[id - 1];
        if(click_particle)
        {
            click_particle.transform.SetParent(btn);
            click_particle.transform.localScale = Vector3.one;
            click_particle.transform.localPosition = Vector3.zero;
            Helper.DelayCall(0.2f,()=>{
                click_particle.ResetParticle();
                click_particle.Play();
            });
            Helper.DelayCall(1.0f,()=>{
                click_particle.Stop();
            });
        }
        // Disabling every Button prevents a second level pick while the load is pending; each
        // entry must have a Button.
        foreach(RectTransform r in btns)
        {
            r.GetComponent<Button>().enabled = false;
        }
    }

    protected override void OnUnlockLevels()
    {
        foreach(RectTransform r in btns)
        {
            BaseTool tool = r.GetComponent<BaseTool>();
            if(tool)
            {
                tool.Unlock();
            }
        }
    }

    protected override void OnUnlockFull()
    {
        if(menu_controller)
        {
            menu_controller.CloseMenu();
        }
    }
}
