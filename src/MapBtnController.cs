/*
 * Forwards a click on the map button to the shared GamePageManager instance's OnClickMap.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapBtnController : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }

    public void OnClickMap()
    {
        GamePageManager.GetInstance().OnClickMap();
    }
}
