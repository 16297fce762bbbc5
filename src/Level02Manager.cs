/*
 * Serves as the level-two singleton. It hands out random demand ids, passes the three completion
 * messages on to the UI controller and counts eaten burnt servings. Awake publishes Instance so
 * that Start methods elsewhere, such as the baby models', can reach it. Start registers the
 * Messenger listeners and OnDestroy removes them. OnEatBurnt shows the gou button once two
 * servings are counted.
 */
using System.Collections.Generic;
using UnityEngine;

// 第二关控制器
public class Level02Manager : GamePageManager
{
	public Level02ViewController viewController;
	public Level02UIController uiController;
	public SpriteRenderer bg;
	public SpriteRenderer desk;
	public const string MILK_COMPLETE = "milk_complete";
	public const string JUICE_COMPLETE = "juice_complete";
	public const string BURNT_COMPLETE = "burnt_complete";
	protected List<int> num_list;
	private int index_burnt;
	public static Level02Manager Instance;

	// 初始化需求序列item的数量
	public Level02Manager()
	{
		// The pool holds one 1 and one 2. Only two GetRandomNum calls can succeed. A third finds
		// the list empty: Random.Range(0, 0) returns 0, and reading index 0 then throws.
		List<int> need_ids = new List<int>();
		need_ids.Add(1);
		need_ids.Add(2);
		this.num_list = need_ids;
	}

	private void Awake()
	{
		Level02Manager.Instance = this;
	}

	public int GetRandomNum()
	{
		// The integer Range excludes the upper bound, so the index is always a valid position.
		// Removing the drawn entry means two callers get different ids.
		int index = UnityEngine.Random.Range(0, this.num_list.Count);			// 获得随机项
		int result = this.num_list[index];										// 返回这个item
		this.num_list.RemoveAt(index);											// 在序列中移去
		return result;
	}

	protected override void Start()
	{
		base.Start();
		GameData.GetInstance();		// 单例
		this.AddEvent();			// add进度通知事件
		this.index_burnt = 0;
	}

	// 注册完成通知
	private void AddEvent()
	{
		Messenger.AddListener("milk_complete", this.OnMilkComplete);
		Messenger.AddListener("juice_complete", this.OnJuiceComplete);
		Messenger.AddListener("burnt_complete", this.OnBurntComplete);
	}

	// 事件注销
	private void RemoveEvent()
	{
		Messenger.RemoveListener("milk_complete", this.OnMilkComplete);
		Messenger.RemoveListener("juice_complete", this.OnJuiceComplete);
		Messenger.RemoveListener("burnt_complete", this.OnBurntComplete);
	}

	// 牛奶完成通知
	private void OnMilkComplete()
	{
		this.uiController.OnMilkComplete();
	}

	// 果汁完成通知
	private void OnJuiceComplete()
	{
		this.uiController.OnJuiceComplete();
	}

	// burnt完成通知
	private void OnBurntComplete()
	{
		this.uiController.OnBurntComplete();
	}

	// burnt食物，index递增
	public void OnEatBurnt()
	{
		this.index_burnt++;
		// The first call sets the count to 1. The second sets it to 2 and shows the button. Each
		// later call shows the button again.
		if (this.index_burnt >= 2)
		{
			this.OnAllComplete();
		}
	}
		
	// 全部完成，显示勾按钮
	private void OnAllComplete()
	{
		this.uiController.ShowGouBtn();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();	// 基类销毁
		this.RemoveEvent();
	}

	// 加载结束，进入模块并播放动画
	protected override void OnLoadingRemoved()
	{
		ModuleManager.Instance.EnterModule("babycare_level02", false);
		viewController.ShowAni();
		uiController.ShowAni();
	}

	// 各item初始化
	protected override void Init()
	{
		this.viewController.Init();
		this.uiController.Init();
		this.bg.sprite = BasePageManager.loadedSprite["bg/lv02_bg.png"];
		this.desk.sprite = BasePageManager.loadedSprite["bg/lv02_desk.png"];
	}

	// 播放关卡声音
	public void PlayLevelVo(int id)
	{
		// For example, id 35 plays vo/level02/35.
		string path = string.Format("vo/level02/{0}", id);
		AudioManager.Instance.PlaySoundEffect(path, 1f, 0f);
	}
}
