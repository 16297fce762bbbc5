using UnityEngine;

/// <summary>
/// URL prefix of StreamingAssets for WWW, ending with a separator.
/// </summary>
public static class FileUtil
{
    public static string streamingAssetPath
    {
        get { return "file://" + Application.streamingAssetsPath + "/"; }
    }
}
