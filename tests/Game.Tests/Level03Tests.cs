using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Level03Tests : GameTest
{
    Level03UIController ui;
    Level03ViewController view;
    readonly Level03ModelController[] babies = new Level03ModelController[2];
    readonly Collider2D[] seats = new Collider2D[2], belts = new Collider2D[4];
    Collider2D[] spots;

    // Plays Level03Scene's part: manager, the two babies with their clothing slots, the car (bag, dirt, seats,
    // belt spots) and the UI bars with the level's tools.
    void Scene()
    {
        UnlockManager.instance.SaveMapSceneUnlocked("Level03Scene");
        var canvas = LoadScene("Level03Scene").transform;
        var m = Make<Level03Manager>("Level03Manager");
        m.preLoadTextures = new[] { "Lv3/sofa.png", "Lv3/dilan.png", "Lv3/car_bg.png" }.Select(p => new BasePageManager.Asset { path = p }).ToArray();
        ui = m.uiController = canvas.gameObject.AddComponent<Level03UIController>();
        view = m.viewController = Make<Level03ViewController>("view");
        m.sofa_bg = view.room_bg = Make<SpriteRenderer>("room_bg", view.transform);
        m.car_bg = view.car_bg = Make<SpriteRenderer>("car_bg", view.transform);
        var bag = view.rublishController = Make<RublishController>("bag", view.transform);
        bag.gameObject.AddComponent<BoxCollider2D>();
        bag.transform.localPosition = new Vector3(-5, 2, 0);
        bag.transform.localScale = Vector3.zero;
        bag.back = Make<SpriteRenderer>("back", bag.transform);
        bag.front = Make<SpriteRenderer>("front", bag.transform);
        bag.fly_contain = Make<Transform>("fly", bag.transform);
        Make<Transform>("fly0", bag.fly_contain);
        for (int i = 0; i < 2; i++)
        {
            var b = babies[i] = Make<Level03ModelController>("baby" + i, view.transform);
            b.transform.localPosition = new Vector3(i == 0 ? -5.23f : 7.45f, 0, 0);
            b.gameObject.AddComponent<BoxCollider2D>();
            b.gameObject.AddComponent<SpriteDrag>().enabled = false;
            seats[i] = Slot<BabyTriggerController>("seat" + i, view.transform, new Vector3(8.5f * i - 4, -1, 0));
            b.gameObject.AddComponent<SpriteCollisionTriggerTool>().cols = new[] { seats[i] };
            b.gameObject.AddComponent<BaseTrigger>();
            b.cloth_col = Slot<ChangeSpriteTriggerController>("cloth", b.transform, new Vector3(0, 1, 0));
            b.pants_col = Slot<ChangeSpriteTriggerController>("pants", b.transform, Vector3.zero);
            b.shoes_col = Slot<ChangeSpriteTriggerController>("shoes", b.transform, new Vector3(0, -1, 0));
            var chair = Slot<ChangeSpriteTriggerController>("chair" + i, view.transform, new Vector3(8.5f * i - 4, 3, 0));
            chair.GetComponent<BaseTriggerController>().onFirstTrigger.AddListener(ui.CheckChairComplete);
            Make<SpriteRenderer>("deco", chair.transform);
            if (i == 0) { view.model_left_controller = b; view.left_chair_col = chair; } else { view.model_right_controller = b; view.right_chair_col = chair; }
        }
        ui.shoot_btn = Make<RectTransform>("shoot", canvas);
        ui.map_btn = Make<RectTransform>("map", canvas);
        ui.tip = Make<RectTransform>("tip", canvas);
        ui.gou_btn = Make<Image>("gou_btn", canvas).rectTransform;
        ui.change_tools = Make<RectTransform>("tools", canvas);
        Make<RectTransform>("kept", ui.change_tools);
        Make<RectTransform>("cloth_btn", ui.change_tools);
        ui.icons_contain = Make<RectTransform>("icons", canvas);
        ui.sec_bar_btn = Make<RectTransform>("gou", ui.icons_contain).gameObject.AddComponent<UITouchScale>();
        ui.icons_parent = Make<RectTransform>("list", Make<RectTransform>("row", ui.icons_contain));
        Tool<ChangeSpriteTrigger>("icon0", ui.icons_parent);
        Tool<ChangeSpriteTrigger>("icon1", ui.icons_parent);
        ui.chair_parent = Make<RectTransform>("chairs", ui.child_scroll = Make<RectTransform>("scroll", canvas));
        Make<Image>("chair_icon", ui.chair_parent);
        ui.rublish_contain = Make<RectTransform>("rubbish", canvas);
        Tool<BaseTrigger>("bottle", ui.rublish_contain, bag.GetComponent<Collider2D>());
        Tool<BaseTrigger>("paper", ui.rublish_contain, bag.GetComponent<Collider2D>());
        spots = new[] { -1, 1 }.Select(x => Slot<FadeTriggerController>("dirt", view.transform, new Vector3(x, 3, 0))).ToArray();
        var clean = Tool<BaseTrigger>("clean", canvas, spots);
        clean.onToolEnd.AddListener(ui.CheckCleanToolComplete);
        ui.clean_tool = (RectTransform)clean.transform;
        ui.chair_tool = (RectTransform)Tool<ChangeSpriteTrigger>("chair_tool", canvas).transform;
        m.dilan_tool = ui.chair_tool.GetComponent<Image>();
        m.dilan_icon = Make<Image>("dilan_icon", canvas);
        ui.safe_tip_contain = Make<RectTransform>("safe_tips", canvas);
        ui.safe_dai_tools = new CollisionTriggerTool[4];
        for (int i = 0; i < 4; i++)
        {
            Make<Image>("tip" + i, ui.safe_tip_contain);
            belts[i] = Slot<FadeTriggerController>("belt_spot" + i, view.transform, new Vector3(i < 2 ? i - 4.5f : i + 1.5f, -1.5f, 0));
            var belt = ui.safe_dai_tools[i] = Tool<ChangeSpriteTrigger>("belt" + i, canvas, belts[i]);
            belts[i].GetComponent<BaseTriggerController>().onFirstTrigger.AddListener(belt.CompleteTool);
            belts[i].GetComponent<BaseTriggerController>().onFirstTrigger.AddListener(ui.CheckSafeDaiComplete);
            belt.gameObject.SetActive(false);
        }
    }

    // A collider with its trigger controller (and the sprite a ChangeSpriteTriggerController dresses).
    static Collider2D Slot<T>(string name, Transform parent, Vector3 pos) where T : BaseTriggerController
    {
        var c = Make<T>(name, parent);
        c.transform.localPosition = pos;
        if (c is ChangeSpriteTriggerController s) s.need_change_sprite = c.gameObject.AddComponent<SpriteRenderer>();
        else c.gameObject.AddComponent<SpriteRenderer>();
        return c.gameObject.AddComponent<BoxCollider2D>();
    }

    static CollisionTriggerTool Tool<T>(string name, Transform parent, params Collider2D[] targets) where T : BaseTrigger
    {
        var img = Make<Image>(name, parent);
        img.gameObject.AddComponent<UGUIDrag>();
        var tool = img.gameObject.AddComponent<CollisionTriggerTool>();
        tool.colliders = targets;
        img.gameObject.AddComponent<T>();
        return tool;
    }

    static Vector2 Pos(Component c) => Camera.main.WorldToScreenPoint(c.transform.position);

    // Drags a UI tool as the event system would: begin where it lies, a move over each target, release.
    static void Drag(Component tool, params Component[] over)
    {
        var go = tool.gameObject;
        var e = new PointerEventData(EventSystem.current) { position = Pos(tool), pressPosition = Pos(tool) };
        foreach (var h in go.GetComponents<IBeginDragHandler>()) h.OnBeginDrag(e);
        e.dragging = true;
        foreach (var c in over)
        {
            e.position = Pos(c);
            foreach (var h in go.GetComponents<IDragHandler>()) h.OnDrag(e);
            Run(0.05f);
        }
        foreach (var h in go.GetComponents<IEndDragHandler>()) h.OnEndDrag(e);
    }


    void Tick() => ui.sec_bar_btn.OnPointerClick(new PointerEventData(EventSystem.current));

    static Sprite Worn(Collider2D slot) => slot.GetComponent<SpriteRenderer>().sprite;

    [Fact]
    public void L3A_ClothIconDroppedOnABabyDressesIt()
    {
        Scene();
        Run(3f);
        Assert.Equal(-0.47f, babies[0].transform.localPosition.x, 2);
        Assert.Equal(512f, ui.change_tools.anchoredPosition.y, 1);
        ui.OnClickCloth();
        Run(3f);
        Assert.Equal(512f, ui.icons_contain.anchoredPosition.y, 1);
        var icon = ui.icons_parent.GetChild(1).GetComponent<Image>();
        Assert.Equal("lv03_colth_1_1", icon.GetComponent<BaseTool>().id);

        Drag(icon, babies[0].cloth_col);
        Run(0.5f);
        Assert.Same(icon.sprite.texture, Worn(babies[0].cloth_col).texture);
        Assert.Null(Worn(babies[1].cloth_col));
        Tick();
        Run(1f);
        Assert.Equal(512f, ui.change_tools.anchoredPosition.y, 1);
        Assert.Equal(200f, ui.icons_contain.anchoredPosition.y, 1);
        ui.OnClickRubish();
        Assert.Null(Worn(babies[0].cloth_col));
    }

    [Fact]
    public void L3B_RubbishOutCarCleanedAndBothSeatsFitted()
    {
        Scene();
        Run(3f);
        ui.OnClickNext();
        Run(3f);
        Assert.Equal(7.45f, babies[1].transform.localPosition.x, 2);
        var bag = view.rublishController;
        while (ui.rublish_contain.childCount > 0) Drag(ui.rublish_contain.GetChild(0), bag);
        Run(3f);
        Assert.False(bag.back);
        Assert.Equal(ui.change_tools, ui.clean_tool.parent);
        Assert.Equal(2, ui.change_tools.childCount);

        Drag(ui.clean_tool, spots);
        Assert.All(spots, s => Assert.True(s.GetComponent<FadeTriggerController>().IsFinish()));
        Run(1.5f);
        Assert.False(ui.clean_tool.gameObject.activeSelf);
        Assert.Equal(ui.change_tools, ui.chair_tool.parent);
        var icon = ui.chair_parent.GetChild(0).GetComponent<Image>();
        foreach (var chair in new[] { view.left_chair_col, view.right_chair_col })
        {
            Drag(ui.chair_tool, chair);
            Run(2f);
            Assert.Same(ui.chair_tool.GetComponent<Image>().sprite.texture, Worn(chair).texture);
            ui.OnClickChair(icon);
            Assert.Same(icon.sprite, chair.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite);
            Tick();
            Run(1f);
        }
        Assert.True(babies[0].GetComponent<SpriteDrag>().enabled);
        Assert.False(babies[1].cloth_col);
    }

    [Fact]
    public void L3C_BabiesSeatedAndBeltedThenBackToTheMap()
    {
        Scene();
        Run(3f);
        ui.OnClickChairGou();
        ui.OnClickChairGou();
        Run(1f);
        PointerDrag(babies[0].transform.position, seats[0].transform.position);
        Run(1.5f);
        Assert.Equal(seats[0].transform.position, babies[0].transform.position);
        Assert.Equal(0.5f, babies[0].transform.localScale.x, 3);
        Assert.Equal(0.89f, babies[1].transform.localPosition.x, 2);
        PointerDrag(babies[1].transform.position, seats[1].transform.position);
        Run(1f);
        Assert.Equal(seats[1].transform.position, babies[1].transform.position);
        Assert.True(ui.tip.gameObject.activeSelf);

        for (int i = 0; i < 4; i++)
        {
            Assert.True(ui.safe_dai_tools[i].gameObject.activeSelf);
            Drag(ui.safe_dai_tools[i], belts[i]);
        }
        Run(1.5f);
        Assert.All(ui.safe_dai_tools, t => Assert.False(t));
        Assert.False(ui.tip.gameObject.activeSelf);
        Assert.Equal(1f, ui.gou_btn.localScale.x, 3);
        ui.OnClickNext();
        Run(6f);
        Assert.Equal("SelectScene", SceneManager.GetActiveScene().name);
    }
}
