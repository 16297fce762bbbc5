/*
 * Hides its object at start by setting its scale to zero; it holds a Button and an Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class TreatController : MonoBehaviour
{
    public Button btn;
    public Image img;

    void Start()
    {
        transform.localScale = Vector3.zero;
    }

    void Update()
    {

    }
}
