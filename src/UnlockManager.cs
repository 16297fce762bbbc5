using UnityEngine;

/// <summary>
/// Saved unlock state: the store products, single items unlocked by a reward or a gift, scenes,
/// the rate-us flag and the level-complete count, all in PlayerPrefs.
/// </summary>
public class UnlockManager
{
    private static UnlockManager m_instance;

    // Store product ids, set at launch for the platform.
    public static string full_version;
    public static string all_content;
    public static string all_level;
    public static string no_ads;

    public static int currentLv;

    private const string KEY_FULL = "unlock_full_version";
    private const string KEY_ALL_CONTENT = "unlock_all_content";
    private const string KEY_ALL_LEVEL = "unlock_all_level";
    private const string KEY_RATED = "rate_used";
    private const string KEY_LV_COMPLETE = "lv_complete_count";
    private const string KEY_TOOLS = "unlock_tools";
    private const string KEY_ICONS = "unlock_icons";
    private const string KEY_SCENES = "unlock_scenes";
    private const string KEY_IDS = "unlock_ids";

    public static UnlockManager instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new UnlockManager();
            }
            return m_instance;
        }
    }

    /// <summary>
    /// Keeps the ad flag in step with a saved full version, which includes ad removal.
    /// </summary>
    public void Init()
    {
        if (GetUnlockFullVersion() && !PluginManager.Instance.IsAdRemovedByIAP)
        {
            PluginManager.Instance.IsAdRemovedByIAP = true;
        }
    }

    public bool GetUnlockFullVersion()
    {
        return GetFlag(KEY_FULL);
    }

    public void SaveUnlockFullVersion()
    {
        SetFlag(KEY_FULL);
    }

    public bool GetUnlockAllContent()
    {
        return GetFlag(KEY_ALL_CONTENT);
    }

    public void SaveUnlockAllContent()
    {
        SetFlag(KEY_ALL_CONTENT);
    }

    public bool GetUnlockAllLevel()
    {
        return GetFlag(KEY_ALL_LEVEL);
    }

    public void SaveUnlockAllLevel()
    {
        SetFlag(KEY_ALL_LEVEL);
    }

    public bool IsUnlockAds()
    {
        return GetUnlockFullVersion() || PluginManager.Instance.IsAdRemovedByIAP;
    }

    /// <summary>
    /// The full version, or every other product bought one by one.
    /// </summary>
    public bool IsAllUnlock()
    {
        return GetUnlockFullVersion() || (GetUnlockAllContent() && GetUnlockAllLevel() && IsUnlockAds());
    }

    /// <summary>
    /// An unlocked tool: one with no lock, one whose store bundle is owned, or one saved by id
    /// (a reward, or a gift under the same id).
    /// </summary>
    public bool GetToolUnlockStatus(BaseTool tool)
    {
        return tool.lockType == BaseTool.LockType.None || IsShopOwned(tool.iapShopType)
            || HasId(KEY_TOOLS, tool.id) || HasId(KEY_IDS, tool.id);
    }

    public void SaveToolUnlock(BaseTool tool)
    {
        AddId(KEY_TOOLS, tool.id);
    }

    public bool GetSideIconUnlockStatus(ToolIconButton button)
    {
        return button.lockType == ToolIconButton.LockType.None || IsShopOwned(button.iapShopType)
            || HasId(KEY_ICONS, button.id) || HasId(KEY_IDS, button.id);
    }

    public void SaveSideIconUnlock(ToolIconButton button)
    {
        AddId(KEY_ICONS, button.id);
    }

    /// <summary>
    /// A scene is open once all levels are owned or it was unlocked on its own.
    /// </summary>
    public bool GetMapSceneUnlockStatus(string sceneId)
    {
        return GetUnlockFullVersion() || GetUnlockAllLevel() || HasId(KEY_SCENES, sceneId);
    }

    public void SaveMapSceneUnlocked(string sceneId)
    {
        AddId(KEY_SCENES, sceneId);
    }

    public void SaveById(string id)
    {
        AddId(KEY_IDS, id);
    }

    /// <summary>
    /// Wipes map progress (scenes unlocked one by one and the level-complete count); purchases stay.
    /// </summary>
    public void ResetMapLevel()
    {
        PlayerPrefs.DeleteKey(KEY_SCENES);
        PlayerPrefs.DeleteKey(KEY_LV_COMPLETE);
        PlayerPrefs.Save();
    }

    public int GetLvCompleteCount()
    {
        return PlayerPrefs.GetInt(KEY_LV_COMPLETE, 0);
    }

    public bool GetRateused()
    {
        return GetFlag(KEY_RATED);
    }

    public void SaveRateused()
    {
        SetFlag(KEY_RATED);
    }

    bool IsShopOwned(IapPopUp.IapShopType shopType)
    {
        if (GetUnlockFullVersion())
        {
            return true;
        }
        if (shopType == IapPopUp.IapShopType.Full_Level)
        {
            return GetUnlockAllLevel();
        }
        if (shopType == IapPopUp.IapShopType.Full_Decora)
        {
            return GetUnlockAllContent();
        }
        return false;
    }

    bool GetFlag(string key)
    {
        return PlayerPrefs.GetInt(key, 0) == 1;
    }

    void SetFlag(string key)
    {
        PlayerPrefs.SetInt(key, 1);
        PlayerPrefs.Save();
    }

    // Each list is saved as "|id1|id2|".
    bool HasId(string key, string id)
    {
        return !string.IsNullOrEmpty(id) && PlayerPrefs.GetString(key, "|").Contains("|" + id + "|");
    }

    void AddId(string key, string id)
    {
        if (!string.IsNullOrEmpty(id) && !HasId(key, id))
        {
            PlayerPrefs.SetString(key, PlayerPrefs.GetString(key, "|") + id + "|");
            PlayerPrefs.Save();
        }
    }
}
