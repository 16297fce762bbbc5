/*
 * Coordinates the first level's scene for two baby models: it tracks which model is handled, moves
 * the camera and bed between bath and bed views, toggles dragging and colliders, counts removed
 * cloths and swaps the toy and designs. Drags wired in ConfigOneModel set now_model_controller and
 * advance use_model_index, which ChangeToBed and the oil tip read later. Cloth counting and model
 * drops report progress by dispatching "lv01_step_complete".
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Level01ViewController : BaseLevelViewController
{
	/// <summary>
	/// Number of cloths removed from the current model; ShowNextModel resets it to 0.
	/// </summary>
	protected int cloth_index;
	public Transform left_model;
	public Transform right_model;

	public Transform left_cloth_contain;
	public Transform right_cloth_contain;
	public Transform right_contain;
	public Transform baby_contain;

	public SpriteRenderer toy;
	public Collider2D[] all_col_shower;
	public Collider2D[] scene_col_need_clean;

	public Transform paopao_contain;

	public Collider2D[] chair_cols;

	public Collider2D bubble_trigger;

	public Collider2D[] model_use_tool_cols;

	public Transform bath_contain;
	public Transform bed_contain;

	public Collider2D[] water_cols;
	public Transform water_contain;
	public Transform shower;
	public Collider2D toy_trigger;

	/// <summary>
	/// The model being handled now; out_model_controller holds the one moved aside by MoveModelOut.
	/// </summary>
	protected Level01ModelController now_model_controller;
	protected Level01ModelController out_model_controller;
	/// <summary>
	/// Counts finished model drags: 0 before the first drop, 1 after it.
	/// </summary>
	protected int use_model_index;
	public int UseModelIndex{
		get{
			return use_model_index;
		}
	}

	public Level01ModelController NowModelController{
		get{
			return now_model_controller;
		}
	}

	protected override void Start ()
	{
		base.Start ();
		use_model_index = 0;
	}

	public void ShowShower(){
		shower.gameObject.SetActive (true);
	}

	public void ConfigTowelCol(CollisionTriggerTool col_tool){
		col_tool.colliders = water_cols;
	}

	/// <summary>
	/// Dispatches the step-complete event on the fourth call and again on every later call until
	/// the count is reset.
	/// </summary>
	public void CheckClothComplete(){
		cloth_index++;
		if (cloth_index >= 4) {
			Messenger.DispatchEvent ("lv01_step_complete");
		}
	}

	public void DestroyToyTrigger(){
		Destroy (toy_trigger.gameObject);
	}

	public void ShowModelCloth(){
		float py = -1.26f;
		baby_contain.DOLocalMoveY (py,0.6f).SetEase(Ease.OutBack);
	}

	/// <summary>
	/// chair_cols is null afterward, so a second call would throw in the foreach.
	/// </summary>
	public void DestroyChairCol(){
		foreach (Collider2D col in chair_cols) {
			Destroy (col);
		}
		chair_cols = null;
	}

	public void ShowLeftModelUnhappy(){
		BaseModelController ctr = left_model.GetComponent<BaseModelController> ();
		if (ctr) {
			ctr.UnHappy ();
		}
	}

	public void ShowRightModelUnhappy(){
		BaseModelController ctr = right_model.GetComponent<BaseModelController> ();
		if (ctr) {
			ctr.UnHappy ();
		}
	}

	public void DestroyBubbleTrigger(){
		if (bubble_trigger) {
			Destroy (bubble_trigger);
			bubble_trigger = null;
		}
	}

	public void ConfigModelUseTool(){
		foreach (Collider2D col in model_use_tool_cols) {
			col.gameObject.SetActive (true);
		}
	}
	public void ShowOtherModel(){
	}

	public void HideModelCloth(){
		float py = -8.63f;
		baby_contain.DOLocalMoveY (py,0.6f).SetEase(Ease.OutBack);
	}

	public void ConfigLeftModelDrag(){
		left_model.SetParent (paopao_contain);
		SpriteDrag drag = left_model.GetComponent<SpriteDrag> ();
		drag.enabled = true;
		Collider2D col = left_model.GetComponent<Collider2D> ();
		col.enabled = true;
	}

	/// <summary>
	/// Prepares one model for being dragged to the bed: clears its colliders, then wires begin-drag
	/// to make it the current model and end-drag to slide it into place.
	/// </summary>
	void ConfigOneModel(Transform model){
		model.GetComponent<Level01ModelController> ().Clean ();
		SpriteCollisionTriggerTool tool = model.GetComponent<SpriteCollisionTriggerTool> ();
		tool.cols = new Collider2D[0];

		// Reparents the model under the view, makes it current and turns off auto return so the
		// drop tween below decides where it ends.
		tool.onBeginDrag.AddListener ( ()=>{
			model.SetParent(transform);
			now_model_controller = model.GetComponent<Level01ModelController>();
			now_model_controller.Happy(false);
			SpriteDrag drag = model.GetComponent<SpriteDrag> ();
			drag.releaseAutoBack = false;

			OnModelPick();
		});

		tool.onEndDrag.AddListener ( ()=>{
			float px = Helper.FloatP(8.38f,8.38f);
			float py = 0.35f;
			// Incremented before the move, so the next ChangeToBed uses the second bed layout.
			use_model_index++;
			// The step completes only after the 0.4 s move finishes.
			model.transform.DOLocalMove(new Vector3(px,py,0),0.4f).OnComplete(()=>{
				OnModelDropDown();
			});
		});
	}

	public void ConfigBBOilTouch(){
		now_model_controller.ConfigBBOilTouch ();
	}

	/// <summary>
	/// True only when both models report clean.
	/// </summary>
	public bool CheckShowerClean(){
		return left_model.GetComponent<Level01ModelController>().IsShowerClean() && right_model.GetComponent<Level01ModelController>().IsShowerClean();
	}

	public void TriggerAllWater(){
		foreach (Collider2D col in water_cols) {
			lv01WateTriggerController ctr = col.GetComponent<lv01WateTriggerController>();
			if(ctr){
				ctr.FadeInAll();
			}
		}
	}

	void OnModelPick(){
		ChangeToBed ();
		Level01Manager.Instance.uiController.HideTip ();
		Helper.DelayCall (0.8f,()=>{
			Level01Manager.Instance.PlayLevelVo(16);
		});
	}

	void OnModelDropDown(){
		Messenger.DispatchEvent("lv01_step_complete");
		Helper.RandomBabyVo ();
	}

	/// <summary>
	/// With use_model_index 0 the bed goes to x 4.98, otherwise to 9.41; both cases scale it and
	/// move the camera to x 7.5.
	/// </summary>
	public void ChangeToBed(){
		float px = 7.5f;
		Camera.main.transform.DOLocalMoveX(px,0.6f);
		float scale = Helper.FloatP(1.5f,2);
		if (use_model_index == 0) {
			bed_contain.DOScale (scale, 0.3f);
			bed_contain.DOLocalMove (new Vector3(4.98f,-1.1f,0), 0.3f);
		} else {
			bed_contain.DOScale (scale, 0.3f);
			bed_contain.DOLocalMove (new Vector3(9.41f,-1.1f,0), 0.3f);
		}

		Level01Manager.Instance.uiController.ShowDesign ();
	}

	/// <summary>
	/// Undoes ChangeToBed: scale 1 at (7.68, 0).
	/// </summary>
	public void ChangeBedToNormal(){
		float scale = 1;
		bed_contain.DOScale (scale, 0.3f);
		bed_contain.DOLocalMove (new Vector3(7.68f,0,0), 0.3f);
	}

	public void ChangeToBath(){
		float px = 0;
		Camera.main.transform.DOLocalMoveX(px,0.6f);
		ChangeBedToNormal ();
		Level01Manager.Instance.uiController.HideDesign ();
	}

	/// <summary>
	/// A 0.02 s tween, nearly instant; the model is remembered so MoveModelIn can bring it back,
	/// which makes this call a prerequisite for MoveModelIn.
	/// </summary>
	public void MoveModelOut(){
		float px = 14.12f;
		now_model_controller.transform.DOLocalMoveX (px,0.02f);
		out_model_controller = now_model_controller;
	}

	public void MoveModelIn(){
		float px = Helper.FloatP (9.77f,10.31f);
		out_model_controller.transform.DOLocalMoveX (px,0.6f);
		float ny = Helper.FloatP (7.04f,6.52f);
		now_model_controller.transform.DOLocalMoveX (ny,0.6f);
	}

	public void ConfigModelForBed(){
		foreach (Collider2D col in all_col_shower) {

		}

		// The array is nulled after its colliders are destroyed, so a second call would iterate
		// null and throw.
		foreach (Collider2D col in scene_col_need_clean) {
			Destroy (col);
		}
		scene_col_need_clean = null;

		ConfigOneModel (left_model);
		ConfigOneModel (right_model);
	}

	public void ShowWater(){
		water_contain.gameObject.SetActive (true);
	}

	/// <summary>
	/// Only the left model's drag-trigger tool is removed.
	/// </summary>
	public void DestroyColModel(){
		SpriteCollisionTriggerTool tool = left_model.GetComponent<SpriteCollisionTriggerTool> ();
		if (tool) {
			Destroy (tool);
		}
	}

	public void DestroyBBOilTouch(){
		if (now_model_controller) {
			now_model_controller.DestroyBBOilTouch ();
		}
	}

	public void ConfigRightModelDrag(){
		right_model.SetParent (paopao_contain);
		SpriteDrag drag = right_model.GetComponent<SpriteDrag> ();
		drag.enabled = true;

		Collider2D col = right_model.GetComponent<Collider2D> ();
		col.enabled = true;
	}

	public void ConfigModelNotDrag(){
		if (now_model_controller) {
			now_model_controller.ConfigModelNotDrag ();
		}
	}

	/// <summary>
	/// Sets both models' drag and collider to flag; the default false turns all four off.
	/// </summary>
	public void ConfigAllModelDrag(bool flag=false){
		Debug.Log ("ConfigAllModelDrag~~~~");
		SpriteDrag drag = right_model.GetComponent<SpriteDrag> ();
		if (drag) {
			drag.enabled = flag;
		}

		Collider2D col = right_model.GetComponent<Collider2D> ();
		if (col) {
			col.enabled = flag;
		}

		SpriteDrag drag2 = left_model.GetComponent<SpriteDrag> ();
		if (drag2) {
			drag2.enabled = flag;
		}

		Collider2D col2 = left_model.GetComponent<Collider2D> ();
		if (col2) {
			col2.enabled = flag;
		}
	}

	/// <summary>
	/// Slides the baby container down and removes the left cloth container; the field is nulled so
	/// repeated calls skip the removal.
	/// </summary>
	public void DownBabyContain(){
		HideModelCloth ();
		if (left_cloth_contain) {
			Destroy (left_cloth_contain.gameObject);
			left_cloth_contain = null;
		}
	}

	public void DestroyRightClothContain(){
		if (right_cloth_contain) {
			Destroy (right_cloth_contain.gameObject);
			right_cloth_contain = null;
		}
	}

	/// <summary>
	/// Resets the cloth count so CheckClothComplete counts again from 0 for the right model.
	/// </summary>
	public void ShowNextModel(){
		cloth_index = 0;
		right_model.gameObject.SetActive (true);
		right_contain.gameObject.SetActive (true);
		ShowModelCloth ();
	}

	public void ShowToy (){
		toy.DOFade (1, 0.2f);
	}

	/// <summary>
	/// Copies the clicked button's sprite onto the scene toy, then lets the UI check whether the
	/// tools are done.
	/// </summary>
	public void ChangeToy(Image img){
		Helper.RandomBabyHappy ();
		toy.sprite = img.sprite;
		Level01Manager.Instance.uiController.CheckToolsComplete ();
	}

	public void ConfigTriggerShower(CollisionTriggerTool show_col_tool){
		show_col_tool.colliders = all_col_shower;
		show_col_tool.InitColliders ();
	}

	/// <summary>
	/// Each call adds another clone of the design container under the view.
	/// </summary>
	public void UpdateDesign(Transform design_contain){
		Transform copy = Instantiate<Transform> (design_contain);
		copy.SetParent (transform);
	}
}
