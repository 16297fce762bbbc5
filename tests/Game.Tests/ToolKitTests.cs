/*
 * Tests the game's drag tools on the level 2 page, using the GameTest helpers Make, Run, Drag,
 * PointerDrag, Log and Canvas. Each fact builds its scene objects by hand and hooks tool events to
 * local counters or to the page's completion checks. It then calls Run(seconds) between input
 * steps. Input comes either from Drag on a tool, or from UGUIDrag and UGUIRotate handlers called
 * directly with PointerEventData built from world points. ScreenOf and Pointer go through
 * Camera.main, so a main camera must exist before either is called. Assertions pack several values
 * into one tuple, so a single Equal checks counts, flags and progress together.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ToolKitTests : GameTest
{
    // The tools are played in level 2: its page, and its view controller whose idle expressions they pause; returns
    // the Canvas.
    static Transform Level(out GamePageManager page)
    {
        page = Level02();
        return Canvas;
    }

    // A draggable UI tool: UGUIDrag with its tip (triggerPos), and the tool script.
    static T Tool<T>(string name, Transform canvas, Vector3 pos) where T : Component
    {
        var rt = Make<RectTransform>(name, canvas);
        rt.position = pos;
        // The tip is a child of the tool, so it starts at the tool's position. triggerPos is set
        // before T is added, because AddComponent runs T's Awake at once and UGUIDrag must already
        // have its tip by then.
        rt.gameObject.AddComponent<UGUIDrag>().triggerPos = Make<Transform>("tip", rt);
        return rt.gameObject.AddComponent<T>();
    }

    /// <summary>
    /// Builds a world-space sprite with a BoxCollider2D so Physics2D hits reach it. It returns T
    /// from the object when it is already there (SpriteRenderer, BoxCollider2D) and adds T
    /// otherwise.
    /// </summary>
    static T Sprite<T>(string name, Vector3 pos) where T : Component
    {
        var go = Make<SpriteRenderer>(name).gameObject;
        go.transform.position = pos;
        go.AddComponent<BoxCollider2D>();
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    /// <summary>
    /// WorldToScreenPoint returns a Vector3 carrying depth in z. The conversion to Vector2 drops
    /// that depth, leaving pixel x and y.
    /// </summary>
    static Vector2 ScreenOf(Vector3 world) => Camera.main.WorldToScreenPoint(world);

    /// <summary>
    /// Press and current position are the same screen point and dragging is set. The event
    /// therefore reads as a drag already under way at that point.
    /// </summary>
    static PointerEventData Pointer(Vector3 world) =>
        new PointerEventData(EventSystem.current) { position = ScreenOf(world), pressPosition = ScreenOf(world), dragging = true };

    /// <summary>
    /// Gives one check point per x on the y = 0 line, so Grid(0, 1, 2) yields (0,0), (1,0) and
    /// (2,0) with a 30 by 30 grid size.
    /// </summary>
    static ScribbleCheckData Grid(params float[] xs)
    {
        var data = new ScribbleCheckData { gridSize = new Vector2(30, 30) };
        foreach (var x in xs) data.checkPoints.Add(new Vector2(x, 0));
        return data;
    }

    [Fact]
    public void T1_FoamCoversTheCheckPointsThenTheRinseWashesItOff()
    {
        var canvas = Level(out var page);
        var foams = Make<Transform>("foams");
        var foam = Tool<FoamTool>("foam", canvas, new Vector3(0, -3, 0));
        foam.checkData = Grid(0, 1, 2);
        foam.foamPrefab = Make<SpriteRenderer>("bubble").transform;
        foam.foamAddContainer = foams;
        foam.onToolEnd.AddListener(() => page.CheckFoamToolComplete(foam));
        var shower = Tool<FoamCleanTool>("shower", canvas, new Vector3(4, -3, 0));
        shower.foamTools = new[] { foam };
        int added = 0, cleaned = 0, showerEnds = 0;
        foam.onAddComplete.AddListener(() => added++);
        shower.onCleanComplete.AddListener(() => cleaned++);
        shower.onToolEnd.AddListener(() => showerEnds++);
        Run(0.1f);

        Drag(foam, 0, new Vector3(0, 0, 0), new Vector3(1, 0, 0));
        // Two of the three points are foamed, so two bubbles sit under the container.
        // onAddComplete has not fired and the tool is not complete.
        Assert.Equal((2, 2, 0, false), (foam.foamCount, foams.childCount, added, foam.IsComplete()));
        Drag(foam, 0, new Vector3(2, 0, 0));
        // The third point completes the grid, so foamCount is 3 and the add event has fired once.
        // The foam tool also stays BaseTool.currentTool, which the shower later clears.
        Assert.Equal((3, 1, true), (foam.foamCount, added, foam.IsComplete()));
        Assert.Same(foam, BaseTool.currentTool);

        // The shower passes over all three foamed points. After half a second, currentTool is
        // null, foamCount is back to 0, each shower event has fired once and the container is
        // empty.
        Drag(shower, 0, new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(2, 0, 0));
        Run(0.5f);
        Assert.Null(BaseTool.currentTool);
        Assert.Equal((0, 1, 1, true), (foam.foamCount, cleaned, showerEnds, shower.IsComplete()));
        Assert.Equal(0, foams.childCount);
    }

    [Fact]
    public void T2_ScrubReachesItsCompleteRateAndTheEraserErases()
    {
        var canvas = Level(out var page);
        var dirt = Make<RenderTexturePainter>("dirt");
        var check = Make<PaintCompleteChecker>("check");
        // Four check points, so progress moves in quarters: covering two of them gives 0.5.
        check.checkData = Grid(0, 1, 2, 3);
        var sponge = Tool<ScribbleCleanTool>("sponge", canvas, new Vector3(0, -3, 0));
        sponge.painterCanvas = new[] { dirt };
        sponge.check = check;
        sponge.onToolEnd.AddListener(() => page.CheckScribbleCleanToolComplete(sponge));
        int started = 0, done = 0, ends = 0;
        sponge.onCheckStart.AddListener(() => started++);
        sponge.OnCheckComplete.AddListener(() => done++);
        sponge.onToolEnd.AddListener(() => ends++);
        var paint = Make<RenderTexturePainter>("paint");
        paint.isErase = true;
        var eraser = Tool<EarserTool>("eraser", canvas, new Vector3(4, -3, 0));
        eraser.painterCanvas = new[] { paint };
        Run(0.1f);

        Drag(sponge, 0, new Vector3(0, 0, 0), new Vector3(1, 0, 0));
        // After half the points, onCheckStart has fired once and OnCheckComplete has not.
        Assert.Equal((0.5f, 1, 0, false), (check.Progress, started, done, sponge.IsComplete()));
        Drag(sponge, 0, new Vector3(2, 0, 0), new Vector3(3, 0, 0));
        // ends is 2 because onToolEnd fires at the end of each drag, not only on completion.
        Assert.Equal((1f, 1, 1, 2), (check.Progress, started, done, ends));
        // The sponge leaves one stroke per drag on the dirt painter, and every stroke erases.
        Assert.True(dirt.strokes.TrueForAll(s => s.isErase) && dirt.strokes.Count == 2);

        Drag(eraser, 0, new Vector3(0, 1, 0), new Vector3(1, 1, 0), new Vector3(2, 1, 0));
        // One drag makes a single stroke holding one point per drag position, three here. It
        // erases because the painter was set to erase.
        Assert.Equal((1, true, 3), (paint.strokes.Count, paint.strokes[0].isErase, paint.strokes[0].points.Count));
    }

    [Fact]
    public void T3_MakeupTakesThePickedColourAndStampsTheStrokeAndThePenDraws()
    {
        var canvas = Level(out _);
        var face = Make<RenderTexturePainter>("face");
        var brush = Tool<MakeupTool>("brush", canvas, new Vector3(0, -3, 0));
        brush.painterCanvas = face;
        var firstTex = brush.sourceTex = new Texture2D(8, 8);
        var colour = brush.gameObject.AddComponent<BaseColorTool>();
        // With color_index 3 the test expects the log to record loading the texture path ending in
        // 1-3.png.
        colour.color_index = 3;
        // OnPickUp runs on onToolPreStart, so the picked texture replaces sourceTex and reaches
        // the face painter before any stroke is drawn.
        brush.onToolPreStart.AddListener(colour.OnPickUp);
        var paper = Make<RenderTexturePainter>("paper");
        Make<DrawLineController>("pen").painter = paper;
        Run(0.1f);

        var drag = brush.GetComponent<UGUIDrag>();
        // Calling the handlers on this UGUIDrag directly keeps any other object from receiving the
        // events.
        drag.OnBeginDrag(Pointer(brush.transform.position));
        Run(0.1f);
        Assert.Contains("level03/hair/top/1-3.png", Log);
        Assert.NotSame(firstTex, brush.sourceTex);
        Assert.Same(brush.sourceTex, face.sourceTexture);
        drag.OnDrag(Pointer(new Vector3(0, 0, 0)));
        drag.OnDrag(Pointer(new Vector3(1, 0, 0)));
        drag.OnEndDrag(Pointer(new Vector3(1, 0, 0)));
        // The brush leaves two strokes: an erase stroke with the two drag points, then a non-erase
        // one. No object named "temp paint canvas" is left afterwards.
        Assert.Equal(2, face.strokes.Count);
        Assert.Equal((true, 2, false), (face.strokes[0].isErase, face.strokes[0].points.Count, face.strokes[1].isErase));
        Assert.Null(GameObject.Find("temp paint canvas"));

        PointerDrag(new Vector3(-2, 2, 0), new Vector3(2, 2, 0));
        Assert.Single(paper.strokes);
        // The cast gives z = 0, since the pen stores stroke points in screen pixels with no depth.
        Assert.Equal((Vector3)ScreenOf(new Vector3(2, 2, 0)), paper.strokes[0].points[^1]);
    }

    [Fact]
    public void T4_StickerMovesByItsCentreTurnsAndGrowsByItsEdgeAndFliesToTheJar()
    {
        Level(out _);
        var paster = Sprite<PasterController>("sticker", new Vector3(-3, 0, 0));
        paster.releaseAutoBack = false;
        // A 2 by 2 collider puts the sticker's edges 1 unit from its centre in each direction.
        paster.GetComponent<BoxCollider2D>().size = new Vector2(2, 2);
        var jar = paster.gameObject.AddComponent<StickSpriteController>();
        Run(0.1f);

        // A press on the centre selects Move, and the sticker follows the pointer to (-1,1).
        PointerDrag(new Vector3(-3, 0, 0), new Vector3(-1, 1, 0));
        Assert.Equal(PasterController.DragType.Move, paster.dragType);
        Assert.True(Vector3.Distance(new Vector3(-1, 1, 0), paster.transform.position) < 0.01f);

        // The press lands 0.9 right of the new centre, near the edge, which selects RotateScale.
        // The end point is 1.2 above the centre, so scale grows by 1.2/0.9 ≈ 1.33, and the arm
        // turns from pointing right toward pointing up, up to 90°.
        PointerDrag(new Vector3(-0.1f, 1, 0), new Vector3(-1, 2.2f, 0));
        Assert.Equal(PasterController.DragType.RotateScale, paster.dragType);
        Assert.True(Vector3.Distance(new Vector3(-1, 1, 0), paster.transform.position) < 0.01f);
        Assert.InRange(paster.transform.localEulerAngles.z, 1f, 90f);
        Assert.InRange(paster.transform.localScale.x, 1.25f, 1.35f);

        // OnTrigger stops dragging at once. After 1.1 s the sticker is destroyed and the jar sound
        // is logged.
        jar.OnTrigger();
        Assert.False(paster.canDrag);
        Run(1.1f);
        // Assert.False uses UnityEngine.Object's bool conversion, which is false once the object
        // is destroyed.
        Assert.False(paster);
        Assert.Contains("sound sound/jar", Log);
    }

    [Fact]
    public void T4_APressPicksTheHighestSpriteBeforeCollidersWithoutOne()
    {
        var low = Sprite<SpriteRenderer>("low", new Vector3(0, 0, 0));
        low.sortingOrder = 1;
        Make<BoxCollider2D>("bare").transform.position = new Vector3(0, 0, 1);
        var top = Sprite<SpriteRenderer>("top", new Vector3(0, 0, 2));
        top.sortingOrder = 5;
        Make<BoxCollider2D>("bare2").transform.position = new Vector3(0, 0, 3);
        // A zero-length ray at the origin on all layers (-1) returns every collider covering
        // (0,0).
        var hits = Physics2D.RaycastAll(Vector2.zero, Vector2.zero, 0f, -1);
        // The sprite with the highest sortingOrder, 5, must sort first: ahead of the order 1
        // sprite and of the colliders that have no SpriteRenderer.
        Assert.Equal(top.gameObject, Helper.SortArrayByOrderInLayer(hits)[0].collider.gameObject);
    }

    [Fact]
    public void T4_StickHandlesMoveScaleAndTurnTheSticker()
    {
        var canvas = Level(out _);
        var stick = Make<StickController>("stick");
        stick.transform.position = new Vector3(3, 0, 0);
        stick.center = Make<Transform>("center", stick.transform);
        // Parents with worldPositionStays false, so the given offset is local to the stick and
        // follows its later scale and turn.
        Transform Handle<T>(string name, Vector3 local) where T : Component
        {
            var h = Sprite<T>(name, Vector3.zero).transform;
            h.SetParent(stick.transform, false);
            h.localPosition = local;
            return h;
        }
        var move = Handle<MoveTouch>("move", Vector3.zero);
        var scale = Handle<ScaleTouch>("scale", new Vector3(-1.5f, 1.5f, 0));
        scale.GetComponent<ScaleTouch>().tip = Make<SpriteRenderer>("tip", scale);
        var turn = Handle<RotateScaleTouch>("turn", new Vector3(1.5f, 1.5f, 0));
        var mirror = Sprite<StickTouchController>("mirror", new Vector3(-6, -3, 0));
        mirror.testImg = Make<Image>("testImg", canvas);
        Run(0.1f);

        PointerDrag(move.position, new Vector3(2, 1, 0));
        Assert.True(Vector3.Distance(new Vector3(2, 1, 1), stick.transform.position) < 0.001f);
        PointerDrag(scale.position, scale.position + new Vector3(0.5f, 0, 0));
        // A half-unit drag on the scale handle is expected to give a uniform 1.5 scale, z
        // included, and to hide the handle's tip.
        Assert.True(Vector3.Distance(new Vector3(1.5f, 1.5f, 1), stick.transform.localScale) < 0.001f);
        Assert.False(scale.GetComponent<ScaleTouch>().tip.enabled);
        PointerDrag(turn.position, new Vector3(4, 3.5f, 0));
        Assert.Equal(new Vector3(2, 2, 2), stick.transform.localScale);
        Assert.InRange(stick.transform.localEulerAngles.z, 30f, 45f);
        // The spin handle is added after the turn step, with the stick's centre as its pivot.
        var spin = Handle<RotateTouch>("spin", new Vector3(0, -1.5f, 0));
        spin.GetComponent<RotateTouch>().center = stick.center;
        float turned = stick.transform.localEulerAngles.z;
        var c = stick.center.position;
        // The end point is the handle's start rotated 90° about the centre, so the stick's z angle
        // should grow by 90, compared to one decimal place.
        PointerDrag(spin.position, c + Quaternion.Euler(0, 0, 90) * (spin.position - c));
        Assert.Equal(turned + 90, stick.transform.localEulerAngles.z, 1);

        // Dragging the mirror moves testImg to the end point's screen position and destroys the
        // mirror object.
        PointerDrag(new Vector3(-6, -3, 0), new Vector3(-5, -3, 0));
        Assert.Equal(ScreenOf(new Vector3(-5, -3, 0)), mirror.testImg.rectTransform.anchoredPosition);
        Assert.False(mirror);
    }

    [Fact]
    public void T5_SpaToolPutsOnWaxOintmentAndOilAndRubsSpotsAway()
    {
        var canvas = Level(out _);
        var tool = Tool<CollisionTriggerTool>("tool", canvas, new Vector3(0, -3, 0));
        tool.gameObject.AddComponent<BaseTrigger>();
        var stick = tool.gameObject.AddComponent<WaxStickController>();
        stick.wax = Make<Image>("wax", tool.transform);
        int waxed = 0;
        stick.on_show_wax_event.AddListener(() => waxed++);
        var bottle = Sprite<WaxBottleTriggerController>("bottle", new Vector3(-6, 0, 0));
        var scar = Sprite<DrugTriggerController>("scar", new Vector3(-3, 0, 0));
        scar.drug = Make<SpriteRenderer>("drug", scar.transform);
        var zamei = Sprite<ZameiTriggerController>("zamei", new Vector3(0, 0, 0));
        zamei.fade_rate = 0.5f;
        var spot = Sprite<ContactFadeTriggerController>("spot", new Vector3(3, 0, 0));
        spot.fade_rate = 0.5f;
        var oil = Sprite<OilTriggerController>("oil", new Vector3(6, 0, 0));
        oil.popup_name = "ShavePopUp";
        var wax = Sprite<WaxTriggerController>("waxPaper", new Vector3(0, 3, 0));
        var tong = Sprite<WaxTongTriggerController>("tong", new Vector3(3, 3, 0));
        // The colliders are listed in the order the drag below visits their owners.
        tool.colliders = new Component[] { bottle, scar, zamei, spot, oil, wax, tong }.Select(c => c.GetComponent<Collider2D>()).ToArray();
        Run(0.1f);
        Assert.False(stick.wax.enabled);

        // The drag stays two steps on the bottle, three on the zamei and two on the spot. With
        // fade_rate 0.5, the zamei is finished, while the spot reaches alpha 0 yet is not
        // finished.
        Drag(tool, 0, new Vector3(-6, 0, 0), new Vector3(-6, 0, 0), new Vector3(-3, 0, 0), new Vector3(0, 0, 0), new Vector3(0, 0, 0),
            new Vector3(0, 0, 0), new Vector3(3, 0, 0), new Vector3(3, 0, 0), new Vector3(6, 0, 0), new Vector3(0, 3, 0), new Vector3(3, 3, 0));
        Assert.Equal((true, 1), (stick.wax.enabled, waxed));
        Assert.True(scar.IsFinish());
        Assert.Equal((true, false), (zamei.IsFinish(), spot.IsFinish()));
        Assert.Equal(0f, spot.GetComponent<SpriteRenderer>().color.a);
        Assert.Contains("sound sound/wax1", Log);
        Assert.Contains("sound sound/shine", Log);
        Assert.Contains("Max Contact", Log);

        // After 1.5 s the oil trigger has finished and a ShavePopUp tagged PopUp exists, holding
        // its loaded sprites by path. The scar's sprite has also faded to alpha 0.
        Run(1.5f);
        var shave = GameObject.FindGameObjectWithTag("PopUp").GetComponent<ShavePopUp>();
        Assert.True(oil.IsFinish());
        Assert.Equal(0f, scar.GetComponent<SpriteRenderer>().color.a);
        Assert.Same(shave.loadedSprite["UI/hair/dibu.png"], shave.bg.sprite);
        Assert.Same(shave.loadedSprite["UI/shave/6.png"], shave.buttons[1].sprite);
    }

    [Fact]
    public void T5_HealCheckCompletesWhenNoSpotHurtsAndTheKnobTurns()
    {
        var canvas = Level(out var page);
        var heal = Tool<CollisionTriggerTool>("plaster", canvas, new Vector3(0, -3, 0));
        var healTrigger = heal.gameObject.AddComponent<BaseTrigger>();
        // The trigger is disabled, and the plaster's hover event calls HoverHealTool with the Heal
        // type instead.
        healTrigger.enabled = false;
        heal.onHoverCollisionsEvt.AddListener(() => healTrigger.HoverHealTool((int)BaseTrigger.TriggerTyle.Heal));
        heal.onToolEnd.AddListener(() => page.CheckHealTriggerComplete(heal));
        var a = Sprite<HealTriggerController>("woundA", new Vector3(-2, 0, 0));
        var b = Sprite<HealTriggerController>("woundB", new Vector3(2, 0, 0));
        heal.colliders = new[] { a.GetComponent<Collider2D>(), b.GetComponent<Collider2D>() };
        int healed = 0;
        heal.m_onAllTrigger.AddListener(() => healed++);
        var knob = Make<UGUIRotate>("knob", canvas);
        var temperature = Make<TemperatureController>("temperature");
        temperature.rotate_controller = knob;
        int turns = 0, turnEnds = 0;
        temperature.OnRotateEvent.AddListener(() => turns++);
        temperature.OnRotateEndEvent.AddListener(() => turnEnds++);
        Run(0.1f);

        Drag(heal, 0, new Vector3(-2, 0, 0));
        // Only wound A is healed after the first drag, so m_onAllTrigger has not fired.
        Assert.Equal((false, true, 0), (a.IsHurt(), b.IsHurt(), healed));
        Drag(heal, 0, new Vector3(2, 0, 0));
        // Healing B leaves no hurt wound, and the all-trigger event fires exactly once.
        Assert.Equal((false, 1), (b.IsHurt(), healed));

        // The start and end points are a quarter turn apart about the world origin. The expected
        // angle is 90, with one rotate event and one rotate-end event.
        knob.OnBeginDrag(Pointer(new Vector3(2, 0, 0)));
        knob.OnDrag(Pointer(new Vector3(0, 2, 0)));
        knob.OnEndDrag(Pointer(new Vector3(0, 2, 0)));
        Assert.Equal((90.0, 1, 1), (Math.Round(temperature.GetAngle(), 3), turns, turnEnds));
    }
}
