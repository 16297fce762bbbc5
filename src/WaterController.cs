/*
 * Pops its object from zero to full scale over 0.6s after one frame and holds for one second. It
 * then fades the SpriteRenderer over one second and destroys the object; without a SpriteRenderer
 * it stays.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;

public class WaterController : MonoBehaviour
{

	// Use this for initialization
	void Start ()
    {
        transform.localScale = Vector3.zero;
        StartCoroutine(showAni());
	}
    private IEnumerator showAni()
    {
        SpriteRenderer sp = GetComponent<SpriteRenderer>();
        yield return new WaitForEndOfFrame();
        yield return transform.DOScale(1f, 0.6f).WaitForCompletion();
        yield return new WaitForSeconds(1f);
        if (sp)
        {
            sp.DOFade(0f, 1f).OnComplete(() =>
            {
                Destroy(gameObject);
            });
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
