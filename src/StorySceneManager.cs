using UnityEngine;

/// <summary>
/// Scene manager of StoryPage; its Start removes the Loading overlay, as the page managers do.
/// </summary>
public class StorySceneManager : MonoBehaviour
{
    void Start()
    {
        if (Loading.current)
        {
            Loading.current.Remove();
        }
    }

    void Update()
    {

    }
}
