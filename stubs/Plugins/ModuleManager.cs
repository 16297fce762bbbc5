// Stand-in for the ad/analytics SDK's screen tracker: records and logs each module entered and whether ads may show.
using System.Collections.Generic;
using UnityEngine;

public class ModuleManager
{
    private static ModuleManager s_instance;

    static ModuleManager()
    {
        Player.Cleared += () => s_instance = null;
    }

    public static ModuleManager Instance
    {
        get { return s_instance ?? (s_instance = new ModuleManager()); }
    }

    private readonly List<string> m_entered = new List<string>();

    public IReadOnlyList<string> EnteredModules
    {
        get { return m_entered; }
    }

    public void EnterModule(string moduleName, bool showAd = false)
    {
        m_entered.Add(moduleName);
        Debug.Log("Module: " + moduleName + (showAd ? " (ads shown)" : " (no ads)"));
    }
}
