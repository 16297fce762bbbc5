/*
 * On first full contact, plays the child animator's move state, updates the HuPopUp and starts the
 * mixer music. Later contacts are ignored until StopAni returns the animator to normal, clears the
 * flag and stops the music by its stored id.
 */
using UnityEngine;
public class HuAniTriggerController : BaseTriggerController
{
	protected Animator animator;
	
	protected bool has_play;
	
	private string sound_id;
	
	protected override void Start()
	{
		base.Start();
		this.has_play = false;
		this.animator = base.GetComponentInChildren<Animator>();
		this.sound_id = null;
	}
	
	public override void OnMaxContact()
	{
		if (this.has_play)
		{
			return;
		}
		this.has_play = true;
		if (this.animator)
		{
			this.animator.Play("move");
		}
		HuPopUp.GetInstance().UpdateBar();
		HuPopUp.GetInstance().DestroyFuliao();
		HuPopUp.GetInstance().FadeInWanItem();
		this.sound_id = AudioManager.Instance.PlayMusic("sound/mixer", 1f, true, false);
		this.isFinish = true;
	}
	
	public void StopAni()
	{
		if (this.animator)
		{
			this.animator.Play("normal");
		}
		this.has_play = false;
		if (this.sound_id != null)
		{
			AudioManager.Instance.StopMusicByGUID(this.sound_id);
			this.sound_id = null;
		}
	}
}
