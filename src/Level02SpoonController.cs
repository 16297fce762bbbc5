/*
 * Tracks whether a spoon is empty or full and animates its spoon_hu fill image to match.
 * IsFinalSpoon carries the last-scoop flag from the bowl to the baby trigger.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

// 勺子状态处理
public class Level02SpoonController : MonoBehaviour
{
	protected SpoonState state;

	public Image spoon_hu;
	protected bool is_final_spoon;
	public bool IsFinalSpoon
	{
		get
		{
			return this.is_final_spoon;
		}
		set
		{
			this.is_final_spoon = value;
		}
	}

	public SpoonState GetSpoonState()
	{
		return this.state;
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	// 勺子变满
	public void OnChangeFull()
	{
		// The sound and fill play only on a real change, so repeated calls just keep the state at
		// Full.
		if (this.state != SpoonState.Full)
		{
			AudioManager.Instance.PlaySoundEffect("sound/spoon2", 1f, 0f);
			this.spoon_hu.DOFillAmount(1f, 0.2f);
		}
		this.state = SpoonState.Full;
	}

	// 勺子变空
	public void OnChangeEmpty()
	{
		if (this.state != SpoonState.Empty)
		{
			this.spoon_hu.DOFillAmount(0f, 3f);
		}
		this.state = SpoonState.Empty;
	}

    public enum SpoonState
	{
		Empty,
		Full
	}
}
