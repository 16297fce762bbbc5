/*
 * Builds Level01Scene's objects by hand and drives the bath level with simulated touches, drags
 * and clicks, checking the sounds in Log, object states and positions. Build must run first: it
 * fills the fields that every step helper and test reads, and it wires the chairs and the next
 * button to the UI controller. The helpers form a chain that each test extends: OpenShowerPopUp,
 * then PrepareBath, BabiesIntoTub and Wash. A later test therefore repeats every earlier step and
 * its timings before its own. The last test opens the nappy studio directly through its trigger.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Level01Tests : GameTest
{
    // One baby of Level01Scene with the trigger areas its steps look up.
    class Baby
    {
        public Level01ModelController c;
        /// <summary>
        /// Transforms of the trigger areas that the steps drag tools onto. MakeBaby fills them, and
        /// tub is a root object outside the baby.
        /// </summary>
        public Transform tub, paopao, head, hair, water, oil, oilTouch, nappy;
        /// <summary>
        /// The four cloth pieces that are rubbed off before the baby can enter the tub. L1B expects
        /// each one to be destroyed afterwards.
        /// </summary>
        public ClothTouchController[] cloth = new ClothTouchController[4];
    }

    Level01UIController ui;
    Level01ViewController view;
    Baby left, right;
    /// <summary>
    /// tub is the shower's fill trigger under the view, not a baby's tub. bubble is the foam
    /// trigger and toyTrigger the toy's target.
    /// </summary>
    Transform tub, bubble, toyTrigger;
    Button toyIcon;
    /// <summary>
    /// One bench item per chair, and each item can drop on either chair.
    /// </summary>
    UGUIDrag[] chairItems = new UGUIDrag[2];
    UGUIDrag muyulu, sponge, shampoo, comb, toyTool;

    /// <summary>
    /// Creates a named GameObject with component T at a local position. A RectTransform is added
    /// first when the parent is one, so UI children get rect layout. SetParent with
    /// worldPositionStays false keeps the values local. A null parent gives a root object.
    /// </summary>
    static T Add<T>(string name, Transform parent, float x = 0, float y = 0) where T : Component
    {
        var go = new GameObject(name);
        if (parent is RectTransform) go.AddComponent<RectTransform>();
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Adds a 0.4 by 0.4 BoxCollider2D so tools can hit the object. Unless sprite is false, it also
    /// adds a fully transparent white SpriteRenderer whose alpha the game can raise; the tests read
    /// that alpha, for example foam at 1 after PrepareBath.
    /// </summary>
    static T Trig<T>(string name, Transform parent, float x, float y, bool sprite = true) where T : Component
    {
        var t = Add<T>(name, parent, x, y);
        t.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.4f, 0.4f);
        if (sprite) t.gameObject.AddComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        return t;
    }

    /// <summary>
    /// Makes a draggable tool whose CollisionTriggerTool colliders are the targets' Collider2D, in
    /// the order given. With no targets, as for towel and power, the array is empty.
    /// </summary>
    static UGUIDrag Tool(string name, Transform parent, params Transform[] targets)
    {
        var d = Add<UGUIDrag>(name, parent);
        d.gameObject.AddComponent<CollisionTriggerTool>().colliders = System.Array.ConvertAll(targets, t => t.GetComponent<Collider2D>());
        d.gameObject.AddComponent<BaseTrigger>();
        return d;
    }

    /// <summary>
    /// Builds one baby at local (x, 1.5) under parent, with its body parts as children, and starts
    /// it with dragging and its box collider off. Its tub trigger is a root object at x -1 for the
    /// Direct value 0 and at x 2 otherwise. That trigger is the only collider the baby's
    /// SpriteCollisionTriggerTool checks.
    /// </summary>
    Baby MakeBaby(string name, Transform parent, float x, Transform clothParent, Lv01ModelTriggerController.Direct dir)
    {
        var b = new Baby();
        b.c = Add<Level01ModelController>(name, parent, x, 1.5f);
        var t = b.c.transform;
        t.gameObject.AddComponent<SpriteDrag>().enabled = false;
        var box = t.gameObject.AddComponent<BoxCollider2D>();
        box.size = new Vector2(1.5f, 1.5f);
        box.enabled = false;
        b.tub = Trig<Lv01ModelTriggerController>("tub_" + name, null, dir == 0 ? -1 : 2, 2, false).transform;
        b.tub.GetComponent<Lv01ModelTriggerController>().dir = dir;
        t.gameObject.AddComponent<SpriteCollisionTriggerTool>().cols = new[] { b.tub.GetComponent<Collider2D>() };
        t.gameObject.AddComponent<BaseTrigger>();
        b.c.body = Add<SpriteRenderer>("body", t);
        b.c.neiku = Add<SpriteRenderer>("neiku", t);
        b.c.paopao_controller = Trig<Lv01PaopaoTriggerController>("paopao", t, 0, -0.3f);
        b.c.bubble_controller = Trig<Level01BubbleTriggerController>("head", t, 0, 0.5f);
        b.c.hairTriggerController = Trig<HairTriggerController>("hair", t, 0.5f, 0.5f, false);
        b.c.hairTriggerController.animator = Add<Spine.Unity.SkeletonAnimator>("spine", t);
        // The hair trigger's id is the direction's numeric value.
        b.c.hairTriggerController.id = (int)dir;
        b.paopao = b.c.paopao_controller.transform;
        b.head = b.c.bubble_controller.transform;
        b.hair = b.c.hairTriggerController.transform;
        b.water = Trig<lv01WateTriggerController>("water", t, -0.5f, -0.5f).transform;
        b.oil = Trig<BBOilTriggerController>("oil", t, 0.5f, -0.5f).transform;
        // Each oil trigger colours its own transparent sprite; L1D checks that the oil alpha
        // reaches 1.
        b.oil.GetComponent<BBOilTriggerController>().oil = b.oil.GetComponent<SpriteRenderer>();
        b.c.bb_oil_touch_ctr = Trig<BBOilTouchTriggerController>("oil_touch", t, -0.5f, 0.3f);
        b.c.bb_oil_touch_ctr.oil = b.c.bb_oil_touch_ctr.GetComponent<SpriteRenderer>();
        b.oilTouch = b.c.bb_oil_touch_ctr.transform;
        // The oil rub area starts hidden. L1D rubs it after the oil drop and expects it destroyed
        // once that baby is done.
        b.oilTouch.gameObject.SetActive(false);
        b.nappy = Trig<NappyTriggerController>("nappy", t, 0, -0.7f, false).transform;
        // Foam, head and hair areas start hidden; L1B expects the hair to be shown once the babies
        // are in the tub.
        foreach (var a in new[] { b.paopao, b.head, b.hair }) a.gameObject.SetActive(false);
        for (int i = 0; i < 4; i++)
        {
            // Four cloth triggers sit in a row 0.4 apart from x-0.6, for example -2.6, -2.2, -1.8
            // and -1.4 for the left baby at x -2. Each has a hidden piece transform.
            b.cloth[i] = Trig<ClothTouchController>("cloth" + i, clothParent, x - 0.6f + i * 0.4f, 2.5f, false);
            b.cloth[i].trigger_tran = Add<Transform>("piece" + i, clothParent);
            b.cloth[i].trigger_tran.gameObject.SetActive(false);
        }
        return b;
    }

    // Plays Level01Scene's part: the manager, the UI on the Canvas, the bath view and two babies.
    void Build()
    {
        // The UI controller goes on the Canvas from LoadScene, so the nappy pop-up and the dropped
        // designs end up under ui.transform.
        var canvas = LoadScene("Level01Scene").transform;
        var m = Add<Level01Manager>("Level01Manager", null);
        ui = canvas.gameObject.AddComponent<Level01UIController>();
        view = Add<Level01ViewController>("GameView", null);
        m.uiController = ui;
        m.viewController = view;
        // All six background and water renderers share one SpriteRenderer, and the three UI water
        // images share one Image, so a change through any field shows in the others.
        m.bg_bath = m.bg_bed = m.front_tub = m.bubble_full = m.water_bottom = m.water_top = Add<SpriteRenderer>("bg", null);
        m.ui_water_bottom = m.ui_water_top = m.screen_full_water = Add<Image>("water", canvas);
        // Asset paths handed to the manager as its textures to preload.
        m.preLoadTextures = System.Array.ConvertAll(new[] { "bg/bg_bath.png", "bg/bg_bed.png", "lv1/bath/xizaopengban.png",
            "lv1/bath/muyupaopao.png", "lv1/bath/shui_xia.png", "lv1/bath/shui_shang.png", "lv1/bath/jintoushui.png" },
            p => new BasePageManager.Asset { path = p });

        var v = view.transform;
        view.paopao_contain = Add<Transform>("paopao_contain", v);
        // The bed sits 7.68 units to the right. In L1D the camera moves to x 7.5 and the chosen
        // baby to x 8.38 for the drying steps.
        view.bed_contain = Add<Transform>("bed", v, 7.68f);
        view.water_contain = Add<Transform>("water", v);
        view.shower = Add<Transform>("bath_shower", v);
        view.water_contain.gameObject.SetActive(false);
        view.shower.gameObject.SetActive(false);
        view.toy = Add<SpriteRenderer>("toy", v);
        // The babies start 8.63 below the view; after PrepareBath, L1A expects this container at y
        // -1.26.
        view.baby_contain = Add<Transform>("babies", v, 0, -8.63f);
        view.left_cloth_contain = Add<Transform>("left_cloth", view.baby_contain);
        view.right_contain = Add<Transform>("right", view.baby_contain);
        view.right_cloth_contain = Add<Transform>("right_cloth", view.right_contain);
        left = MakeBaby("left", view.baby_contain, -2, view.left_cloth_contain, Lv01ModelTriggerController.Direct.Left);
        right = MakeBaby("right", view.baby_contain, 2, view.right_cloth_contain, Lv01ModelTriggerController.Direct.Right);
        view.left_model = left.c.transform;
        view.right_model = right.c.transform;
        // Only the left baby is active at first. The right model and its container stay off until
        // the game enables them.
        view.right_model.gameObject.SetActive(false);
        view.right_contain.gameObject.SetActive(false);
        view.chair_cols = new[] { Trig<ChairTriggerController>("chair1", v, -4, 3, false).GetComponent<Collider2D>(),
            Trig<ChairTriggerController>("chair2", v, 4, 3, false).GetComponent<Collider2D>() };
        // The first hit on either chair also calls OnClickNext, the same handler as the next
        // button.
        foreach (var c in view.chair_cols) c.GetComponent<ChairTriggerController>().onFirstTrigger.AddListener(ui.OnClickNext);
        var sb = Trig<BubbleTriggerController>("bubble_trigger", v, 1.5f, -3);
        sb.bubble = sb.GetComponent<SpriteRenderer>();
        bubble = sb.transform;
        view.bubble_trigger = sb.GetComponent<Collider2D>();
        var tt = Trig<Lv01ToyTriggerController>("toy_trigger", v, 0, 3, false);
        tt.left_controller = left.c;
        tt.right_controller = right.c;
        toyTrigger = tt.transform;
        view.toy_trigger = tt.GetComponent<Collider2D>();
        // The view gets the tool target colliders for both babies, the shower colliders for the
        // foam and head areas only, and the two water triggers.
        view.model_use_tool_cols = System.Array.ConvertAll(new[] { left.paopao, left.head, left.hair, right.paopao, right.head, right.hair },
            t => t.GetComponent<Collider2D>());
        view.all_col_shower = System.Array.ConvertAll(new[] { left.paopao, left.head, right.paopao, right.head }, t => t.GetComponent<Collider2D>());
        view.water_cols = new[] { left.water.GetComponent<Collider2D>(), right.water.GetComponent<Collider2D>() };

        ui.tip = Add<RectTransform>("tip", canvas);
        ui.shoot_btn = Add<RectTransform>("shoot", canvas);
        ui.map_btn = Add<RectTransform>("map", canvas);
        var next = Add<Button>("next", canvas);
        next.onClick.AddListener(ui.OnClickNext);
        ui.next_tran = (RectTransform)next.transform;
        ui.water_full_screen = Add<Image>("full_water", canvas).rectTransform;
        ui.show_bar = Add<Image>("bar", Add<RectTransform>("bar_bg", canvas));
        ui.item_particle = Add<Particle2DSystem>("particle", canvas);
        ui.progress_towel_bar = Add<Image>("towel_bar", canvas);
        ui.chair_bench = Add<RectTransform>("bench", canvas);
        var scroll = Add<RectTransform>("Scroll View", ui.chair_bench);
        for (int i = 0; i < 2; i++) chairItems[i] = Tool("item" + i, scroll, System.Array.ConvertAll(view.chair_cols, c => c.transform));
        ui.shower = Add<Button>("btn_shower", Add<RectTransform>("shower_holder", canvas));
        ui.shower.gameObject.AddComponent<UITouchScale>();
        ui.shower.onClick.AddListener(ui.OnClickShower);
        // The shower's fill target, named tub. Its bottom and top images live under fill, which
        // L1A expects to be gone once the bath is prepared.
        var st = Trig<ShowerTriggerController>("tub", v, 0, -3, false);
        var fill = Add<RectTransform>("fill", canvas);
        st.shower_bottom = Add<Image>("bottom", fill);
        st.shower_top = Add<Image>("top", fill);
        tub = st.transform;
        ui.water_contain_col = st.GetComponent<Collider2D>();
        // Each bath cream or shower tool targets one trigger here, while Wash later drags the
        // shower over the left baby's foam and head.
        ui.show_drag = Tool("shower", canvas, tub);
        muyulu = Tool("muyulu", canvas, bubble);
        muyulu.gameObject.AddComponent<BathCreamController>().cap = Add<Image>("cap", muyulu.transform);
        ui.muyulu = (RectTransform)muyulu.transform;
        ui.tool_contain = Add<RectTransform>("tools", ui.chair_bench);
        // The bath tools hang in tool_contain and target both babies, so one tool serves whichever
        // baby it reaches.
        sponge = Tool("sponge", ui.tool_contain, left.paopao, right.paopao);
        shampoo = Tool("xifashui", ui.tool_contain, left.head, right.head);
        comb = Tool("comb", ui.tool_contain, left.hair, right.hair);
        toyTool = Tool("toy", ui.tool_contain, toyTrigger);
        ui.toys_contain = Add<RectTransform>("toys", ui.chair_bench);
        ui.toys_scroll_contain = Add<RectTransform>("scroll", ui.toys_contain);
        // The toy icon; clicking it in Wash sets the view's toy sprite to this Image's sprite, as
        // L1C asserts.
        toyIcon = Add<Button>("toy1", ui.toys_scroll_contain);
        toyIcon.gameObject.AddComponent<Image>();
        toyIcon.gameObject.AddComponent<BaseTool>();
        toyIcon.gameObject.AddComponent<ToyController>();
        // The towel and powder tools get no collider targets.
        ui.towel = (RectTransform)Tool("towel", ui.chair_bench).transform;
        ui.bb_oil = (RectTransform)Tool("bb_oil", ui.chair_bench, left.oil, right.oil).transform;
        ui.power = (RectTransform)Tool("power", ui.chair_bench).transform;
        ui.nappy_tool = (RectTransform)Tool("nappy", ui.chair_bench, left.nappy, right.nappy).transform;
        ui.power_bg = Add<RectTransform>("power_bg", ui.chair_bench);
    }

    static Vector3 Screen(Transform t) => Camera.main.WorldToScreenPoint(t.position);

    // A finger pressed on a sprite, moved a frame at a time towards `to`, held there, then lifted.
    static void Touch(Transform from, Vector3 to)
    {
        Vector3 a = Screen(from), b = Camera.main.WorldToScreenPoint(to);
        // Eleven pointer positions, from i/10 = 0 to 1 inclusive, are each pressed for one frame,
        // so the first frame presses on the sprite and the last one reaches to.
        for (int i = 0; i <= 10; i++)
        {
            Player.SetPointer(Vector3.Lerp(a, b, i / 10f), true);
            Player.Frame();
        }
        // The press stays at b for half a second of simulated time, then lifts in a separate
        // frame.
        Run(0.5f);
        Player.SetPointer(b, false);
        Player.Frame();
    }

    /// <summary>
    /// Moves 0.1 units diagonally, which stays inside a 0.4 trigger's collider while still moving
    /// the pointer.
    /// </summary>
    static void Rub(Transform t) => Touch(t, t.position + new Vector3(0.1f, 0.1f, 0));

    /// <summary>
    /// Calls the click handler directly, without raycasting, so the button need not be on screen or
    /// under the pointer.
    /// </summary>
    static void Click(Button b) => b.OnPointerClick(new PointerEventData(EventSystem.current));

    /// <summary>
    /// Looks up a button by path under the object tagged PopUp. If no such object exists,
    /// FindGameObjectWithTag returns null and the lookup throws.
    /// </summary>
    static Button Button(string path) => GameObject.FindGameObjectWithTag("PopUp").transform.Find(path).GetComponent<Button>();

    // Picks a sticker in the open nappy studio and drops it beside the centre, where it stays.
    static Transform DropSticker()
    {
        var popup = GameObject.FindGameObjectWithTag("PopUp").GetComponent<NappyPopUp>();
        Click(Button("container/btnStick"));
        Run(1f);
        // Child 1 is the second sticker icon.
        popup.icon_parent.GetChild(1).GetComponent<UITouchScale>().onTouchClick.Invoke();
        Run(1f);
        // The sticker just made is the last child of stick_contain.
        var sticker = popup.stick_contain.GetChild(popup.stick_contain.childCount - 1);
        var to = sticker.position + new Vector3(1, 0.5f, 0);
        Drag(sticker, 0, to);
        Run(1f);
        // The sticker must stay within 0.01 of the drop point, so a drop does not snap it back.
        Assert.True(Vector3.Distance(to, sticker.position) < 0.01f);
        return sticker;
    }

    // Steps 0-2: two bench items onto the chairs, then a tap on the shower opens the temperature pop-up.
    void OpenShowerPopUp()
    {
        Run(2.2f);
        Drag(chairItems[0], view.chair_cols[0].transform);
        Run(0.5f);
        Drag(chairItems[1], view.chair_cols[1].transform);
        Run(1.6f);
        Click(ui.shower);
        Run(2f);
    }

    /// <summary>
    /// Clicks each named knob in order under the pop-up's container, 0.4 s apart. In L1A, four
    /// btnHot fill the bar to 1 and keep the pop-up open, and three btnCold after them close it.
    /// </summary>
    void SetTemperature(params string[] knobs)
    {
        foreach (var name in knobs)
        {
            Click(Button("container/" + name));
            Run(0.4f);
        }
    }

    /// <summary>
    /// Two hot clicks and one cold click leave the temperature in the band that closes the pop-up.
    /// Water is then dragged into the tub for 6.5 s and bath cream onto the foam trigger, after
    /// which L1A expects full foam and the bubble trigger destroyed.
    /// </summary>
    void PrepareBath()
    {
        OpenShowerPopUp();
        SetTemperature("btnHot", "btnHot", "btnCold");
        Run(2f);
        Drag(ui.show_drag, tub);
        Run(6.5f);
        Drag(muyulu, bubble);
        Run(4f);
    }

    /// <summary>
    /// For each baby in turn, rubs off all four cloth pieces and then drags the baby onto its own
    /// tub trigger. After the 3 s waits, L1B expects both babies under paopao_contain, scaled
    /// 0.6948, with dragging off.
    /// </summary>
    void BabiesIntoTub()
    {
        foreach (var b in new[] { left, right })
        {
            foreach (var c in b.cloth) Rub(c.transform);
            Run(0.2f);
            Touch(b.c.transform, b.tub.position);
            Run(3f);
        }
    }

    /// <summary>
    /// Works the left baby only with sponge, shampoo and comb. It then rinses that baby's foam and
    /// head with the shower, gives the toy and picks the toy icon; L1C still expects both babies to
    /// be shower-clean.
    /// </summary>
    void Wash()
    {
        Run(1f);
        Drag(sponge, left.paopao);
        // Shampoo is taken to the head three times in one drag call.
        Drag(shampoo, left.head, left.head, left.head);
        Drag(comb, left.hair);
        Run(3f);
        Drag(ui.show_drag, left.paopao, left.head);
        Run(1f);
        Drag(toyTool, toyTrigger);
        Run(1.5f);
        Click(toyIcon);
        Run(1f);
    }

    [Fact]
    public void L1A_BenchShowerTemperatureTubAndFoamPrepareTheBath()
    {
        Build();
        PrepareBath();

        Assert.Contains("sound vo/level01/06", Log);
        Assert.Null(GameObject.FindGameObjectWithTag("PopUp"));
        Assert.Null(GameObject.Find("fill"));
        Assert.True(view.water_contain.gameObject.activeSelf);
        Assert.Equal(1f, bubble.GetComponent<SpriteRenderer>().color.a);
        // A destroyed Unity object compares as false, so this checks that the bubble trigger was
        // destroyed.
        Assert.False(view.bubble_trigger);
        // The baby container has risen from -8.63 to about -1.26.
        Assert.Equal(-1.26f, view.baby_contain.localPosition.y, 2);
        Assert.Contains("sound vo/level01/10", Log);
    }

    [Fact]
    public void L1A_WaterOutsideTheWarmBandKeepsTheShowerPopUpOpen()
    {
        Build();
        OpenShowerPopUp();
        var popup = GameObject.FindGameObjectWithTag("PopUp").GetComponent<ShowerPopUp>();
        SetTemperature("btnHot", "btnHot", "btnHot", "btnHot");
        Run(0.5f);
        // After four hot steps the bar is full, the hot face is scaled and the shower drag is
        // still off.
        Assert.Equal(1f, popup.bar.fillAmount);
        Assert.NotEqual(Vector3.one, popup.hot_face.transform.localScale);
        Assert.False(ui.show_drag.enabled);

        SetTemperature("btnCold", "btnCold", "btnCold");
        Run(2f);
        // The pop-up was destroyed once the water came back into the warm band.
        Assert.False(popup);
        Assert.True(ui.show_drag.enabled);
    }

    [Fact]
    public void L1B_BothBabiesUndressedAndJumpIntoTheTub()
    {
        Build();
        PrepareBath();
        BabiesIntoTub();

        foreach (var b in new[] { left, right })
        {
            // Each cloth trigger was destroyed; c == null uses Unity's overloaded equality.
            Assert.All(b.cloth, c => Assert.True(c == null));
            Assert.Equal(view.paopao_contain, b.c.transform.parent);
            Assert.Equal(0.6948f, b.c.transform.localScale.x, 3);
            Assert.False(b.c.GetComponent<SpriteDrag>().enabled);
        }
        // Each baby lands at its own place in the tub, x -0.7 and x 2.13.
        Assert.Equal(-0.7f, left.c.transform.localPosition.x, 2);
        Assert.Equal(2.13f, right.c.transform.localPosition.x, 2);
        Assert.Contains("sound vo/level01/11", Log);
        Assert.Contains("sound vo/level01/12", Log);
        Assert.True(ui.tool_contain.gameObject.activeSelf);
        Assert.True(left.hair.gameObject.activeSelf);
        // The right cloth container has been destroyed.
        Assert.False(view.right_cloth_contain);
    }

    [Fact]
    public void L1C_SpongeShampooCombToyAndRinseWashTheBabies()
    {
        Build();
        PrepareBath();
        BabiesIntoTub();
        Wash();

        foreach (var tool in new[] { sponge, shampoo, comb, toyTool })
            Assert.NotNull(tool.transform.Find("finish_star"));
        // Combing switches the left baby's Spine skin to b.
        Assert.Equal("b", left.c.hairTriggerController.animator.skeleton.SkinName);
        Assert.Equal(toyIcon.GetComponent<Image>().sprite, view.toy.sprite);
        Assert.Equal(0f, left.paopao.GetComponent<SpriteRenderer>().color.a);
        Assert.True(left.c.IsShowerClean() && right.c.IsShowerClean());
        Assert.Equal(1f, left.water.GetComponent<SpriteRenderer>().color.a);
        Assert.Contains("sound vo/level01/15", Log);
        Assert.Contains("sound vo/level01/14", Log);
        // The next button has grown to full scale for the drying part.
        Assert.Equal(Vector3.one, ui.next_tran.localScale);
    }

    [Fact]
    public void L1D_TowelOilPowderAndNappyDesignForEachBabyThenBackToSelect()
    {
        Build();
        PrepareBath();
        BabiesIntoTub();
        Wash();
        Click(ui.next_tran.GetComponent<Button>());
        Run(1f);
        foreach (var b in new[] { left, right })
        {
            // A short touch on a baby selects it, as the view's NowModelController and the moved
            // camera confirm.
            Touch(b.c.transform, b.c.transform.position + new Vector3(0.3f, 0, 0));
            Run(1.5f);
            Assert.Equal(b.c, view.NowModelController);
            Assert.Equal(8.38f, b.c.transform.localPosition.x, 2);
            Assert.Equal(7.5f, Camera.main.transform.position.x, 2);
            Drag(ui.towel, b.water);
            Run(0.5f);
            Drag(ui.bb_oil, b.oil);
            Run(3.5f);
            Rub(b.oilTouch);
            Run(3f);
            Drag(ui.power);
            Run(0.5f);
            Drag(ui.nappy_tool, b.nappy);
            Run(1.5f);
            var sticker = DropSticker();
            var dropped = sticker.localPosition;
            Click(Button("container/btnClose"));
            Run(5.5f);
            // After the studio closes, the sticker's great-grandparent is the UI root and its
            // local position is unchanged, so the design stays on the canvas.
            Assert.Equal((ui.transform, dropped), (sticker.parent.parent.parent, sticker.localPosition));
            Assert.True(b.water.GetComponent<lv01WateTriggerController>().IsFinish());
            Assert.Equal(1f, b.oil.GetComponent<SpriteRenderer>().color.a);
            Assert.False(b.oilTouch);
        }
        // Counts the UI children named design at scale 0.35: one per baby, two in all.
        Assert.Equal(2, Enumerable.Range(0, ui.transform.childCount).Select(ui.transform.GetChild).Count(t => t.name == "design" && t.localScale.x == 0.35f));
        Assert.Contains("sound vo/level01/22", Log);
        Assert.Contains("sound sound/ointment", Log);

        Click(ui.next_tran.GetComponent<Button>());
        Run(5f);
        Assert.Equal("SelectScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void L1E_NappyStudioFillsDrawsSticksPatternsAndClears()
    {
        Build();
        Run(2.5f);
        // OnTrigger is called twice for the left nappy; only one NappyPopUp may exist afterwards.
        left.nappy.GetComponent<NappyTriggerController>().OnTrigger(ui.nappy_tool.gameObject);
        Run(2f);
        left.nappy.GetComponent<NappyTriggerController>().OnTrigger(ui.nappy_tool.gameObject);
        Run(2f);
        Assert.Single(ui.GetComponentsInChildren<NappyPopUp>());
        var popup = GameObject.FindGameObjectWithTag("PopUp").GetComponent<NappyPopUp>();
        // Icons are numbered from 1 here, so Icon(3) is child 2.
        UITouchScale Icon(int i) => popup.icon_parent.GetChild(i - 1).GetComponent<UITouchScale>();

        Icon(3).onTouchClick.Invoke();
        // Fill icon 3 sets this exact colour without any wait.
        Assert.Equal(new Color(1, 0, 234 / 255f, 1), popup.nappy_bg.color);
        Click(Button("container/btnPen"));
        Run(1f);
        Icon(1).onTouchClick.Invoke();
        // One touch across the design area draws at least one stroke in icon 1's red.
        Touch(popup.design_contain, popup.design_contain.position + new Vector3(1, 0, 0));
        Assert.NotEmpty(popup.painter.strokes);
        Assert.Equal(new Color(1, 0, 0, 1), popup.painter.penColor);
        Click(Button("container/btnStick"));
        Run(1f);
        Icon(2).onTouchClick.Invoke();
        // Random adds a second sticker, which is at full scale after 1 s.
        Click(Button("container/btnRandom"));
        Run(1f);
        Assert.Equal(2, popup.stick_contain.childCount);
        Assert.Equal(Vector3.one, popup.stick_contain.GetChild(1).localScale);
        Click(Button("container/btnPattern"));
        Run(1f);
        Icon(5).onTouchClick.Invoke();
        Run(0.5f);
        Assert.NotNull(popup.pattern_bg.sprite);
        Assert.Contains("sound vo/level01/21", Log);

        // Rubbish asks for confirmation. Yes clears the strokes, resets the fill to white, removes
        // all stickers and sets the pattern alpha to 0.
        Click(Button("container/btnRubish"));
        Run(1f);
        Click(ui.GetComponentInChildren<ConfirmPopUpController>().transform.Find("container/btnYes").GetComponent<Button>());
        Run(1.5f);
        Assert.Empty(popup.painter.strokes);
        Assert.Equal(Color.white, popup.nappy_bg.color);
        Assert.Equal(0, popup.stick_contain.childCount);
        Assert.Equal(0f, popup.pattern_bg.color.a);
        // The studio still accepts a sticker after clearing.
        DropSticker();
    }
}
