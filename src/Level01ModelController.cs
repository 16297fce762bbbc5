/*
 * Controls this model's state changes: whether two trigger controllers report clear, destroying
 * listed objects, showing or destroying the oil-touch object, turning off dragging, raising sort
 * orders and passing a direction to the hair trigger. Eating and drinking also stop the face's
 * tear particle.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine;

public class Level01ModelController : BaseModelController {
    public SpriteRenderer body;
    public SpriteRenderer neiku;
    public HairTriggerController hairTriggerController;
    public Transform[] need_clean_trans;
    public BBOilTouchTriggerController  bb_oil_touch_ctr;
    public Lv01PaopaoTriggerController paopao_controller;
    public Level01BubbleTriggerController bubble_controller;
    /// <summary>
    /// Found among the children in Start. It can stay null, which ChangeZorderToWash checks for.
    /// </summary>
    protected Spine.Unity.SkeletonAnimator skeletonAnimator;

	protected override void Start (){
		base.Start ();
        skeletonAnimator = GetComponentInChildren<Spine.Unity.SkeletonAnimator>() as Spine.Unity.SkeletonAnimator;
	}

    private void Update ()
    {
        
    }

    public bool IsShowerClean ()
    {
        // True only when both controllers report clear.
        return paopao_controller.IsClear () && bubble_controller.IsClear ();
    }

    public void Clean ()
    {
        foreach (Transform t in need_clean_trans) {
            // Unity defers the destruction until the end of the frame.
            Destroy (t.gameObject);
        }
    }

    public void ConfigBBOilTouch ()
    {
        bb_oil_touch_ctr.gameObject.SetActive (true);
    }

    public void DestroyBBOilTouch ()
    {
        Destroy (bb_oil_touch_ctr.gameObject);
    }

    public void ConfigModelNotDrag ()
    {
        SpriteDrag sprite_drag = GetComponent<SpriteDrag> ();
        sprite_drag.enabled = false;

        Collider2D col = GetComponent<Collider2D> ();
        // With the collider gone, this object gets no more 2D physics or pointer hits.
        Destroy (col);
    }

    public void ChangeZorderToWash ()
    {
        // The orders 5, 6 and 7 stack the body, then neiku, then the skeleton mesh on top.
        body.sortingOrder = 5;
        neiku.sortingOrder = 6;

        if (skeletonAnimator) {
            skeletonAnimator.gameObject.GetComponent<MeshRenderer> ().sortingOrder = 7;
        }
    }

    public void ChangeDir (int dir)
    {
        hairTriggerController.dir = dir;
    }

    protected override void OnEat ()
    {
        base.OnEat ();

        // Looked up on each call, and skipped if there is none.
        FaceController face_controller = GetComponentInChildren<FaceController> () as FaceController;
        if (face_controller) {
            face_controller.StopTearParticle ();
        }
    }
    protected override void OnDrink ()
    {
        base.OnDrink ();

        FaceController face_controller = GetComponentInChildren<FaceController> () as FaceController;
        if (face_controller) {
            face_controller.StopTearParticle ();
        }
    }
}
