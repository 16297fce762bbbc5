/*
 * An expandable menu that fans out the children of two containers from normalBtn's position:
 * virtical to the left and horical downward, spaced 120 units per shown button. Collapsing
 * animates them back and hides them.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MenuController : MonoBehaviour
{
	public RectTransform normalBtn;
	public RectTransform expandBtn;
	public RectTransform virtical;
	public RectTransform horical;
	public RectTransform shop_btn;

	public static MenuController Instance;

	// 每个菜单按钮宽
	float DELTA_WIDTH = 120;
	// 每个菜单按钮高
	float DELTA_HEIGHT = 120;

	// 动画耗时
	float ani_time = .6f;

	void Start()
	{
		// Instance is set in Start rather than Awake, so other scripts can only use it after this
		// Start has run.
		Instance = this;

		Helper.HideUI(expandBtn);

		HideVertical(true);
		HideHorizontal(true);
	}

	/// <summary>
	/// Reparenting to this object takes shop_btn out of whatever container held it, so ShowContain
	/// no longer lays it out.
	/// </summary>
	void HideShop () {
		if ( shop_btn ) {
			shop_btn.SetParent( this.transform );
		}
	}

	void Update()
	{

	}

	public void ExpandMenu()
	{
		if ( UnlockManager.instance.GetUnlockFullVersion() ) {
			HideShop();
		}
		Helper.HideUI(normalBtn);
		Helper.ShowUI(expandBtn);

		ShowVertical();
		ShowHorizontal();
	}

	/// <summary>
	/// With rightNow, children snap to normalBtn and hide at once. Otherwise each tweens back with
	/// InBack and hides when the step completes.
	/// </summary>
	void HideContain(RectTransform contain, bool rightNow = false)
	{
		Vector3 pos = normalBtn.localPosition;

		for(int i=0,max=contain.childCount; i<max; i++)
		{
			var child = contain.GetChild(i)as RectTransform;

			if (rightNow)
			{
				child.localPosition = pos;
				Helper.HideUI(child);
			}
			else
			{
                child.DOKill();
				child.DOLocalMove(pos, ani_time).SetEase(Ease.InBack).OnStepComplete(()=>{
					Helper.HideUI(child);
				});
			}
		}
	}

	public void HideVertical(bool rightNow = false)
	{
		HideContain(virtical, rightNow);
	}

	void ShowContain(RectTransform contain, Vector2 dir)
	{
		Vector3 pos = normalBtn.localPosition;

        // Counting shown items closes the gap a skipped shop button would leave in a row or a column.
        int showMenuNum = 0;
		for(int i=0,max=contain.childCount; i<max; i++)
		{
			var child = contain.GetChild(i)as RectTransform;
            GameObject childObj = child.gameObject;
            // A child named "shop" is skipped once everything is unlocked.
            if ( "shop"==childObj.name && UnlockManager.instance.IsAllUnlock()) {
                continue;
            }
            showMenuNum++;
			Helper.ShowUI(child);
			// For example, with dir (-1, 0) the third shown child lands 360 units left of
			// normalBtn.
			Vector3 newPos = new Vector3(pos.x + dir.x * showMenuNum * DELTA_WIDTH, pos.y + dir.y * showMenuNum * DELTA_HEIGHT,pos.z);
            child.DOKill();
			child.DOLocalMove(newPos, ani_time).SetEase(Ease.OutBack);
		}
	}

	void HideHorizontal(bool rightNow = false)
	{
		HideContain(horical, rightNow);
	}

	void ShowHorizontal()
	{
		// Resets instantly before showing, so each expansion starts from the collapsed position.
		HideHorizontal(true);
		ShowContain(horical,new Vector2(0,-1));
	}

	public void ShowVertical()
	{
		HideVertical(true);
		ShowContain(virtical,new Vector2(-1,0));
	}

	public void CloseMenu()
	{
		Helper.HideUI(expandBtn);
		Helper.ShowUI(normalBtn);

		HideVertical();
		HideHorizontal();
	}

}
