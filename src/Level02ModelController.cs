/*
 * Drives one baby's request cycle through a queue of wanted item ids, where 1, 2 and 3 select the
 * milk, juice and huhu want prefabs. Start seeds the queue with a random id from the manager
 * followed by 3. When the right tool arrives, OnGetTool marks the need as met and shows a face
 * mask. After a delay it drops the served id, enqueues a random one and shows the next want.
 * OnUnHappy makes the baby cry if no tool arrives within the delay.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

// 第二关宝宝控制器
public class Level02ModelController : BaseModelController
{
	protected Queue<int> need_item_queue = new Queue<int>();
	public SpriteRenderer face_thing;		// 脸面睁眼遮罩
	public Transform want_contain;
	private bool is_get_need;

	protected override void Start()
	{
		base.Start();
		int item = Level02Manager.Instance.GetRandomNum();		// 关卡管理加载需求序列，初始化IDqueue
		this.need_item_queue.Enqueue(item);		// 初始入队两个食物id
		this.need_item_queue.Enqueue(3);
		// Spreads out the first wants, e.g. model_id 2 waits 6.
		int timespan = this.model_id * 3;		// 每只宝宝出现间隔
		Helper.DelayCall(timespan, delegate()
		{
			this.ShowWant();		// 刷新展示想要内容
		});
	}

	protected override void OnUnHappy()
	{
		base.OnUnHappy();
		// is_get_need is read only when the delay ends, so a tool delivered in the meantime
		// prevents the cry.
		Helper.DelayCall(5f, delegate()
		{
			if (!this.is_get_need)	// no接收,宝宝不开心
			{
				this.Cry();
			}
		});
	}

	protected override void InitData()
	{
		base.InitData();
		this.is_get_need = false;		// no需求item状态
	}

	// 展示吸管表情
	public void DrinkSome()
	{
		this.Drink();
	}

	// 获得需求tool之后，显示表情并刷新want序列
	public void OnGetTool()
	{
		this.is_get_need = true;
		this.Happy(false);
		this.ShowFaceThing();

		// 展示新的item
		Helper.DelayCall(6f, delegate()
		{
			this.NextItem();
			this.ShowWant();
		});
	}

	// 宝宝的想要item

	public void ShowWant()
	{
		if (this.need_item_queue.Count <= 0)
		{
			return;
		}
		// Starting from zero scale lets the OutBack tween pop the bubble up to 0.8. When the tween
		// finishes, the baby turns unhappy, which starts the cry timer.
		this.want_contain.localScale = Vector3.zero;
		this.want_contain.gameObject.SetActive(true);
		float scaleMin = 0.8f;
		this.want_contain.DOScale(scaleMin, 0.6f).SetEase(Ease.OutBack).OnComplete(delegate
		{
			Helper.RandomBabyUnhappy();		// 饥饿显示分支
			this.UnHappy();
		});
		int id = this.PeekId();		// 查看队头item
		string[] want_names = new string[]
		{
			"milk_want",
			"juice_want",
			"huhu_want"
		};
		// Queued ids are only 1 to 3, and an empty queue has already returned, so id - 1 stays in
		// range. The object's name is set to the prefab name, which is also the Resources path.
		base.name = want_names[id - 1];
		string path = base.name;
		GameObject newthing = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>(path));
		newthing.transform.SetParent(this.want_contain);
		newthing.transform.localScale = Vector3.one;
		newthing.transform.localPosition = new Vector3(0f, 0.6f, 0f);
		// Reset so that each new want starts out unmet.
		this.is_get_need = false;
	}

	public void HideWant()
	{
		// Only the second child, where ShowWant's spawned prefab is expected, is destroyed. The
		// first child of want_contain is kept across wants.
		if (this.want_contain.childCount >= 2)
		{
			Transform child = this.want_contain.GetChild(1);
			if (child)
			{
				UnityEngine.Object.Destroy(child.gameObject);
			}
		}
		this.want_contain.gameObject.SetActive(false);
	}

	// 展示脸部遮罩
	public void ShowFaceThing()
	{
		// OnGetTool calls this before the delayed NextItem, so the mask matches the item just
		// delivered, e.g. id 2 loads lv2/face_thing/2.png.
		int id = this.PeekId();
		string path = string.Format("lv2/face_thing/{0}.png", id);
		base.StartCoroutine(Helper.ChangeSpriteAsync(path, this.face_thing, 0, null, false));		// 展示对应遮罩
		this.face_thing.DOFade(1f, 0.5f);
		if (id == 3)		// 关卡指引音播放
		{
			Level02Manager.Instance.PlayLevelVo(35);
		}
	}


	// queue操作

	public int PeekId()
	{
		if (this.need_item_queue.Count > 0)
		{
			return this.need_item_queue.Peek();		// 返回队头且保持不动
		}
		// 0 stands for an empty queue, because no want id is 0.
		return 0;
	}

	// 进行下一个食物请求
	public void NextItem()
	{
		this.Dequeue();
		this.Act();		// 添加到队尾
	}

	// 随机到达的item添加到queue中
	public void Act()
	{
		// The integer Range excludes 4, giving 1, 2 or 3.
		this.need_item_queue.Enqueue(UnityEngine.Random.Range(1, 4));	// 产生1-3的随机需求item
	}

	// 对头出列
	public void Dequeue()
	{
		if (this.need_item_queue.Count > 0)
		{
			this.need_item_queue.Dequeue();
		}
	}

	private void Update()
	{
	}

	// 停止面颊粒子的进食
	protected override void OnEat()
	{
		// Eating and drinking both stop any tear particles left over from crying.
		base.OnEat();
		FaceController face = base.GetComponentInChildren<FaceController>();
		if (face)
		{
			face.StopTearParticle();
		}
	}

	// 停止面颊粒子的进食
	protected override void OnDrink()
	{
		base.OnDrink();
		FaceController face = base.GetComponentInChildren<FaceController>();
		if (face)
		{
			face.StopTearParticle();
		}
	}
}
