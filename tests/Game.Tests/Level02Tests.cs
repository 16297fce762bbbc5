using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Level02Tests : GameTest
{
    Level02UIController ui;
    readonly Level02ModelController[] babies = new Level02ModelController[2];

    // Plays Level02Scene's part: the manager, the two babies with their triggers and the tool tray; runs until the first wish shows.
    void Scene()
    {
        var canvas = LoadScene("Level02Scene").transform;
        var m = Make<Level02Manager>("Level02Manager");
        m.preLoadTextures = new[] { new BasePageManager.Asset { path = "bg/lv02_bg.png" }, new BasePageManager.Asset { path = "bg/lv02_desk.png" } };
        m.bg = Make<SpriteRenderer>("bg");
        m.desk = Make<SpriteRenderer>("desk");
        var view = m.viewController = Make<Level02ViewController>("view");
        view.desk_tran = m.desk.transform;
        var targets = new Collider2D[2];
        for (int i = 0; i < 2; i++)
        {
            var b = babies[i] = Make<Level02ModelController>("baby" + i);
            b.model_id = i;
            b.transform.position = new Vector3(8 * (2 * i - 1), 0, 0);
            b.face_thing = Make<SpriteRenderer>("face_thing", b.transform);
            b.want_contain = Make<Transform>("want", b.transform);
            Make<SpriteRenderer>("frame", b.want_contain);
            b.want_contain.gameObject.SetActive(false);
            var t = Make<Level02ModelTriggerController>("trigger", b.transform);
            t.controller = b;
            t.dir = (Level02ModelTriggerController.BabyDir)i;
            targets[i] = t.gameObject.AddComponent<BoxCollider2D>();
            if (i == 0) { view.left_model = b; view.controller_left = t; } else { view.right_model = b; view.controller_right = t; }
        }
        ui = m.uiController = Make<Level02UIController>("ui", canvas);
        ui.tool_contain = Make<RectTransform>("tools", canvas);
        ui.shoot_btn = Make<RectTransform>("shoot", canvas);
        ui.map_btn = Make<RectTransform>("map", canvas);
        ui.btn_gou = Make<RectTransform>("gou", canvas);
        ui.btn_gou.localScale = Vector3.zero;
        ui.left_bar = Make<Image>("bar", Make<RectTransform>("left_bar", canvas));
        ui.right_bar = Make<Image>("bar", Make<RectTransform>("right_bar", canvas));
        ui.hu_btn = Make<Image>("hu", ui.tool_contain).gameObject.AddComponent<Button>();
        ui.hu_btn.gameObject.AddComponent<BoxCollider2D>();
        ui.hu_btn.gameObject.AddComponent<HuTriggerController>();
        ui.finish_hu = Make<Image>("finish", ui.hu_btn.transform);
        ui.hu_btn.onClick.AddListener(ui.OnClickHuBottle);
        ui.milk_btn = Tool("milk_tool", -300, targets);
        ui.milk_btn.onClick.AddListener(ui.OnClickMilkBottle);
        ui.juice_btn = Tool("juice_tool", -150, targets);
        ui.juice_btn.onClick.AddListener(ui.OnClickJuiceBottle);
        ui.spoon_btn = Tool("hu_tool", 150, ui.hu_btn.GetComponent<Collider2D>(), targets[0], targets[1]);
        ui.spoon_btn.gameObject.AddComponent<Level02SpoonController>().spoon_hu = Water(ui.spoon_btn);
        ui.milk_water = Water(ui.milk_btn);
        ui.juice_water = Water(ui.juice_btn);
        Run(3);
    }

    Button Tool(string name, float x, params Collider2D[] targets)
    {
        var img = Make<Image>(name, ui.tool_contain);
        img.rectTransform.anchoredPosition = new Vector2(x, 0);
        img.gameObject.AddComponent<UITouchScale>();
        img.gameObject.AddComponent<UGUIDrag>().enabled = false;
        img.gameObject.AddComponent<CollisionTriggerTool>().colliders = targets;
        img.gameObject.AddComponent<BaseTrigger>();
        Make<Image>("water", img.transform).fillAmount = 0;
        return img.gameObject.AddComponent<Button>();
    }

    static Image Water(Component tool) => tool.transform.Find("water").GetComponent<Image>();

    static PointerEventData At(Component c) => new PointerEventData(EventSystem.current) { position = Camera.main.WorldToScreenPoint(c.transform.position) };

    static void Tap(Button b) => b.OnPointerClick(At(b));

    // Drags a tool from where it lies onto a target, moving `moves` times there, holds it, and lets go.
    static void Drag(Component tool, Component target, int moves = 1, float hold = 0.1f)
    {
        var drag = tool.GetComponent<UGUIDrag>();
        drag.OnBeginDrag(At(tool));
        var e = At(target);
        for (int i = 0; i < moves; i++) drag.OnDrag(e);
        Run(hold);
        drag.OnEndDrag(e);
    }

    void MakeMilk()
    {
        Tap(ui.milk_btn);
        Run(3);
        var c = MilkPopUp.GetInstance().milk_controller;
        var bottle = c.GetComponentInChildren<MilkBottleTriggerController>();
        Tap(c.bottle_btn);
        Run(2);
        Drag(c.hot_water_bottle, bottle);
        Run(5);
        Drag(c.spoon, c.powder.GetComponentInChildren<PowerTriggerController>());
        Run(1);
        Drag(c.spoon, bottle);
        Run(5);
        Drag(c, c, 101);
        Run(3);
    }

    void MakeJuice()
    {
        Tap(ui.juice_btn);
        Run(3);
        var p = JuicePopUp.GetInstance();
        foreach (var fruit in p.tool_contain.GetComponentsInChildren<CollisionTriggerTool>().Where(t => t.colliders.Length > 0).ToList())
        {
            Drag(fruit, p.trigger_fruit_bottle);
            Run(3);
        }
        Tap(p.bottle_btn);
        Run(4.5f);
        Tap(p.bottle_btn);
        Drag(p.bottle_drag, p.GetComponentInChildren<CupTriggerController>());
        Run(6);
    }

    void CookFood(int dish)
    {
        Tap(ui.hu_btn);
        Run(3);
        var p = HuPopUp.GetInstance();
        Tap(p.bowl_style_contain.GetChild(dish - 1).GetComponent<Button>());
        Run(3.5f);
        Drag(p.knife_tool, p.cut_contain.GetChild(1));
        Run(14);
        Drag(p.knife_tool, p.cut_contain.GetChild(1));
        Run(14.5f);
        Drag(p.jiaoban_tool, p.wan_tran, 1, 10.5f);
        Run(4);
        var door = p.close_wave_door.GetComponent<Button>();
        Tap(door);
        Run(3);
        Tap(p.wave_btn_ui);
        Run(7);
        Tap(door);
        Run(4);
    }

    [Fact]
    public void L2A_BothBabiesFedByTheirWishesBringTheTick()
    {
        Scene();
        foreach (var b in babies)
        {
            var baby = b.GetComponentInChildren<Level02ModelTriggerController>();
            var drink = b.PeekId() == 1 ? ui.milk_btn : ui.juice_btn;
            if (drink == ui.milk_btn) MakeMilk(); else MakeJuice();
            Drag(drink, baby);
            Run(4);
            Assert.False(b.want_contain.gameObject.activeSelf);
            CookFood(b == babies[0] ? 3 : 4);
            Assert.Equal(3, b.PeekId());
            Assert.True(b.want_contain.gameObject.activeSelf);
            for (int i = 0; i < 3; i++)
            {
                Drag(ui.spoon_btn, ui.hu_btn);
                Run(1);
                Drag(ui.spoon_btn, baby);
                Run(4);
            }
            Assert.False(ui.IsBurntComplete);
            Assert.False(b.want_contain.gameObject.activeSelf);
        }
        Run(2);
        Assert.Equal(Vector3.one, ui.btn_gou.localScale);
        Assert.Contains("sound sound/eat", Log);
    }

    [Fact]
    public void L2A_TheDrinkTheBabyDidNotWishIsRefused()
    {
        Scene();
        var wrong = babies[0].PeekId() == 1 ? ui.juice_btn : ui.milk_btn;
        if (wrong == ui.milk_btn) MakeMilk(); else MakeJuice();
        var rest = wrong.transform.position;
        Drag(wrong, babies[0].GetComponentInChildren<Level02ModelTriggerController>());
        Run(4);
        Assert.True(Vector3.Distance(rest, wrong.transform.position) < 0.01f);
        Assert.True(babies[0].want_contain.gameObject.activeSelf);
        Assert.DoesNotContain("sound sound/drink", Log);
        Assert.Equal(1, Water(wrong).fillAmount);
    }

    [Fact]
    public void L2B_MilkPopUpFillsTheMilkBottle()
    {
        Scene();
        MakeMilk();
        Assert.Contains("sound vo/level02/26", Log);
        Assert.Null(GameObject.FindGameObjectWithTag("PopUp"));
        Assert.Equal(1, ui.milk_water.fillAmount);
        Assert.True(ui.milk_btn.GetComponent<UGUIDrag>().enabled);
        Assert.False(ui.milk_btn.enabled);
    }

    [Fact]
    public void L2C_JuicePopUpFillsTheJuiceBottle()
    {
        Scene();
        MakeJuice();
        Assert.Contains("music sound/mixer", Log);
        Assert.Null(GameObject.FindGameObjectWithTag("PopUp"));
        Assert.Equal(1, ui.juice_water.fillAmount);
        Assert.True(ui.juice_btn.GetComponent<UGUIDrag>().enabled);
    }

    [Fact]
    public void L2D_HuPopUpCooksTheFood()
    {
        Scene();
        CookFood(2);
        Assert.Contains("sound sound/oven_bell", Log);
        Assert.Null(GameObject.FindGameObjectWithTag("PopUp"));
        Assert.True(ui.IsBurntComplete);
        Assert.True(ui.spoon_btn.GetComponent<UGUIDrag>().enabled);
    }
}
