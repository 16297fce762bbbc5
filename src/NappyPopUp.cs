/*
 * Runs a decorating popup with four tool modes kept in chose_id: mode 1 paints with a pen colour
 * on the RenderTexturePainter, 2 clears the canvas and tints nappy_bg, 3 spawns draggable stick
 * images into stick_contain, and 4 loads a pattern sprite. OnClickTool switches the mode, and
 * ReloadIcons rebuilds the icon strip through EnableRedundant and ChangeImages. The strip's
 * buttons call the mode's update method with a 1-based index. Update draws only while enable_draw
 * is true, and it starts or stops a looping pen sound tracked by paint_sound_id. OnClose stops
 * input and hands design_contain to the level's UI controller.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class NappyPopUp : BasePopUp
{

    public RectTransform icon_parent;
    public RenderTexturePainter painter;
    /// <summary>
    /// Chooses the draw style in Update: when true, a press calls ClickDraw once; when false, a
    /// held button sends each frame's position to Drawing.
    /// </summary>
    bool m_clickDraw;
    public Image pattern_bg;
    public RectTransform design_contain;
    public RectTransform stick_contain;
    public Image bg;

    public SpriteRenderer nappy_bg;

    protected bool enable_draw;
    /// <summary>
    /// Active tool mode, 1 to 4; the icon click handlers read it at click time, not when they are
    /// wired.
    /// </summary>
    int chose_id = 1;
    /// <summary>
    /// Colours are written on a 0–255 scale. GetColor divides them by 255 and forces alpha to 1, so
    /// (0,126,255) becomes about (0, 0.494, 1, 1). There are twenty entries, reached by ids 1 to
    /// 20.
    /// </summary>
    Color[] COLOR_TBL = new Color[] {
        new Color(255,0,0),
        new Color(0,126,255),
        new Color(255,0,234),
        new Color(48,255,0),
        new Color(135,18,244),
        new Color(255,96,0),
        new Color(185,255,109),
        new Color(255,198,0),
        new Color(12,255,255),
        new Color(1,199,103),

        new Color(255,111,253),
        new Color(6,0,255),
        new Color(150,100,255),
        new Color(255,0,120),
        new Color(114,0,115),
        new Color(2,2,2),
        new Color(255,143,177),
        new Color(142,255,140),
        new Color(255,104,104),
        new Color(121,154,250),
    };


    protected Transform temp_stick;
    Sequence random_seq;
    /// <summary>
    /// Handle of the looping pen sound, null when none is playing. Each path that stops the sound
    /// also resets the handle, so it is never stopped twice.
    /// </summary>
    string paint_sound_id;

    public bool EnableDraw
    {
        set
        {
            enable_draw = value;
        }
    }

    protected override void OnStart()
    {
        base.OnStart();
        paint_sound_id = null;
        // Opens in mode 2, so the first strip built by ReloadIcons shows the colours icons, and
        // its clicks tint the background.
        chose_id = 2;
        ReloadIcons();
        StartCoroutine(ShowAni());

        // CreateStick instantiates this prefab, so it must be loaded before any stick is created.
        temp_stick = Resources.Load<Transform>("lv01_stick");

        float s = Helper.FloatP(0.9f, 1.0f);
        this.transform.localScale = new Vector3(s, s, s);


        Level01Manager.Instance.PlayLevelVo(19);

        bg.sprite = loadedSprite["lv1/diy/bg.png"];
    }
    IEnumerator ShowAni()
    {
        // Waits until the end of the first frame, then resets the background to white.
        yield return new WaitForEndOfFrame();
        UpdateCan(Color.white);
    }
    void RandomPenColor()
    {
        // Random.Range with ints excludes the upper bound, so ids run from 1 to 20, matching
        // COLOR_TBL.
        UpdatePenColor(Random.Range(1,21));
        // Set after UpdatePenColor, which resets colorChangeRate to 0; swapping these two lines
        // would leave it at 0.
        painter.colorChangeRate = 1;
    }
    void RandomCan()
    {
        UpdateCan(Random.Range(1,21));
    }

    void RandomStick()
    {
        // Ids 1 to 12, the number of slots ChangeImages shows in mode 3.
        CreateStick(Random.Range(1,13));
    }
    void RandomPattern()
    {
        UpdatePattern(Random.Range(1,13));
    }

    public void OnClickRandom()
    {
        // A chose_id outside 1 to 4 does nothing.
        switch(chose_id)
        {
            case 1:
            RandomPenColor();
            break;

            case 2:
            RandomCan();
            break;

            case 3:
            RandomStick();
            break;

            case 4:
            RandomPattern();
            break;
        }
    }

    /// <summary>
    /// Takes a 0-based index; callers pass their 1-based id minus one, so an id outside 1 to 20
    /// throws IndexOutOfRangeException. Alpha is rebuilt as 1, because dividing the table's default
    /// alpha of 1 by 255 would leave it nearly transparent.
    /// </summary>
    Color GetColor(int id)
    {
        Debug.Log("id~~~" + id);
        Color col = COLOR_TBL[id] / 255.0f;
        Color color = new Color(col.r,col.g,col.b,1);

        Debug.Log("color" + col.r + "," + col.g + "," + col.b + "," + color.a);

        return color;
    }

    public void UpdateCan(int id)
    {
        // Picking a background colour by id wipes whatever was painted on the canvas.
        painter.ClearCanvas();
        Color color = GetColor(id - 1);
        UpdateCan(color);
    }
    /// <summary>
    /// Only tints nappy_bg; unlike the id overload, it leaves the painted canvas intact.
    /// </summary>
    public void UpdateCan(Color color)
    {
        nappy_bg.color = color;
    }


    public void UpdatePenColor(int id = 1)
    {
        Color color = GetColor(id - 1);
        painter.penColor = color;

        // A picked colour resets colorChangeRate to 0; RandomPenColor raises it to 1 after this
        // call.
        painter.colorChangeRate = 0f;
    }

    public void CreateStick(int id)
    {
        Transform tran_ = Instantiate(temp_stick);
        // The prefab root must be a RectTransform; otherwise tran is null and the next line
        // throws.
        RectTransform tran = tran_ as RectTransform;
        tran.SetParent(stick_contain);
        tran.anchoredPosition = Vector2.zero;
        // Starts at zero scale so the stick stays hidden until its sprite loads; the callback then
        // sizes it natively and grows it to full scale over 0.2 seconds.
        tran.localScale = Vector3.zero;
        UGUIDrag drag = tran.GetComponent<UGUIDrag>();
        drag.dragingParentNode = stick_contain;

        string url =  string.Format("lv1/diy/tags/{0}.png",id);
        Image img = tran.GetComponent<Image>();
        StartCoroutine(Helper.ChangeSpriteAsync(url,img ,0,()=>{
            img.SetNativeSize();
            tran.DOScale(Vector3.one,0.2f);
        } ));
    }

    public void UpdatePattern(int id)
    {
        string url =  string.Format("lv1/diy/pattern/{0}.png",id);

        StartCoroutine(Helper.ChangeSpriteAsync(url,pattern_bg,0,()=>{
            // Restores full opacity once the sprite is loaded, undoing the fade to 0 that
            // CleanAllDesign applies.
            pattern_bg.color = Color.white;
        } ));

    }


    protected override void OnClose()
    {
        base.OnClose();

        // Drawing and stick dragging are switched off before design_contain is handed over, so the
        // handed-over design stops reacting to input.
        this.EnableDraw = false;
        EnableStickDrag(false);
        Level01Manager.Instance.uiController.UpdateDesign(this.design_contain);
    }


    /// <summary>
    /// Every child of stick_contain must carry a UGUIDrag; otherwise GetComponent returns null and
    /// the assignment throws.
    /// </summary>
    public void EnableStickDrag(bool flag)
    {
         for(int i = 0; i < stick_contain.childCount; i++)
        {
            Transform tran_ = stick_contain.GetChild(i);
            UGUIDrag drag = tran_.GetComponent<UGUIDrag>();
            drag.enabled = flag;
        }
    }

    /// <summary>
    /// Rebuilds the first length_ slots under parent_tran for the current mode. It parks the
    /// content at x -1018, wires each slot's click, and hides the icons and lock images. It then
    /// loads all the sprites, and the callback reveals them and slides the content to x 0 over 0.6
    /// seconds. parent_tran needs at least length_ children.
    /// </summary>
    void ChangeImages(RectTransform parent_tran,int length_ = 16)
    {
        float x = -1018;
        RectTransform content_tran = parent_tran.parent as RectTransform;
        content_tran.anchoredPosition = new Vector2(x,content_tran.anchoredPosition.y);


        int length = length_;
        string[] urls = new string[length];
        Image[] images = new Image[length];
        for(int i = 0; i < length; i++)
        {
            // index is declared inside the loop, so each click handler captures its own 1-based
            // value; slot 0 passes 1.
            int index = i + 1;
            string bg_url_format =  "lv1/diy/brush/{0}.png";
            // Mode 1 keeps the brush path and modes 2 to 4 replace it; slot 0 in mode 3 loads
            // lv1/diy/tags/1.png.
            switch (chose_id)
            {
                case 2:
                    bg_url_format = "lv1/diy/colors/{0}.png";
                    break;
                case 3:
                    bg_url_format = "lv1/diy/tags/{0}.png";
                    break;
                case 4:
                    bg_url_format = "lv1/diy/figure/{0}.png";
                    break;
            }

            string bg_url =  string.Format(bg_url_format,index);

            urls[i] = bg_url;

            RectTransform child = parent_tran.GetChild(i) as RectTransform;
            UITouchScale btn = child.GetComponent<UITouchScale>();
            // Clearing the listeners first keeps handlers from earlier reloads from stacking on
            // the same button.
            btn.onTouchClick.RemoveAllListeners();
            btn.onTouchClick.AddListener(()=>{
                // Clicking any icon stops a pen sound left over from a drag.
                if(paint_sound_id != null)
                {
                    AudioManager.Instance.StopMusicByGUID(paint_sound_id);
                    paint_sound_id = null;
                }

                switch (chose_id)
                {
                    case 1:
                        if(random_seq != null)
                        {
                            random_seq.Kill();
                            random_seq = null;
                        }
                        UpdatePenColor(index);
                        break;
                    case 2:
                        UpdateCan(index);
                        break;
                    case 3:
                        CreateStick(index);
                        break;
                    case 4:
                        UpdatePattern(index);
                        break;
                }
            });


            // Child 1 is the icon. Mode 1 places it at (-24, 31), and the other modes centre it
            // horizontally at a mode-specific height.
            RectTransform icon_tran = child.GetChild(1) as RectTransform;
            icon_tran.anchoredPosition = new Vector2(-24.0f,31.0f);
            if(chose_id == 2)
            {
                icon_tran.anchoredPosition = new Vector2(0.0f,18.0f);
            }
            else if(chose_id == 3)
            {
                icon_tran.anchoredPosition = new Vector2(0.0f,23.0f);
            }
            else if(chose_id == 4)
            {
                icon_tran.anchoredPosition = new Vector2(0.0f,18.0f);
            }

            Image icon_img = icon_tran.GetComponent<Image>();
            images[i] = icon_img;

            // Alpha 0 hides the icon until its new sprite has loaded; the callback then sets it to
            // white.
            icon_img.color = new Color(255,255,255,0);

            if(child.childCount >= 1)
            {
                // Child 0 is hidden during loading, and the callback shows it again only in mode
                // 1.
                child.GetChild(0).gameObject.SetActive(false);
            }

            BaseTool tool = child.GetComponent<BaseTool>();
            if(tool)
            {
                // Lock ids are per mode and slot: mode 3, slot 0 gives nappy_popup_3_0.
                tool.id = string.Format("nappy_popup_{0}_{1}",this.chose_id,i);
                tool.ConfigLock();
                if(tool.lockImg)
                {
                    // The lock image starts at scale 0, and the callback grows it to 1 over 0.2
                    // seconds.
                    tool.lockImg.transform.localScale = Vector3.zero;
                }
            }
        }
        StartCoroutine(Helper.ChangeSpritesAsync(urls,images,()=>{
            for(int i = 0; i < images.Length; i++)
            {
                images[i].color = Color.white;
            }

            if(chose_id == 1)
            {
                for(int i = 0; i < parent_tran.childCount; i++)
                {
                    Transform child = parent_tran.GetChild(i);
                    if(child.childCount >= 1)
                    {
                        child.GetChild(0).gameObject.SetActive(true);
                    }
                }
            }

            // This walks every child of parent_tran, including slots 12 to 15, even when those are
            // hidden in modes 3 and 4.
            for(int i = 0; i < parent_tran.childCount; i++)
            {
                Transform child = parent_tran.GetChild(i);
                BaseTool tool = child.GetComponent<BaseTool>();
                if(tool)
                {
                    if(tool.lockImg)
                    {
                        tool.lockImg.transform.DOScale(1,0.2f);
                    }
                }
            }

            // DOKill stops any slide still running from an earlier reload before the new slide
            // starts.
            content_tran.DOKill();
            content_tran.DOAnchorPosX(0.0f,0.6f);
        } ));
    }

    /// <summary>
    /// Shows or hides slots 12 to 15, so the strip has 16 slots when enabled and 12 when not. It
    /// also sets matching geometry: icon_parent x -976 with content width 2126, or x -744 with
    /// width 1590. icon_parent needs at least 16 children.
    /// </summary>
    void EnableRedundant(bool enable)
    {
        for(int i = 12; i <= 15; i++)
        {
            Transform child = icon_parent.GetChild(i);
            child.gameObject.SetActive(enable);
        }
        if(enable)
        {
            icon_parent.anchoredPosition = new Vector2(-976,icon_parent.anchoredPosition.y);
            RectTransform content_tran = icon_parent.parent as RectTransform;
            content_tran.sizeDelta = new Vector2(2126,content_tran.sizeDelta.y);
        }
        else
        {
            icon_parent.anchoredPosition = new Vector2(-744,icon_parent.anchoredPosition.y);
            RectTransform content_tran = icon_parent.parent as RectTransform;
            content_tran.sizeDelta = new Vector2(1590,content_tran.sizeDelta.y);
        }
    }

    void ReloadIcons()
    {
        float x = -1018;
        RectTransform parent_tran = icon_parent.parent as RectTransform;
        parent_tran.anchoredPosition = new Vector2(x,parent_tran.anchoredPosition.y);
        // Modes 1 and 2 use 16 slots and modes 3 and 4 use 12; any other chose_id only moves the
        // content's x.
        if(chose_id == 1)
        {
            EnableRedundant(true);
            ChangeImages(icon_parent, 16);
        }
        else if(chose_id == 2)
        {
            EnableRedundant(true);
            ChangeImages(icon_parent, 16);
        }
        else if(chose_id == 3)
        {
            EnableRedundant(false);
            ChangeImages(icon_parent,12);
        }
        else if(chose_id == 4)
        {
            EnableRedundant(false);
            ChangeImages(icon_parent,12);
        }
    }

    /// <summary>
    /// Only mode 1 enables drawing. Every switch stops the pen sound and rebuilds the icon strip
    /// for the new mode.
    /// </summary>
    public void OnClickTool(int id)
    {
        chose_id = id;
        if(id != 1)
        {
            this.EnableDraw = false;
        }
        else
        {
            this.EnableDraw = true;
        }

        if(id == 1)
        {
            Level01Manager.Instance.PlayLevelVo(20);
        }

        if(id == 4)
        {
            Level01Manager.Instance.PlayLevelVo(21);
        }

        if(paint_sound_id != null)
        {
            AudioManager.Instance.StopMusicByGUID(paint_sound_id);
            paint_sound_id = null;
        }

        ReloadIcons();
    }

    /// <summary>
    /// Clears the canvas, resets the background to white, fades the pattern out and destroys every
    /// stick.
    /// </summary>
    public void CleanAllDesign()
    {
        this.painter.ClearCanvas();
        UpdateCan(Color.white);
        this.pattern_bg.DOFade(0,0.02f);
        for(int i = 0; i < stick_contain.childCount; i++)
        {
            Transform child = stick_contain.GetChild(i);
            // Destroy is deferred to the end of the frame, so childCount and the indices stay
            // valid throughout this loop.
            Destroy(child.gameObject);
        }
    }


    protected override void OnUnlockContents()
    {
        // Rebuilding the strip runs ConfigLock again for each slot.
        ReloadIcons();
    }

    public void OnClickRubish()
    {
        // Opens a confirmation only when none is already open; a positive result clears the whole
        // design.
        if(ConfirmPopUpController.instance == null)
        {
            ConfirmPopUpController popup = ConfirmPopUpController.CreateAlert();
            popup.Show(string.Empty, (result) =>
            {
                if (result)
                {
                    CleanAllDesign();
                }
            });
        }
    }


    void Update()
    {
        // Does nothing unless enable_draw is set, which OnClickTool does only for mode 1.
        if(!enable_draw)
        {
            return;
        }

        // The pen sound starts only for presses whose screen y lies between these bounds, each
        // picked by Helper.FloatP from two values.
        float start_line = Helper.FloatP(500f,300f);
        float end_line = Helper.FloatP(900f,500f);

        if(Input.GetMouseButtonDown(0))
        {
            if(painter && m_clickDraw)
                painter.ClickDraw(Input.mousePosition,null,null,painter.brushScale);

            if(Input.mousePosition.y >= start_line && Input.mousePosition.y <= end_line)
            {
                 // The handle is kept so that a release, an icon click or a tool change can stop
                 // this sound.
                 paint_sound_id = AudioManager.Instance.PlayMusic("sound/pen",1.0f, true);
            }
        }
        if(Input.GetMouseButton(0) && painter && !m_clickDraw)
        {
            Helper.DumpVector3(Input.mousePosition,"Input.mousePosition:");
            painter.Drawing(Input.mousePosition);
        }
        if(Input.GetMouseButtonUp(0))
        {
            // EndDraw runs on every release, whether or not the stroke started inside the sound
            // band.
            if(painter)
                painter.EndDraw();

            if(paint_sound_id != null)
            {
                AudioManager.Instance.StopMusicByGUID(paint_sound_id);
                paint_sound_id = null;
            }
        }
    }
}
