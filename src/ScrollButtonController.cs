/*
 * Steps a ScrollRect by a tenth of its normalized range each time the Button on the same
 * GameObject is clicked. The direction is chosen in the inspector, and each step tweens over 0.4
 * s. Nothing moves when the scroll view is missing, disabled or already at the edge being moved
 * toward.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ScrollButtonController : MonoBehaviour
{
    public ScrollRect scrollRect;

    public Direction direction;

    public enum Direction
    {
        LeftBtn, RightBtn, TopBtn, DownBtn
    }

    void Start()
    {
        // The listener is added in Start, so a Button component must be on this GameObject.
        GetComponent<Button>().onClick.AddListener(OnClickBtn);
    }

    void OnClickBtn()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");

        if (scrollRect && scrollRect.enabled)
        {
            if (direction == Direction.LeftBtn)
            {
                // Horizontally 0 is the left edge and 1 the right, so LeftBtn subtracts 0.1 only
                // while above 0; from 0.5 it tweens to 0.4.
                if (scrollRect.horizontalNormalizedPosition > 0)
                    scrollRect.DOHorizontalNormalizedPos(scrollRect.horizontalNormalizedPosition - 0.1f, 0.4f);
            }
            else if (direction == Direction.RightBtn)
            {
                if (scrollRect.horizontalNormalizedPosition < 1)
                    scrollRect.DOHorizontalNormalizedPos(scrollRect.horizontalNormalizedPosition + 0.1f, 0.4f);
            }
            else if (direction == Direction.TopBtn)
            {
                // For the vertical direction, 0 means bottom and 1 means top in ScrollRect. So
                // TopBtn moves up, and DownBtn moves down.
                if (scrollRect.verticalNormalizedPosition < 1)
                    scrollRect.DOVerticalNormalizedPos(scrollRect.verticalNormalizedPosition + 0.1f, 0.4f);
            }
            else if (direction == Direction.DownBtn)
            {
                if (scrollRect.verticalNormalizedPosition > 0)
                    scrollRect.DOVerticalNormalizedPos(scrollRect.verticalNormalizedPosition - 0.1f, 0.4f);
            }
        }
    }

}
