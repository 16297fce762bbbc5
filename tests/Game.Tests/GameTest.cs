/*
 * Gives every test a fresh, isolated world and builds the scene parts that tests drive. The
 * constructor points saved data at a new temporary folder, empties the game's static state and
 * redirects console output. As a result, Log reads what the game printed, and anything written to
 * the error stream fails the test in Dispose. Each LoadScene raises sceneLoaded, which
 * OnSceneLoaded answers by adding a main camera and a tagged Canvas. The builders MakeHome,
 * Level02 and Level03 then load their scene, hang the manager's inspector references on new
 * objects and return the manager, while PointerDrag and Drag play input through the camera's
 * screen projection and advance time with Player.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Base of every test: a cleared world, saved settings in a fresh temporary folder, the game's static state emptied,
// and no error logged by the game while the test runs.
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// One folder per test instance, created as the object is built. Dispose deletes it with
    /// everything in it, so no saved settings carry over from one test to the next.
    /// </summary>
    readonly string m_prefsFolder = Directory.CreateTempSubdirectory("game-test").FullName;
    /// <summary>
    /// Receives everything written to Console.Error from the constructor on; Dispose fails the test
    /// unless it is still empty.
    /// </summary>
    readonly StringWriter m_errors = new StringWriter();
    readonly StringWriter m_log = new StringWriter();
    /// <summary>
    /// Field initializers run before the constructor body, so these hold the writers in place
    /// before the redirection, and Dispose puts them back.
    /// </summary>
    readonly TextWriter m_out = Console.Out, m_err = Console.Error;

    protected GameTest()
    {
        // Set first, so settings the game saves at any point in the test land in this instance's
        // folder.
        Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", m_prefsFolder);
        // Static state outlives a test instance, so it is emptied here before the test builds
        // anything: Player's state, message listeners, the sprite and texture caches, and the
        // pointer-over-UI flag.
        Player.Clear();
        Messenger.Cleanup();
        BasePageManager.loadedSprite.Clear();
        BasePageManager.loadedTexture2D.Clear();
        InputUtil.isOnUI = false;
        // From here on the game's console output is captured: errors into m_errors, and ordinary
        // logging into m_log, which Log exposes.
        Console.SetError(m_errors);
        Console.SetOut(m_log);
        // OnSceneLoaded is static, so the delegate removed in Dispose equals this one and the
        // removal detaches it.
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    // What the game printed with Debug.Log (modules entered, sounds played, ...).
    protected string Log => m_log.ToString();

    // Loads an empty scene; each scene gets the camera and the tagged Canvas that every scene file holds.
    protected static GameObject LoadScene(string name)
    {
        // The Canvas found next is the one OnSceneLoaded creates when this load raises
        // sceneLoaded, so builders can parent UI to it straight away.
        SceneManager.LoadScene(name);
        return GameObject.FindGameObjectWithTag("Canvas");
    }

    protected static Transform Canvas => GameObject.FindGameObjectWithTag("Canvas").transform;

    static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // With orthographic size 5 the camera shows 10 world units from top to bottom, centred on
        // the origin. Sitting at z = -10 keeps objects at z = 0 in front of it. The MainCamera tag
        // makes it Camera.main, which PointerDrag and Drag use for WorldToScreenPoint.
        var camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        camera.orthographicSize = 5;
        camera.transform.position = new Vector3(0, 0, -10);
        var canvas = new GameObject("Canvas") { tag = "Canvas" };
        canvas.AddComponent<RectTransform>();
        canvas.AddComponent<Canvas>();
    }

    // Makes a component on a new object, optionally under a parent, as a scene would hold it.
    protected static T Make<T>(string name, Transform parent = null) where T : Component
    {
        // SetParent with false leaves the new object's local position, rotation and scale at their
        // defaults under the parent. GetComponent is tried first because every object already has
        // a Transform, so Make<Transform> returns that one rather than adding a second.
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    /// <summary>
    /// Every asset built here is marked as a sprite. Level02 and Level03 build theirs with the type
    /// left at the enum's default.
    /// </summary>
    protected static BasePageManager.Asset[] Assets(params string[] paths)
        => paths.Select(p => new BasePageManager.Asset { path = p, type = BasePageManager.AssetType.Sprite }).ToArray();

    // HomeScene's manager with its inspector values; inactive until wired, as Awake reads them.
    protected static HomeManager MakeHome()
    {
        Transform canvas = LoadScene("HomeScene").transform;
        var go = new GameObject("HomeManager");
        go.SetActive(false);
        HomeManager home = go.AddComponent<HomeManager>();
        home.privacyUrl = "https://example.com/privacy";
        home.facebookUrl = "https://example.com/facebook";
        home.preLoadTextures = Assets("Home/title.png", "Home/dengzi.png", "Home/zhuozi.png");
        home.btnPlay = Make<Image>("btnPlay", canvas).gameObject;
        // The play button starts hidden; the intro test checks that it is shown once the intro has
        // run.
        home.btnPlay.SetActive(false);
        home.playTran = home.btnPlay.transform;
        home.title = Make<Image>("title", canvas).rectTransform;
        home.bg = Make<SpriteRenderer>("bg");
        home.chair = Make<SpriteRenderer>("chair");
        home.desk = Make<SpriteRenderer>("desk");
        home.shopBtn = Make<RectTransform>("btnShop", canvas);
        home.upRectTRan = new[] { Make<RectTransform>("btnRate", canvas) };
        home.fallRectTran = new[] { Make<RectTransform>("btnPrivacy", canvas) };
        // The more-games button sits outside the Canvas, with a SpriteRenderer of its own and an
        // icon child. The intro test expects that renderer disabled before time runs and enabled
        // afterwards.
        home.moreGameBtn = Make<RectTransform>("btnMore");
        home.moreGameBtn.gameObject.AddComponent<SpriteRenderer>();
        Make<SpriteRenderer>("icon", home.moreGameBtn);
        go.SetActive(true);
        return home;
    }

    // Level02Scene's part: the manager with its preload, the two babies with their triggers and the tool tray.
    protected static Level02Manager Level02()
    {
        var canvas = LoadScene("Level02Scene").transform;
        var m = Make<Level02Manager>("Level02Manager");
        // The manager's two preload entries, with their type left at the enum's default.
        m.preLoadTextures = new[] { new BasePageManager.Asset { path = "bg/lv02_bg.png" }, new BasePageManager.Asset { path = "bg/lv02_desk.png" } };
        m.bg = Make<SpriteRenderer>("bg");
        m.desk = Make<SpriteRenderer>("desk");
        var view = m.viewController = Make<Level02ViewController>("view");
        view.desk_tran = m.desk.transform;
        // Each baby's trigger collider is kept here so that the tray tools can be given them as
        // drop targets.
        var targets = new Collider2D[2];
        for (int i = 0; i < 2; i++)
        {
            var b = Make<Level02ModelController>("baby" + i);
            b.model_id = i;
            // i = 0 puts the left baby at x = -8, and i = 1 puts the right one at x = 8.
            b.transform.position = new Vector3(8 * (2 * i - 1), 0, 0);
            b.face_thing = Make<SpriteRenderer>("face_thing", b.transform);
            b.want_contain = Make<Transform>("want", b.transform);
            Make<SpriteRenderer>("frame", b.want_contain);
            // The want bubble, holding a frame, starts hidden.
            b.want_contain.gameObject.SetActive(false);
            var t = Make<Level02ModelTriggerController>("trigger", b.transform);
            t.controller = b;
            // The loop index cast to BabyDir gives the left trigger the enum's value 0 and the
            // right one value 1.
            t.dir = (Level02ModelTriggerController.BabyDir)i;
            targets[i] = t.gameObject.AddComponent<BoxCollider2D>();
            if (i == 0) { view.left_model = b; view.controller_left = t; } else { view.right_model = b; view.controller_right = t; }
        }
        var ui = m.uiController = Make<Level02UIController>("ui", canvas);
        ui.tool_contain = Make<RectTransform>("tools", canvas);
        ui.shoot_btn = Make<RectTransform>("shoot", canvas);
        ui.map_btn = Make<RectTransform>("map", canvas);
        ui.btn_gou = Make<RectTransform>("gou", canvas);
        // Scaled to zero, so the confirm button starts invisible.
        ui.btn_gou.localScale = Vector3.zero;
        ui.left_bar = Make<Image>("bar", Make<RectTransform>("left_bar", canvas));
        ui.right_bar = Make<Image>("bar", Make<RectTransform>("right_bar", canvas));
        // The hu button is a drop target in its own right. It gets a collider, which the spoon
        // tool lists among its targets below, and a finish image under it.
        ui.hu_btn = Make<Image>("hu", ui.tool_contain).gameObject.AddComponent<Button>();
        ui.hu_btn.gameObject.AddComponent<BoxCollider2D>();
        ui.hu_btn.gameObject.AddComponent<HuTriggerController>();
        ui.finish_hu = Make<Image>("finish", ui.hu_btn.transform);
        ui.hu_btn.onClick.AddListener(ui.OnClickHuBottle);
        // Milk and juice sit at anchored x -300 and -150 and can be dropped on either baby. The
        // spoon at x 150 can also be dropped on the hu button.
        ui.milk_btn = TrayTool(ui.tool_contain, "milk_tool", -300, targets);
        ui.milk_btn.onClick.AddListener(ui.OnClickMilkBottle);
        ui.juice_btn = TrayTool(ui.tool_contain, "juice_tool", -150, targets);
        ui.juice_btn.onClick.AddListener(ui.OnClickJuiceBottle);
        ui.spoon_btn = TrayTool(ui.tool_contain, "hu_tool", 150, ui.hu_btn.GetComponent<Collider2D>(), targets[0], targets[1]);
        // The spoon controller gets the spoon's own water image, and the UI controller gets the
        // milk and juice ones, each found by name under its tool.
        ui.spoon_btn.gameObject.AddComponent<Level02SpoonController>().spoon_hu = Water(ui.spoon_btn);
        ui.milk_water = Water(ui.milk_btn);
        ui.juice_water = Water(ui.juice_btn);
        return m;
    }

    /// <summary>
    /// Builds one tray tool: an Image at anchored (x, 0) with touch scaling, dragging that starts
    /// disabled, a collision tool aimed at the targets, a trigger, and an empty water child (fill
    /// 0). The Button is added last and returned so callers can wire its onClick.
    /// </summary>
    static Button TrayTool(Transform tray, string name, float x, params Collider2D[] targets)
    {
        var img = Make<Image>(name, tray);
        img.rectTransform.anchoredPosition = new Vector2(x, 0);
        img.gameObject.AddComponent<UITouchScale>();
        img.gameObject.AddComponent<UGUIDrag>().enabled = false;
        img.gameObject.AddComponent<CollisionTriggerTool>().colliders = targets;
        img.gameObject.AddComponent<BaseTrigger>();
        Make<Image>("water", img.transform).fillAmount = 0;
        return img.gameObject.AddComponent<Button>();
    }

    /// <summary>
    /// Finds the child named water directly under the tool, where TrayTool creates it.
    /// </summary>
    protected static Image Water(Component tool) => tool.transform.Find("water").GetComponent<Image>();

    // Level03Scene's part: manager, the two babies with their clothing slots, the car (bag, dirt, seats, belt spots)
    // and the UI bars with the level's tools; the scene is bought unless `locked`.
    protected static Level03Manager Level03(bool locked = false)
    {
        // Saved before LoadScene, so the purchase is already in the settings when the scene
        // starts.
        if (!locked) UnlockManager.instance.SaveMapSceneUnlocked("Level03Scene");
        var canvas = LoadScene("Level03Scene").transform;
        var m = Make<Level03Manager>("Level03Manager");
        m.preLoadTextures = new[] { "Lv3/sofa.png", "Lv3/dilan.png", "Lv3/car_bg.png" }.Select(p => new BasePageManager.Asset { path = p }).ToArray();
        // The UI controller lives on the Canvas object itself rather than on a child of it.
        var ui = m.uiController = canvas.gameObject.AddComponent<Level03UIController>();
        var view = m.viewController = Make<Level03ViewController>("view");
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
            var b = Make<Level03ModelController>("baby" + i, view.transform);
            // The left baby stands at local x -5.23 and the right one at 7.45; each starts with
            // its drag disabled.
            b.transform.localPosition = new Vector3(i == 0 ? -5.23f : 7.45f, 0, 0);
            b.gameObject.AddComponent<BoxCollider2D>();
            b.gameObject.AddComponent<SpriteDrag>().enabled = false;
            // Seat i sits at x = 8.5 * i - 4, giving -4 for the left baby and 4.5 for the right.
            // Each baby's collision tool targets only its own seat.
            var seat = Slot<BabyTriggerController>("seat" + i, view.transform, new Vector3(8.5f * i - 4, -1, 0));
            b.gameObject.AddComponent<SpriteCollisionTriggerTool>().cols = new[] { seat };
            b.gameObject.AddComponent<BaseTrigger>();
            // The three clothing slots sit on the baby at local heights 1, 0 and -1.
            b.cloth_col = Slot<ChangeSpriteTriggerController>("cloth", b.transform, new Vector3(0, 1, 0));
            b.pants_col = Slot<ChangeSpriteTriggerController>("pants", b.transform, Vector3.zero);
            b.shoes_col = Slot<ChangeSpriteTriggerController>("shoes", b.transform, new Vector3(0, -1, 0));
            // Chairs stand at the seats' x values and y = 3, and the first trigger on either chair
            // calls CheckChairComplete.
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
        // The icon bar's confirm button. The two icon tools below are change-sprite tools with no
        // targets.
        ui.sec_bar_btn = Make<RectTransform>("gou", ui.icons_contain).gameObject.AddComponent<UITouchScale>();
        ui.icons_parent = Make<RectTransform>("list", Make<RectTransform>("row", ui.icons_contain));
        Tool<ChangeSpriteTrigger>("icon0", ui.icons_parent);
        Tool<ChangeSpriteTrigger>("icon1", ui.icons_parent);
        ui.chair_parent = Make<RectTransform>("chairs", ui.child_scroll = Make<RectTransform>("scroll", canvas));
        Make<Image>("chair_icon", ui.chair_parent);
        ui.rublish_contain = Make<RectTransform>("rubbish", canvas);
        // Bottle and paper can each be dropped on the bag's collider; the bag itself starts at
        // zero scale.
        Tool<BaseTrigger>("bottle", ui.rublish_contain, bag.GetComponent<Collider2D>());
        Tool<BaseTrigger>("paper", ui.rublish_contain, bag.GetComponent<Collider2D>());
        // Two dirt spots at x -1 and 1, height 3, are the clean tool's targets, and its onToolEnd
        // calls CheckCleanToolComplete.
        var spots = new[] { -1, 1 }.Select(x => Slot<FadeTriggerController>("dirt", view.transform, new Vector3(x, 3, 0))).ToArray();
        var clean = Tool<BaseTrigger>("clean", canvas, spots);
        clean.onToolEnd.AddListener(ui.CheckCleanToolComplete);
        ui.clean_tool = (RectTransform)clean.transform;
        ui.chair_tool = (RectTransform)Tool<ChangeSpriteTrigger>("chair_tool", canvas).transform;
        // The chair tool's Image also serves as the manager's dilan_tool.
        m.dilan_tool = ui.chair_tool.GetComponent<Image>();
        m.dilan_icon = Make<Image>("dilan_icon", canvas);
        ui.safe_tip_contain = Make<RectTransform>("safe_tips", canvas);
        ui.safe_dai_tools = new CollisionTriggerTool[4];
        for (int i = 0; i < 4; i++)
        {
            Make<Image>("tip" + i, ui.safe_tip_contain);
            // Belt spot x is i - 4.5 for the first two and i + 1.5 for the last two: -4.5, -3.5,
            // 3.5 and 4.5. That places a pair beside each seat's x of -4 and 4.5.
            var spot = Slot<FadeTriggerController>("belt_spot" + i, view.transform, new Vector3(i < 2 ? i - 4.5f : i + 1.5f, -1.5f, 0));
            var belt = ui.safe_dai_tools[i] = Tool<ChangeSpriteTrigger>("belt" + i, canvas, spot);
            // Listeners are added belt first, so on a spot's first trigger its belt is completed
            // before CheckSafeDaiComplete runs.
            spot.GetComponent<BaseTriggerController>().onFirstTrigger.AddListener(belt.CompleteTool);
            spot.GetComponent<BaseTriggerController>().onFirstTrigger.AddListener(ui.CheckSafeDaiComplete);
            // Belts start inactive.
            belt.gameObject.SetActive(false);
        }
        return m;
    }

    // A collider with its trigger controller (and the sprite a ChangeSpriteTriggerController dresses).
    static Collider2D Slot<T>(string name, Transform parent, Vector3 pos) where T : BaseTriggerController
    {
        var c = Make<T>(name, parent);
        c.transform.localPosition = pos;
        // Every slot gets a SpriteRenderer, and for a ChangeSpriteTriggerController it is also the
        // sprite the controller swaps. The BoxCollider2D is returned so callers can hand it to
        // tools as a target.
        if (c is ChangeSpriteTriggerController s) s.need_change_sprite = c.gameObject.AddComponent<SpriteRenderer>();
        else c.gameObject.AddComponent<SpriteRenderer>();
        return c.gameObject.AddComponent<BoxCollider2D>();
    }

    /// <summary>
    /// Unlike TrayTool, this keeps UGUIDrag enabled, adds no Button or water, and returns the
    /// collision tool; T is the trigger kind the tool carries.
    /// </summary>
    static CollisionTriggerTool Tool<T>(string name, Transform parent, params Collider2D[] targets) where T : BaseTrigger
    {
        var img = Make<Image>(name, parent);
        img.gameObject.AddComponent<UGUIDrag>();
        var tool = img.gameObject.AddComponent<CollisionTriggerTool>();
        tool.colliders = targets;
        img.gameObject.AddComponent<T>();
        return tool;
    }

    /// <summary>
    /// Advances the game by the given seconds through Player.
    /// </summary>
    protected static void Run(float seconds) => Player.Run(seconds);

    // A press at a world point, held, moved to another, held, released: what Input reports to sprite input.
    protected static void PointerDrag(Vector3 from, Vector3 to)
    {
        // Both points become screen positions through Camera.main. The sequence is a press at from
        // for 0.1 s, a hold at to for 0.5 s, then release and 0.1 s more, 0.7 s in all.
        Vector2 a = Camera.main.WorldToScreenPoint(from), b = Camera.main.WorldToScreenPoint(to);
        Player.SetPointer(a, true);
        Run(0.1f);
        Player.SetPointer(b, true);
        Run(0.5f);
        Player.SetPointer(b, false);
        Run(0.1f);
    }

    // What the event system sends a dragged object: a press where it lies, a move onto each point a frame apart, and
    // the release there after `hold` seconds.
    protected static void Drag(Component tool, float hold, params Vector3[] path)
    {
        // The press starts at the tool's current screen position, and pressPosition is set equal
        // to it.
        var e = new PointerEventData(EventSystem.current) { position = Camera.main.WorldToScreenPoint(tool.transform.position) };
        e.pressPosition = e.position;
        foreach (var h in tool.GetComponents<IBeginDragHandler>()) h.OnBeginDrag(e);
        // Set only after the begin-drag handlers have run, so they still see dragging as false.
        e.dragging = true;
        foreach (var p in path)
        {
            e.position = Camera.main.WorldToScreenPoint(p);
            foreach (var h in tool.GetComponents<IDragHandler>()) h.OnDrag(e);
            // One frame per path point, so each move gets a frame of game time before the next.
            Player.Frame();
        }
        Run(hold);
        // The release happens at the last path point, or at the start position when the path is
        // empty.
        foreach (var h in tool.GetComponents<IEndDragHandler>()) h.OnEndDrag(e);
    }

    /// <summary>
    /// Drags over the given components' current positions and releases at once, with a hold of 0.
    /// </summary>
    protected static void Drag(Component tool, params Component[] over) => Drag(tool, 0, over.Select(c => c.transform.position).ToArray());

    public virtual void Dispose()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        Console.SetOut(m_out);
        Console.SetError(m_err);
        Player.Clear();
        Directory.Delete(m_prefsFolder, true);
        // Checked last, after the console is restored and the folder deleted, so a failing
        // assertion leaves nothing behind. Its message is the captured error text.
        Assert.True(m_errors.ToString() == "", m_errors.ToString());
    }
}
