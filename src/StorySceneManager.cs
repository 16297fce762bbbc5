using UnityEngine;

/// <summary>
/// Scene manager whose Start and Update are left empty.
/// </summary>
public class StorySceneManager : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
