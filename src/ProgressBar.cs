/*
 * Drives a progress display from a 0–1 value. Each assignment clamps the value and restarts the
 * light sweep if the last one has finished. It then tweens a bar marker's x position and a fill's
 * width toward the new value over 0.15 s.
 */
using UnityEngine;
using DG.Tweening;

public class ProgressBar : MonoBehaviour
{
    public RectTransform bar;
    public RectTransform lights;
    public RectTransform probar;

    const float Light_POS = 270;
    const float BAR_POS = 335;
    const float MIN_Pro = 30;
    const float MAX_pro = 367;

    float m_Progress;
    public float progress
    {
        get { return m_Progress; }
        set
        {
            m_Progress = value;
            m_Progress = Mathf.Clamp01(m_Progress);

            // The sweep restarts only once the lights have reached the right end (within 1 of
            // 270). It then jumps to -270 and slides back after a 1 s delay.
            if (lights.anchoredPosition.x >= Light_POS - 1)
            {
                lights.DOKill();
                lights.anchoredPosition = new Vector2(-Light_POS, lights.anchoredPosition.y);
                lights.DOAnchorPosX(Light_POS, 0.5f).SetDelay(1f);
            }

            bar.DOKill();
            bar.DOAnchorPosX(BAR_POS*m_Progress, 0.15f);
            // The width gets a 15 pad only in the lower half: 0.25 gives 91.75+15=106.75, 0.75
            // gives 275.25, and 0 gives 15, which the clamp raises to 30.
            float pos_pro = MAX_pro*m_Progress+15;
            if (pos_pro > MAX_pro / 2)
                pos_pro -= 15;
            Vector2 size = new Vector2(Mathf.Clamp(pos_pro, MIN_Pro, MAX_pro), probar.sizeDelta.y);
            probar.DOSizeDelta(size, 0.15f);
        }
    }
}
