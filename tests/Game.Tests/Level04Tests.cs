/*
 * Builds Level04Scene by hand (a room with two babies, their care spots and a bottom bar of drag
 * tools) and plays it by dragging tools onto colliders and letting time pass. Build wires the bed,
 * beizi and bell tools as a chain, with only the bed tool active at first. Baby gives each baby
 * named child colliders, which Spot looks up by wish number through the Spots table. The first
 * test runs the bed puzzle, the blanket and the bell, putting the babies to sleep and waking them.
 * The second jumps to the bell, wipes the milk and answers every think-bubble wish until the gou
 * button reaches full scale and leads to SelectScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Level04Tests : GameTest
{
    /// <summary>
    /// Maps a wish id to a baby child name, with wish n at index n-1. Wishes 1 and 2 both hit
    /// "naizui", 3 and 4 "toy", 5 "book" and 6 "lip". The order lines up with allColTriggerTools,
    /// so tool n-1 answers wish n.
    /// </summary>
    static readonly string[] Spots = { "naizui", "naizui", "toy", "toy", "book", "lip" };

    /// <summary>
    /// Handles the tests keep after Build: the ui and view also wired into the manager, both
    /// babies, the bed_area transform the bed tool targets, and the paper tool.
    /// </summary>
    sealed class Level
    {
        public Level04UIController ui;
        public Level04ViewManager view;
        public Level04ModelController left, right;
        public Transform bedArea;
        public CollisionTriggerTool paper;
    }

    // Level04Scene's part: the manager with its preload, the room (bed area, bed, blanket, bell, two babies with
    // their pacifier/toy/book/mouth spots and spilt milk), the canvas UI (bottom bar with the three build tools wired
    // as the scene wires them, the care tools and the paper, tick, tip, map and shoot buttons).
    static Level Build()
    {
        // Saved before LoadScene so the level opens as unlocked; S12 in ShopUnlockTests shows a
        // locked scene getting an overlay and a mini shop instead.
        UnlockManager.instance.SaveMapSceneUnlocked("Level04Scene");
        Transform canvas = LoadScene("Level04Scene").transform;
        var s = new Level { view = Make<Level04ViewManager>("GameView"), ui = canvas.gameObject.AddComponent<Level04UIController>() };
        // bottom_tran is assigned here and then parents the bench, bed_ui, the three build tools
        // and the other_tools container.
        Transform room = s.view.transform, bottom = s.ui.bottom_tran = Make<RectTransform>("bottom", canvas);
        s.bedArea = Make<BoxCollider2D>("bed_area", room).transform;
        var bed = Make<BoxCollider2D>("bed", room);
        // The bed starts 20 units to the right; L4A asserts it sits at x 0 once the bed puzzle is
        // done.
        bed.transform.localPosition = new Vector3(20, 0, 0);
        s.view.bed_contain_tran = bed.transform;
        s.view.beizi_bg = Make<SpriteRenderer>("beizi", bed.transform).transform;
        s.view.bell_bg = Make<Transform>("bell", room);
        // The bell starts at zero scale, so it is not visible until the view brings it up.
        s.view.bell_bg.localScale = Vector3.zero;
        // Left baby has id 1 at x -2, right baby id 2 at x 2; each is assigned to the view and
        // kept in Level in one statement.
        s.left = s.view.model_left_controller = Baby(room, 1, -2);
        s.right = s.view.model_right_controller = Baby(room, 2, 2);
        var manager = Make<Level04Manager>("Level04Manager");
        manager.uiController = s.ui;
        manager.viewController = s.view;
        manager.bg = Make<SpriteRenderer>("bg", room);
        manager.bed_bg = Make<SpriteRenderer>("bed_bg", bed.transform);
        manager.beizi_bg = s.view.beizi_bg.GetComponent<SpriteRenderer>();
        manager.bench_bg = Make<Image>("bench", bottom);
        manager.bed_ui = Make<Image>("bed_ui", bottom);
        // Each name becomes a Sprite asset at "Lv4/<name>.png", for example "Lv4/bg.png".
        manager.preLoadTextures = new[] { "bg", "dilan", "1", "5" }
            .Select(n => new BasePageManager.Asset { path = "Lv4/" + n + ".png", type = BasePageManager.AssetType.Sprite }).ToArray();

        var ui = s.ui;
        ui.tip = Make<RectTransform>("tip", canvas);
        ui.shoot_btn = Make<RectTransform>("shoot", canvas);
        ui.map_btn = Make<RectTransform>("map", canvas);
        ui.gou_btn_tran = Make<RectTransform>("gou", canvas);
        // The gou button's click runs OnClickMap; L4B invokes this same listener at the end to
        // reach SelectScene.
        ui.gou_btn_tran.gameObject.AddComponent<Button>().onClick.AddListener(ui.OnClickMap);
        // The bed tool drops onto bed_area; the beizi and bell tools drop onto the bed collider
        // itself. Hovering shows the matching item, and at tool end CheckShowBed or CheckShowBeizi
        // decides whether it stays.
        var bedTool = Tool("bed_tool", bottom, s.bedArea.GetComponent<Collider2D>());
        bedTool.onHoverCollisionsEvt.AddListener(() => ui.SetShowBed(true));
        bedTool.onToolEnd.AddListener(ui.CheckShowBed);
        var beiziTool = Tool("beizi_tool", bottom, bed);
        beiziTool.onHoverCollisionsEvt.AddListener(() => ui.SetShowBeizi(true));
        beiziTool.onToolEnd.AddListener(ui.CheckShowBeizi);
        var bellTool = Tool("bell_tool", bottom, bed);
        bellTool.onHoverCollisionsEvt.AddListener(ui.ShowRing);
        ui.bed_tool = bedTool;
        ui.beizi_tool = beiziTool;
        ui.bell_tool = bellTool;
        // Beizi and bell tools start hidden; L4A asserts the bell tool becomes active after the
        // blanket is placed.
        ui.beizi_tool.gameObject.SetActive(false);
        ui.bell_tool.gameObject.SetActive(false);

        ui.other_tool_contain = Make<RectTransform>("other_tools", bottom);
        // Six care tools, where index i targets Spot(left, i+1) and Spot(right, i+1). For example
        // index 1 "naizui_pink" gives wish 2, which hits each baby's "naizui" collider, and index
        // 3 "toy_cat" hits "toy".
        ui.allColTriggerTools = new[] { "naizui", "naizui_pink", "toy", "toy_cat", "book", "lip" }
            .Select((n, i) => Tool(n, ui.other_tool_contain, Spot(s.left, i + 1), Spot(s.right, i + 1))).ToArray();
        // The paper targets both babies' milk colliders, so one tool can wipe either spill.
        s.paper = Tool("paper", ui.other_tool_contain, s.left.milk.GetComponent<Collider2D>(), s.right.milk.GetComponent<Collider2D>());
        s.paper.gameObject.AddComponent<PaperToolController>().tool = s.paper.GetComponent<Image>();
        foreach (var t in ui.allColTriggerTools.Append(s.paper)) t.gameObject.AddComponent<BaseTrigger>();
        // Care tools stay hidden until the bell wakes the babies; L4A asserts the container is
        // active at that point.
        ui.other_tool_contain.gameObject.SetActive(false);
        return s;
    }

    /// <summary>
    /// Child names matter: Spot finds "naizui", "toy", "book" and "lip" by name with
    /// Transform.Find. Each of the three item triggers gets its own "item" sprite.
    /// </summary>
    static Level04ModelController Baby(Transform room, int id, float x)
    {
        var baby = Make<Level04ModelController>("baby" + id, room);
        baby.transform.localPosition = new Vector3(x, 0, 0);
        baby.model_id = id;
        Make<Animator>("face", baby.transform);
        baby.think_bubble = Make<Transform>("bubble", baby.transform);
        // The bubble starts at zero scale; IsThinkBubbleBig is what the tests read to see whether
        // a baby has a wish.
        baby.think_bubble.localScale = Vector3.zero;
        Make<SpriteRenderer>("picture", baby.think_bubble);
        baby.milk = Make<SpriteRenderer>("milk", baby.transform);
        // Milk starts fully transparent; L4B asserts both alphas add back up to 0 after the paper
        // passes over them.
        baby.milk.color = new Color(1, 1, 1, 0);
        baby.milk.gameObject.AddComponent<BoxCollider2D>();
        baby.milk.gameObject.AddComponent<FadeTriggerController>();
        Make<BoxCollider2D>("book", baby.transform).gameObject.AddComponent<BookTriggerController>().popup_name = "BookPopUp";
        Make<BoxCollider2D>("naizui", baby.transform).gameObject.AddComponent<NaizuiTriggerController>().naizui = Make<SpriteRenderer>("item", baby.transform).transform;
        Make<BoxCollider2D>("toy", baby.transform).gameObject.AddComponent<ToyTriggerController>().naizui = Make<SpriteRenderer>("item", baby.transform).transform;
        Make<BoxCollider2D>("lip", baby.transform).gameObject.AddComponent<LipTriggerController>().naizui = Make<SpriteRenderer>("item", baby.transform).transform;
        return baby;
    }

    /// <summary>
    /// For example Spot(baby, 5) reads Spots[4] = "book" and returns that child's collider. A wish
    /// of 0 or above 6 would index outside Spots.
    /// </summary>
    static Collider2D Spot(Level04ModelController baby, int wish) => baby.transform.Find(Spots[wish - 1]).GetComponent<Collider2D>();

    /// <summary>
    /// Tool builds a draggable UI image whose CollisionTriggerTool holds the given colliders as
    /// drop targets; Solve relies on colliders[0] being a piece's slot.
    /// </summary>
    static CollisionTriggerTool Tool(string name, Transform parent, params Collider2D[] targets)
    {
        var go = Make<RectTransform>(name, parent).gameObject;
        go.AddComponent<Image>();
        go.AddComponent<UGUIDrag>();
        var tool = go.AddComponent<CollisionTriggerTool>();
        tool.colliders = targets;
        return tool;
    }

    // Drops the pieces of the open puzzle pop-up (all, or the first few) onto their slots.
    static void Solve(int pieces = 9)
    {
        // The open pop-up is found by its "PopUp" tag. Pieces are taken in child order, so
        // Solve(1) drops just the first piece and the default drops up to nine.
        var popUp = GameObject.FindGameObjectWithTag("PopUp").GetComponent<PinTuPopUp>();
        foreach (var piece in popUp.tool_contain.GetComponentsInChildren<CollisionTriggerTool>().Take(pieces))
            Drag(piece, piece.colliders[0]);
    }

    /// <summary>
    /// A baby wants the book when its bubble is big and its need id is 5, the id that Spots maps to
    /// "book".
    /// </summary>
    static bool WantsTheBook(Level04ModelController baby) => baby.IsThinkBubbleBig() && baby.GetNeedId() == 5;

    /// <summary>
    /// Reads the state of the face Animator that Baby adds under each baby.
    /// </summary>
    static string Face(Level04ModelController baby) => baby.GetComponentInChildren<Animator>().currentState;

    [Fact]
    public void L4A_BedBlanketAndBellPutTheBabiesToSleepAndTheBellWakesThem()
    {
        var s = Build();
        // Three seconds into the level the opening voice line has been logged.
        Run(3f);
        Assert.Contains("vo/level04/4_1", Log);

        Drag(s.ui.bed_tool, s.bedArea);
        Run(1.5f);
        Assert.NotNull(GameObject.Find("BedPopUp(Clone)"));
        // With one piece placed, the bed tool must still be active, so a partial puzzle does not
        // use up the tool.
        Solve(1);
        Run(2.5f);
        Assert.True(s.ui.bed_tool.gameObject.activeSelf);
        Solve();
        Run(4f);
        Assert.Null(GameObject.FindGameObjectWithTag("PopUp"));
        Assert.False(s.ui.bed_tool.gameObject.activeSelf);
        // The finished puzzle moves the bed from x 20 to 0, and both faces show state "11".
        Assert.Equal(0f, s.view.bed_contain_tran.localPosition.x, 3);
        Assert.Equal(new[] { "11", "11" }, new[] { Face(s.left), Face(s.right) });

        Drag(s.ui.beizi_tool, s.view.bed_contain_tran);
        Run(3f);
        Assert.True(s.ui.bell_tool.gameObject.activeSelf);

        Drag(s.ui.bell_tool, s.view.bed_contain_tran);
        Run(1.5f);
        Assert.NotNull(GameObject.Find("BellPopUp(Clone)"));
        Solve();
        // The long wait covers the bell puzzle's ending: the bgm/07 music, both faces back to "01"
        // and the care tools shown.
        Run(9.5f);
        Assert.Contains("background music bgm/07", Log);
        Assert.Equal(new[] { "01", "01" }, new[] { Face(s.left), Face(s.right) });
        Assert.True(s.ui.other_tool_contain.gameObject.activeSelf);
    }

    [Fact]
    public void L4B_EveryWishIsAnsweredWithItsToolThenTheTickLeavesForTheMap()
    {
        var s = Build();
        Run(1f);
        // ShowBell is called directly, skipping the bed and blanket puzzles; the 11 second wait
        // lets that sequence finish before the milk is wiped.
        s.view.ShowBell();
        Run(11f);
        Drag(s.paper, s.left.milk);
        Drag(s.paper, s.right.milk);
        Run(1f);
        Assert.Equal(0f, s.left.milk.color.a + s.right.milk.color.a, 3);
        // The tip is hidden once both spills are gone.
        Assert.False(s.ui.tip.gameObject.activeSelf);
        int answered = 0;
        bool bookShared = false;
        // Each round visits both babies, then waits a second. The loop stops once at least 12
        // wishes are answered and the gou button has reached scale 1, or after 150 rounds; the
        // asserts after it catch the timeout case.
        for (int t = 0; t < 150 && (answered < 12 || s.ui.gou_btn_tran.localScale.x < 1); t++)
        {
            foreach (var baby in new[] { s.left, s.right })
            {
                if (!baby.IsThinkBubbleBig()) continue;
                int wish = baby.GetNeedId();
                var other = baby == s.left ? s.right : s.left;
                // The first book waits until both babies wish for it: only the baby given it is answered.
                if (wish == 5 && !bookShared && !WantsTheBook(other)) continue;
                // Tool wish-1 answers wish n on this baby's matching spot, for example wish 6 uses
                // "lip".
                Drag(s.ui.allColTriggerTools[wish - 1], Spot(baby, wish));
                if (wish == 5)
                {
                    Run(1.5f);
                    Solve();
                    Run(2f);
                    // After the first book puzzle the other baby must be wishing for the book too
                    // (bookShared still false, so true is expected). After any later book it must
                    // not be.
                    Assert.Equal(!bookShared, WantsTheBook(other));
                    bookShared = true;
                }
                Run(0.5f);
                // A wish counts as answered only if the bubble has shrunk half a second after the
                // drop.
                if (!baby.IsThinkBubbleBig()) answered++;
            }
            Run(1f);
        }
        Assert.True(answered >= 12 && bookShared, "wishes answered: " + answered);
        Assert.Equal(Vector3.one, s.ui.gou_btn_tran.localScale);

        // Clicking gou runs OnClickMap, which must land in SelectScene within five seconds.
        s.ui.gou_btn_tran.GetComponent<Button>().onClick.Invoke();
        Run(5f);
        Assert.Equal("SelectScene", SceneManager.GetActiveScene().name);
    }
}
