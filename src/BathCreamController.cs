using UnityEngine;

using UnityEngine.UI;

/// <summary>
/// Changes the bath cream cap sprite between its used and normal states.
/// </summary>
public class BathCreamController : MonoBehaviour
{
    public Image cap;

	// Use this for initialization
	void Start ()
	{
	    
	}

    public void OnUse()
    {
        string file = "lv1/bath/myulu/muyulu_3.png";

        StartCoroutine(Helper.ChangeSpriteAsync(file,cap));

    }

    public void OnNormal()
    {
        string file = "lv1/bath/myulu/muyulu_2.png";

        StartCoroutine(Helper.ChangeSpriteAsync(file, cap));
    }	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
