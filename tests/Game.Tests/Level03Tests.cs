/*
 * Drives Level03Scene: dressing a baby from the cloth icons, clearing the car's rubbish and dirt,
 * and fitting the seats. It then seats and belts both babies before returning to SelectScene.
 * Scene gathers the babies, their seat colliders, the four belt targets and the dirt spots from
 * the built level. Tick clicks the progress bar's button to end a part.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Level03Tests : GameTest
{
    Level03UIController ui;
    Level03ViewController view;
    Level03ModelController[] babies;
    Collider2D[] seats, belts, spots;

    // Plays Level03Scene's part and keeps what the steps use.
    void Scene()
    {
        var m = Level03();
        ui = m.uiController;
        view = m.viewController;
        babies = new[] { view.model_left_controller, view.model_right_controller };
        // Each baby's seat is the first collider its drag tool checks, and each belt target is the
        // first collider of its belt tool.
        seats = babies.Select(b => b.GetComponent<SpriteCollisionTriggerTool>().cols[0]).ToArray();
        belts = ui.safe_dai_tools.Select(t => t.colliders[0]).ToArray();
        spots = ui.clean_tool.GetComponent<CollisionTriggerTool>().colliders;
    }

    void Tick() => ui.sec_bar_btn.OnPointerClick(new PointerEventData(EventSystem.current));

    /// <summary>
    /// The sprite a slot shows, which is null when nothing is worn.
    /// </summary>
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
        // Child 1 of the icons is the first cloth, with id lv03_colth_1_1.
        Assert.Equal("lv03_colth_1_1", icon.GetComponent<BaseTool>().id);

        Drag(icon, babies[0].cloth_col);
        Run(0.5f);
        Assert.Same(icon.sprite.texture, Worn(babies[0].cloth_col).texture);
        // Only the baby the icon was dropped on is dressed.
        Assert.Null(Worn(babies[1].cloth_col));
        Tick();
        Run(1f);
        Assert.Equal(512f, ui.change_tools.anchoredPosition.y, 1);
        // The tick slides the icons back to y 200, while the tools panel stays at 512.
        Assert.Equal(200f, ui.icons_contain.anchoredPosition.y, 1);
        ui.OnClickRubish();
        // Rubbish clears the worn cloth at once.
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
        // The loop below drags child 0 until none remain, so each drop must take that rubbish out
        // of the container, or the loop never ends.
        var bag = view.rublishController;
        while (ui.rublish_contain.childCount > 0) Drag(ui.rublish_contain.GetChild(0), bag);
        Run(3f);
        Assert.False(bag.back);
        Assert.Equal(ui.change_tools, ui.clean_tool.parent);
        Assert.Equal(2, ui.change_tools.childCount);

        // One drag passes over every dirt spot, and each FadeTriggerController reports finished
        // straight away.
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
            // Choosing a chair icon sets the sprite on the seat's first child.
            ui.OnClickChair(icon);
            Assert.Same(icon.sprite, chair.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite);
            Tick();
            Run(1f);
        }
        Assert.True(babies[0].GetComponent<SpriteDrag>().enabled);
        // The right baby's cloth collider has been destroyed by this point.
        Assert.False(babies[1].cloth_col);
    }

    [Fact]
    public void L3C_BabiesSeatedAndBeltedThenBackToTheMap()
    {
        Scene();
        Run(3f);
        // The chair tick is clicked twice before the babies are seated.
        ui.OnClickChairGou();
        ui.OnClickChairGou();
        Run(1f);
        PointerDrag(babies[0].transform.position, seats[0].transform.position);
        Run(1.5f);
        Assert.Equal(seats[0].transform.position, babies[0].transform.position);
        // A seated baby snaps to the seat and shrinks to half scale, and the other baby moves to x
        // 0.89.
        Assert.Equal(0.5f, babies[0].transform.localScale.x, 3);
        Assert.Equal(0.89f, babies[1].transform.localPosition.x, 2);
        PointerDrag(babies[1].transform.position, seats[1].transform.position);
        Run(1f);
        Assert.Equal(seats[1].transform.position, babies[1].transform.position);
        Assert.True(ui.tip.gameObject.activeSelf);

        // The four belts are dropped on their targets in order, and each must still be visible
        // before its drop.
        for (int i = 0; i < 4; i++)
        {
            Assert.True(ui.safe_dai_tools[i].gameObject.activeSelf);
            Drag(ui.safe_dai_tools[i], belts[i]);
        }
        Run(1.5f);
        // Every belt tool is destroyed and the tip is hidden.
        Assert.All(ui.safe_dai_tools, t => Assert.False(t));
        Assert.False(ui.tip.gameObject.activeSelf);
        Assert.Equal(1f, ui.gou_btn.localScale.x, 3);
        ui.OnClickNext();
        Run(6f);
        Assert.Equal("SelectScene", SceneManager.GetActiveScene().name);
    }
}
