/*
 * Drives the hair-washing trigger. Each full contact locks the tool, cheers the model, snaps the
 * tool above the head on the side given by dir and slides it down. It then swaps the Spine skin
 * between two looks and releases and returns the tool.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Spine;
using Spine.Unity;

public class HairTriggerController : BaseTriggerController
{
	public int dir;
	public int id;

	public SkeletonAnimator animator;
	int contact_index;

	protected override void Start ()
	{
		base.Start ();
		contact_index = 0;
	}

	/// <summary>
	/// Odd contact counts choose "b" or "g", even counts "b2" or "g2"; id 0 picks the "b" pair.
	/// First contact: contact_index 1 gives "b" for id 0.
	/// </summary>
	void ChangeSkin(){
		if (id == 0) {
			string skin_name = (contact_index%2==1)? "b":"b2";
			animator.skeleton.SetSkin (skin_name);
		} else {
			string skin_name =(contact_index%2==1)? "g":"g2";
			animator.skeleton.SetSkin (skin_name);
		}
	}

	public override void OnMaxContact ()
	{
		// Incremented before the skin swap so the parity reflects this contact.
		contact_index++;
		UGUIDrag drag = m_tool.GetComponent<UGUIDrag> ();
		drag.enabled = false;
		BaseModelController ctr = GetComponentInParent<BaseModelController> ();
		if (ctr) {
			ctr.Happy (false);
		}
		Helper.DelayCall (0.4f,()=>{
			Helper.RandomBabyVo();
		});
		AudioManager.Instance.PlaySoundEffect ("sound/sponge");

		RectTransform rt =  drag.transform as RectTransform;
		Sequence mySequence = DOTween.Sequence ();
		// dir 0 places the tool at x -110, any other value at x 183; it starts at y 321 and slides
		// to 153 over 0.6 s.
		float px = dir == 0 ? -110 : 183;
		float py = 321;
		rt.anchoredPosition = new Vector2 (px,py);
		mySequence.Append (rt.DOAnchorPosY(153,0.6f));
		mySequence.AppendCallback (()=>{
			ChangeSkin();
		});
		mySequence.AppendInterval (0.2f);
		mySequence.AppendCallback (()=>{
			drag.enabled = true;
			drag.BackPosition();
		});
		// Called right away, while the slide animation is still playing.
		m_tool.GetComponent<CollisionTriggerTool> ().CompleteTool ();
	}
}
