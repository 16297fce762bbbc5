/*
 * Handles a tool dropped on a level-two baby. It matches the tool's name against the baby's front
 * want id, snaps the tool into a feeding pose, plays the animation and sound, drives the progress
 * bar and schedules a reset. Milk and juice finish in one contact. Hu needs three full-spoon
 * contacts, counted by spoon_index, after which the manager's burnt counter advances. has_contact
 * blocks re-entry until the delayed reset clears it. The final-spoon flag set by the bowl is
 * consumed when the drag's return tween ends, which resets the burnt UI.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

// 第二关宝宝触发器处理脚本
public class Level02ModelTriggerController : BaseTriggerController
{
	protected bool has_contact;
	protected TriggerState state;
	public Level02ModelController controller;
	public BabyDir dir;
	private int spoon_index = 1;	// 当前第几勺
	private const int MAX_SPOON_INDEX = 3;

	protected override void Start()
	{
		base.Start();
		Messenger.AddListener("milk_complete", this.OnMilkComplete);
		Messenger.AddListener("juice_complete", this.OnJuiceComplete);
		Messenger.AddListener("burnt_complete", this.OnBurntComplete);
	}

	private void OnDestroy()
	{
		Messenger.RemoveListener("milk_complete", this.OnMilkComplete);
		Messenger.RemoveListener("juice_complete", this.OnJuiceComplete);
		Messenger.RemoveListener("burnt_complete", this.OnBurntComplete);
	}


	/// <summary>
	/// Want ids 1, 2 and 3 map to milk_tool, juice_tool and hu_tool. Any other id leaves name null.
	/// The want bubble must also be active, so a tool that arrives after HideWant is refused.
	/// </summary>
	private bool CheckToolHeWant()
	{
		bool result = false;
		int id = this.controller.PeekId();		// 查询需求
		string name = null;
		string objname = this.m_tool.name;
		switch (id)
		{
		case 1:
			name = "milk_tool";
			break;
		case 2:
			name = "juice_tool";
			break;
		case 3:
			name = "hu_tool";
			break;
		}
		if (objname == name)
		{
			result = true;
		}
		result = (result && this.controller.want_contain.gameObject.activeSelf);	// 需求和want激活
		return result;
	}

	/// <summary>
	/// Unsubscribes itself so that it runs once per contact. OnMaxContact also removes the handler
	/// before adding it, so it is never attached twice.
	/// </summary>
	private void OnTweenAction(UGUIDrag m_drag)
	{
		Level02SpoonController spoon_controller = this.m_tool.GetComponent<Level02SpoonController>();
		if (spoon_controller && spoon_controller.IsFinalSpoon)
		{
			Level02Manager.Instance.uiController.ResetBurnt();
			spoon_controller.IsFinalSpoon = false;
		}
		m_drag.OnTweenOverAction -= this.OnTweenAction;
	}

	// 宝宝接触工具回调
	public override void OnMaxContact()
	{
		if (this.has_contact)		// 有接触，直接跳出
		{
			return;
		}
		int id = this.controller.PeekId();		// queue取id
		bool needabsorb = this.CheckToolHeWant();
		if (!needabsorb)
		{
			return;
		}
		UGUIDrag drag = this.m_tool.GetComponent<UGUIDrag>();
		if (drag)
		{
			// Default pose per side. Juice changes y, a spoon replaces both x and y, and milk
			// overrides both further down.
			float y = -100f;
			float x = (this.dir == BabyDir.Left) ? Helper.FloatP(168f, 268f) : Helper.FloatP(458f, 550f);
			float angle = 0f;
			if (id == 2)		// juice
			{
				y = Helper.FloatP(-80f, -90f);
			}
            Level02SpoonController spoon_controller = this.m_tool.GetComponent<Level02SpoonController>();
            if (spoon_controller)		// spoon特性
            {
                y = Helper.FloatP(54f, 54f);
                x = (this.dir == BabyDir.Left) ? -66f : 222f;
                // An empty spoon is turned away before any animation, and has_contact stays false,
                // so the spoon can try again after it scoops.
                if (spoon_controller.GetSpoonState() != Level02SpoonController.SpoonState.Full)
                {
                    return;
                }
            }
			if (id == 1 || id == 2)
			{
				this.controller.DrinkSome();
			}
			else if (id == 3)
			{
				this.controller.Eat();
			}
            if (id == 1)
			{
				x = (this.dir == BabyDir.Left) ? Helper.FloatP(235f, 328f) : Helper.FloatP(510f, 614f);
				y = -89f;
				angle = 30f;
			}
			drag.enabled = false;
			RectTransform rect = this.m_tool.transform as RectTransform;
			// Killing the tool's running tweens stops an earlier drag tween from fighting the snap
			// into the feeding pose.
			rect.DOKill(false);
			rect.DOAnchorPos(new Vector2(x, y), 0.2f, false);
			rect.DOLocalRotate(new Vector3(0f, 0f, angle), 0.2f, RotateMode.Fast);
			Transform child = Helper.GetChildByName(this.m_tool.transform, "water");
			if (child)
			{
				child.GetComponent<Image>().DOFillAmount(0f, 3f);
			}
			if (id == 1)
			{
				Helper.RandomBabyVo();
				Helper.DelayCall(0.2f, delegate ()
				{
					AudioManager.Instance.PlaySoundEffect("sound/drink_milk", 1f, 0f);
				});
			}
			else if (id == 2)
			{
				Helper.DelayCall(0.2f, delegate ()
				{
					AudioManager.Instance.PlaySoundEffect("sound/drink_juice", 1f, 0f);
				});
			}
			else if (id == 3)		// hu
			{
				Helper.RandomBabyHappy();
				Helper.DelayCall(0.2f, delegate ()
				{
					AudioManager.Instance.PlaySoundEffect("sound/eat", 1f, 0f);
				});
			}

            // 进度条显示
            if (spoon_controller)       // 勺子变空
			{
				spoon_controller.OnChangeEmpty();
				// For hu the bar fills in thirds: spoon_index 1, 2 and 3 give about 0.33, 0.67 and
				// 1.0. The float cast avoids integer division, which would give 0 for the first
				// two spoons. Other tools fill the bar to 1 at once.
				Level02Manager.Instance.uiController.ShowBarPercent((int)this.dir, (float)this.spoon_index / MAX_SPOON_INDEX, 3f);
			}
			else
			{
				Level02Manager.Instance.uiController.ShowBarPercent((int)this.dir, 1f, 3f);
			}
			drag.OnTweenOverAction -= this.OnTweenAction;
			drag.OnTweenOverAction += this.OnTweenAction;

            // 延时复位
            Helper.DelayCall(3f, delegate ()
			{
				drag.enabled = true;
				drag.BackPosition();
				this.has_contact = false;
				this.controller.NormalFace();
				Level02Manager.Instance.viewController.ResetTriggerState();
				// On the third spoon of hu, this hides the want, counts a burnt serving and starts
				// the baby's next want cycle. It sets spoon_index back to 1 so the next hu request
				// starts from the first third.
				if (spoon_controller && this.spoon_index >= MAX_SPOON_INDEX)	// hu吃完
				{
					this.controller.HideWant();
					Level02Manager.Instance.uiController.HideBar((int)this.dir);
					Level02Manager.Instance.OnEatBurnt();
					this.controller.OnGetTool();
					this.spoon_index = 1;
					Level02Manager.Instance.uiController.SetBarPercent((int)this.dir, 0f);
					return;
				}
                // Milk and juice restore their UI after a further 0.8 delay.
                if (id == 2)   // 果汁，重置
                {
                    Helper.DelayCall(0.8f, delegate ()
                    {
                        Level02Manager.Instance.uiController.ResetJuice();
                    });
                }
                if (id == 1)   // 牛奶，重置
                {
                    Helper.DelayCall(0.8f, delegate ()
                    {
                        Level02Manager.Instance.uiController.ResetMilk();
                    });
                }
				if (id != 3)
				{
					this.controller.OnGetTool();
					this.controller.HideWant();
					Level02Manager.Instance.uiController.HideBar((int)this.dir);
					Level02Manager.Instance.uiController.SetBarPercent((int)this.dir, 0f);
				}
				else	// hu需要多勺
				{
					// With fewer than three spoons, hu keeps its want and bar and waits for the
					// next scoop.
					this.spoon_index++;
				}
			});
		}
		// Also set when the tool has no UGUIDrag. In that case no delayed reset is scheduled to
		// clear it.
		this.has_contact = true;
	}

	// 展示thingPopUp
	private void ShowWithId(int id)
	{
		// Opens the popup for a want id and listens for that popup's completion message. Ids
		// outside 1 to 3 do nothing.
		switch (id)
		{
		case 1:
			BasePopUp.Show<MilkPopUp>("MilkPopUp", null);
			Messenger.AddListener("milk_complete", this.OnMilkComplete);
			break;
		case 2:
			BasePopUp.Show<JuicePopUp>("JuicePopUp", null);
			Messenger.AddListener("juice_complete", this.OnJuiceComplete);
			break;
		case 3:
			BasePopUp.Show<HuPopUp>("HuPopUp", null);
			Messenger.AddListener("burnt_complete", this.OnBurntComplete);
			break;
		}
	}

	private void OnMilkComplete()
	{
		// All three completion messages put the trigger into Drink. Within this class, only
		// ResetState returns it to Normal.
		this.state = TriggerState.Drink;
	}

	private void OnJuiceComplete()
	{
		this.state = TriggerState.Drink;
	}

	private void OnBurntComplete()
	{
		this.state = TriggerState.Drink;
	}

	public void ResetState()
	{
		this.state = TriggerState.Normal;
	}

	public enum BabyDir
	{
		Left,
		right
	}

	public enum TriggerState
	{
		Normal,
		Drink
	}
}
