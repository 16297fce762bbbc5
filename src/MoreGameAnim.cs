/*
 * Gives a tap-to-pulse response to a sprite with a 2D collider. Each frame Update looks for a
 * single mouse or touch press that is not over UI and whose raycast hits this object. On a hit it
 * plays a click sound and tweens the scale up by changeScale and back, over during seconds in
 * total.
 */
using UnityEngine;
using DG.Tweening;

public class MoreGameAnim : MonoBehaviour
{

    private float _baseScale;

    public float changeScale = 0.07f;

    public float during = 0.4f;


    // Update is called once per frame
    void Update()
    {
        if (Input.touchCount < 2 && Input.GetMouseButtonDown(0) && !InputUtil.CheckMouseOnUI() && IsInputHitMoregame())
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            // The base scale is captured once, so a tap during a pulse does not treat the enlarged
            // scale as the base.
            if (_baseScale == 0)
            {
                _baseScale = transform.localScale.x;
            }
            transform.DOKill();
            Sequence seq = DOTween.Sequence();
            // With base 1, changeScale 0.07 and during 0.4, the scale goes to 1.07 over 0.2 s and
            // back to 1 over 0.2 s.
            seq.Append(transform.DOScale(_baseScale * (1 + changeScale), during / 2.0F));
            seq.Append(transform.DOScale(new Vector3(_baseScale, _baseScale, 1), during / 2.0F));
            seq.Play();

        }
    }

    private bool IsInputHitMoregame()
    {

        // A zero direction makes this a point query at the pointer's world position. It returns
        // true if any collider there belongs to this object.
        RaycastHit2D[] hitArr = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 0, LayerMask.NameToLayer("Everything"));

        foreach (RaycastHit2D thisHit in hitArr)
        {
            if (thisHit && thisHit.collider.gameObject == this.gameObject)
            {
                return true;
            }

        }

        return false;
    }


}
