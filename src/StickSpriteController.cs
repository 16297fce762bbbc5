/*
 * Plays a fixed sound when the sticker is used and turns off its collider and dragging. It then
 * runs a DOTween sequence that moves the sticker, spins it one full turn, scales it to 1, slides
 * it down and destroys it. isTrigger marks it as used, so OnDragEnd then skips HideRublish.
 */
using UnityEngine;
using DG.Tweening;

public class StickSpriteController : MonoBehaviour
{
    bool isTrigger;
    void Start()
    {

    }

    void Update()
    {

    }

	//使用后
	public void OnTrigger()
	{
        AudioManager.Instance.PlaySoundEffect("sound/jar", 1f, 0f);
        var collider = this.GetComponent<Collider2D>();
        // Turning the collider off stops further hits while the animation plays; the object needs
        // both a Collider2D and a SpriteDrag.
        collider.enabled = false;
        var drag = this.GetComponent<SpriteDrag>();
        drag.canDrag = false;
        // 还原
        var seq = DOTween.Sequence();
        var Pos = new Vector3(3.1f, -1.7f, 0);
        seq.Append(this.transform.DOLocalMove(Pos, .5f, false));
        seq.Join(this.transform.DOLocalRotate(new Vector3(0, 0, 360), .5f, RotateMode.LocalAxisAdd));
        seq.Join(this.transform.DOScale(1, .5f));
        seq.Append(this.transform.DOLocalMove(new Vector3(3.1f, -3.7f, 0), .5f, false));
        seq.AppendCallback(() =>
        {
            Destroy(this.gameObject);
            HideRublish();

        }).Play();
        isTrigger = true;
    }

    public void OnDragBegan()
    {
        var bkView = GameObject.FindGameObjectWithTag("GameView");
    }
    public void OnDragEnd()
    {
        if (isTrigger)
            return;
        HideRublish();
    }

    void HideRublish()
    {
        var bkView = GameObject.FindGameObjectWithTag("GameView");
    }
}
