/*
 * Drives Level02Scene through the drink and food pop-ups and the feeding of both babies. Scene
 * must run first to set ui and babies. Each baby's PeekId picks its wish: 1 means milk in these
 * tests, and 3 follows once drink and food are done. MakeMilk, MakeJuice and CookFood each open a
 * pop-up from its button, finish it and wait until it closes. That leaves the matching button
 * filled and ready to drag onto a baby.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Level02Tests : GameTest
{
    Level02UIController ui;
    readonly Level02ModelController[] babies = new Level02ModelController[2];

    // Plays Level02Scene's part and runs until the first wish shows.
    void Scene()
    {
        var m = Level02();
        ui = m.uiController;
        babies[0] = m.viewController.left_model;
        babies[1] = m.viewController.right_model;
        // Three seconds let the first wish appear before any step.
        Run(3);
    }

    /// <summary>
    /// A pointer event placed at the component's screen position.
    /// </summary>
    static PointerEventData At(Component c) => new PointerEventData(EventSystem.current) { position = Camera.main.WorldToScreenPoint(c.transform.position) };

    /// <summary>
    /// Clicks with that position, for handlers that read where the pointer is.
    /// </summary>
    static void Tap(Button b) => b.OnPointerClick(At(b));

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
        // The bottle controller is dragged through 101 copies of its own position, so the pointer
        // stays on it for a long drag.
        Drag(c, 0, Enumerable.Repeat(c.transform.position, 101).ToArray());
        Run(3);
    }

    void MakeJuice()
    {
        Tap(ui.juice_btn);
        Run(3);
        var p = JuicePopUp.GetInstance();
        // Only fruit tools that have target colliders are used. ToList takes all of them before
        // any drag changes the pop-up.
        foreach (var fruit in p.tool_contain.GetComponentsInChildren<CollisionTriggerTool>().Where(t => t.colliders.Length > 0).ToList())
        {
            Drag(fruit, p.trigger_fruit_bottle);
            Run(3);
        }
        // The bottle button is tapped twice, 4.5 s apart, and the juice is then poured into the
        // cup.
        Tap(p.bottle_btn);
        Run(4.5f);
        Tap(p.bottle_btn);
        Drag(p.bottle_drag, p.GetComponentInChildren<CupTriggerController>());
        Run(6);
    }

    /// <summary>
    /// Counts the log lines with the cut marker, so a test can check one cut per drop.
    /// </summary>
    int Cuts() => Log.Split('\n').Count(l => l.Contains("OnMaxContact~~~"));

    void CookFood(int dish)
    {
        Tap(ui.hu_btn);
        Run(3);
        var p = HuPopUp.GetInstance();
        // dish is 1-based, so dish 3 picks child 2 of the bowl styles.
        Tap(p.bowl_style_contain.GetChild(dish - 1).GetComponent<Button>());
        Run(3.5f);
        Drag(p.knife_tool, p.cut_contain.GetChild(1));
        Run(1.5f);
        int cuts = Cuts();
        Drag(p.knife_tool, p.cut_contain.GetChild(1)); // dropped again while it slices: no second cut
        Assert.Equal(cuts, Cuts());
        Run(12.5f);
        Drag(p.knife_tool, p.cut_contain.GetChild(1));
        Run(14.5f);
        Drag(p.jiaoban_tool, 10.5f, p.wan_tran.position);
        Run(4);
        var door = p.close_wave_door.GetComponent<Button>();
        Tap(door);
        Run(3);
        Tap(p.wave_btn_ui);
        Run(1);
        Tap(p.wave_btn_ui); // turned again while it counts down: one countdown, the door still to open
        Run(6);
        // The pop-up is still alive here and closes only after the door tap and the wait.
        Assert.True(p);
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
            // PeekId 1 means the baby wants milk; any other value takes juice.
            var drink = b.PeekId() == 1 ? ui.milk_btn : ui.juice_btn;
            if (drink == ui.milk_btn) MakeMilk(); else MakeJuice();
            Drag(drink, baby);
            Run(4);
            Assert.False(b.want_contain.gameObject.activeSelf);
            CookFood(b == babies[0] ? 3 : 4);
            // After the drink and the food, the wish becomes 3 and shows again; three spoonfuls,
            // each taken from the food button, then satisfy it.
            Assert.Equal(3, b.PeekId());
            Assert.True(b.want_contain.gameObject.activeSelf);
            for (int i = 0; i < 3; i++)
            {
                Drag(ui.spoon_btn, ui.hu_btn);
                Run(1);
                Drag(ui.spoon_btn, baby);
                Run(4);
            }
            // After the three spoonfuls, IsBurntComplete is false again and the wish is hidden.
            Assert.False(ui.IsBurntComplete);
            Assert.False(b.want_contain.gameObject.activeSelf);
        }
        Run(2);
        // The tick button reaching full scale marks the level as done.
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
        // The refused drink returns to its rest position, the wish stays and the bottle stays
        // full.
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
    public void L2D_HuPopUpCooksTheFoodCuttingEachIngredientOnce()
    {
        Scene();
        CookFood(2);
        Assert.Contains("sound sound/oven_bell", Log);
        Assert.Null(GameObject.FindGameObjectWithTag("PopUp"));
        Assert.True(ui.IsBurntComplete);
        Assert.True(ui.spoon_btn.GetComponent<UGUIDrag>().enabled);
    }
}
