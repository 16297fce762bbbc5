/*
 * Holds an id and an Image for a photo item; its update hooks are empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class PhotoItemController : MonoBehaviour
{
    public int id;
    public Image img;

    void Start()
    {

    }

    void Update()
    {

    }
}
