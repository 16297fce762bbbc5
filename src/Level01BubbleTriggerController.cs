/*
 * Manages one foam patch on the model. Non-shower tools build foam: every third contact swaps in a
 * random foam picture and fades it in. The shower rinses a nearly opaque patch by fading it out.
 * isShowAni blocks foam contacts until a rinse ends or the EVENT_BUBBLE message resets it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Level01BubbleTriggerController : FadeTriggerController
{
	public string sound_file = "sound/shine";
	int contact_index;
	public float fade_rate =0.1f;
	SpriteRenderer sp;
	bool isShowAni;

	public const string EVENT_BUBBLE = "event_level01_bubble";

	bool isClear = true;
	public bool IsClear(){
		return isClear;
	}

	protected override void Start ()
	{
		sp = GetComponent<SpriteRenderer> ();
		isShowAni = false;
		isClear = true;
		Messenger.AddListener (EVENT_BUBBLE,ResetAni);
	}

	void OnDestroy(){
		Messenger.RemoveListener (EVENT_BUBBLE,ResetAni);
	}

	public void ResetAni(){
		isShowAni = false;
	}

	void ChangePic(){
		// Integer Random.Range excludes the upper bound, so one of paotou1 to paotou5 is loaded.
		int index = Random.Range (1, 6);
		string bg_path = string.Format("lv1/xifashui/paotou{0}.png",index);
		StartCoroutine(Helper.ChangeSpriteAsync(bg_path,sp,0,null,false));
	}

	public override void OnMaxContact ()
	{
		// Counted before the tool check, so shower contacts also add to the count.
		contact_index++;
		BaseModelController ctr = GetComponentInParent<BaseModelController>();
		if (m_tool.name == "shower") {
			isShowAni = true;
			SpriteRenderer sr = gameObject.GetComponent<SpriteRenderer> ();
			float alpha = sr.color.a;
			// Only a patch at 0.9 alpha or more is rinsed; partly faded patches are left as they
			// are.
			if (alpha >= 0.9f) {
				FadeOut (sr.gameObject, fade_time);
				Helper.DelayCall (fade_time, ()=>{
					if (ctr) {
						ctr.PlayCompleteParticle (new Vector2 (-0.7f, 4.23f));
					}
				});
				Helper.DelayCall (fade_time, ()=>{
					isShowAni = false;
				});
				isClear =true;
			}
		}else{
			if(isShowAni == true){
				return;
			}
			// Contacts 1 and 2 do nothing; on the third the count returns to 0 and a 0.2 s fade
			// out, picture swap, 0.5 s wait and 2 s fade in start.
			if(contact_index >= 3){
				m_tool.GetComponent<CollisionTriggerTool>().CompleteTool();
				Helper.RandomBabyHappy();
				contact_index =0;
				isShowAni = true;
				Sequence mySequence = DOTween.Sequence () ;
				mySequence.Append (sp.DOFade(0,0.2f));
				mySequence.AppendCallback (()=>{
					ChangePic();
				});
				mySequence.AppendInterval (0.5f);
				mySequence.Append (sp.DOFade(1,2f));
				mySequence.AppendCallback (()=>{
					if (ctr) {
						ctr.PlayCompleteParticle (new Vector2 (-0.7f, 4.23f));
					}
				});
				if(ctr){
					ctr.Happy(false);
				}
				isClear =false;
			}
		}
	}
}
