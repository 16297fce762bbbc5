/*
 * Swaps a makeup tool's brush texture when it is picked up: OnPickUp builds a streaming-assets
 * path from the current shave type and color_index for each MakeupTool on this object, and
 * ChangeToolSourceTex loads that image and then re-initialises the tool's painter.
 */
using UnityEngine;
using System.Collections;

public class BaseColorTool : MonoBehaviour
{

    /// <summary>
    /// Format slots are {0} = GameData ShaveType and {1} = color_index, so ShaveType 2 with
    /// color_index 1 gives "level03/hair/top/2-1.png".
    /// </summary>
    public string toolFormat = "level03/hair/top/{0}-{1}.png";
    public int color_index = 1;

    void Start()
    {
    }

    void Update()
    {
    }

    public void OnPickUp()
    {
        int type = GameData.GetInstance().ShaveType;
        MakeupTool[] tools = GetComponents<MakeupTool>();
        foreach (MakeupTool tool in tools)
        {
            Debug.Log("color_index:" + color_index);
            string url = string.Format(toolFormat, type, color_index);
            Debug.Log(url);
            // InitPainter runs only after the new texture is assigned, from inside the coroutine's
            // callback.
            StartCoroutine(ChangeToolSourceTex(url, tool, 0, () => { tool.InitPainter(); }));
        }
    }
    public IEnumerator ChangeToolSourceTex(string url, MakeupTool tool, int index = 0, System.Action callBack = null)
    {
        WWW www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;
        if (www.isDone)
        {
            // Both texture slots are cleared before the new one goes into the slot chosen by index
            // (0 or 1), so the tool never keeps a texture from an earlier load.
            tool.sourceTex = null;
            tool.sourceTex2 = null;
            Texture2D tex = www.textureNonReadable;
            // Repeat wrapping lets the brush tile the texture.
            tex.wrapMode = TextureWrapMode.Repeat;
            if (index == 0)
            {
                tool.sourceTex = tex;
            }
            else if (index == 1)
            {
                tool.sourceTex2 = tex;
            }
            if (callBack != null)
                callBack();
        }
        if (www.error != null && www.error.Length > 0)
        {
            print(www.error);
        }
        www.Dispose();
    }
    public void OnDropDown()
    {

    }
  
}
