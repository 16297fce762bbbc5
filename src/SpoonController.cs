/*
 * ShowFen plays the scoop sound, fades the fen image in and sets the flag that IsHasFen reports.
 * HideFen only fades the image out.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SpoonController : MonoBehaviour
{
    public Image fen;
    protected bool has_fen;

    void Start()
    {
        has_fen = false;
    }

    public void ShowFen()
    {
        AudioManager.Instance.PlaySoundEffect("sound/scoop_powder",1.0f, 0f);
        fen.DOFade(1,0.2f);
        this.has_fen = true;
    }

    public void HideFen(float time_ = 0.02f)
    {
        fen.DOFade(0,time_);
    }

    public bool IsHasFen()
    {
        return has_fen;
    }

    void Update()
    {

    }
}
