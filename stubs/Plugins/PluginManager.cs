// Stand-in for the ad, billing and native-dialog SDK: the store answers unpaid, no rewarded ad is ready; only tests' Simulate… calls succeed.
using System;
using System.Collections.Generic;
using UnityEngine;

public class PluginManager
{
    private static PluginManager s_instance;

    static PluginManager()
    {
        Player.Cleared += () => s_instance = null;
    }

    public static PluginManager Instance
    {
        get { return s_instance ?? (s_instance = new PluginManager()); }
    }

    public static bool netAvailable = true;

    private const string KEY_AD_REMOVED = "iap_ad_removed";

    public bool IsAdRemovedByIAP
    {
        get { return PlayerPrefs.GetInt(KEY_AD_REMOVED, 0) == 1; }
        set { PlayerPrefs.SetInt(KEY_AD_REMOVED, value ? 1 : 0); PlayerPrefs.Save(); }
    }

    public event Action<AdType> OnAdsShowHandler;
    public event Action<AdType> OnAdsRemoveHandler;
    public event Action<string, int, bool> OnAdsRewardHandler;
    public event Action<string> OnPurchaseSuccessEvent;
    public event Action<string> OnPurchaseFailedEvent;
    public event Action<string> OnPurchaseCancelledEvent;
    public event Action<string> OnRestoreFailedEvent;
    public event Action<string[]> OnRestoreQuerySuccessEvent;
    public event Action OnStartIapEvent;
    public event Action OnEndIapEvent;
    public event Action OnProductsNotReadyEvent;

    public readonly IapPlugin iapPlugin;
    public readonly InternalSdk internalSDk = new InternalSdk();

    private PluginManager()
    {
        iapPlugin = new IapPlugin(this);
    }

    private bool m_rewardReady;

    /// <summary>No rewarded ad is ready, and nothing is shown instead, unless a test's call loaded one.</summary>
    public bool ShowRewardAdOrShowCrossIfRewardNotReady()
    {
        bool shown = m_rewardReady;
        m_rewardReady = false;
        Debug.Log(shown ? "PluginManager: rewarded ad shown" : "PluginManager: no rewarded ad ready");
        return shown;
    }

    /// <summary>Test hook: a rewarded ad has loaded, so the next show plays it.</summary>
    public void SimulateRewardedAdReady()
    {
        m_rewardReady = true;
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    /// <summary>Test hook: a rewarded ad pays out (or reports it was skipped).</summary>
    public void SimulateRewardedAd(string itemName, int amount, bool isSkipped)
    {
        if (OnAdsRewardHandler != null) OnAdsRewardHandler(itemName, amount, isSkipped);
    }

    /// <summary>Test hook: an ad of this type comes on screen.</summary>
    public void SimulateAdShown(AdType type)
    {
        if (OnAdsShowHandler != null) OnAdsShowHandler(type);
    }

    /// <summary>Test hook: an ad of this type is closed.</summary>
    public void SimulateAdRemoved(AdType type)
    {
        if (OnAdsRemoveHandler != null) OnAdsRemoveHandler(type);
    }

    public class IapPlugin
    {
        private readonly PluginManager m_owner;
        private readonly List<string> m_owned = new List<string>();

        internal IapPlugin(PluginManager owner)
        {
            m_owner = owner;
        }

        /// <summary>The store takes no payment here: the purchase fails.</summary>
        public void PurchaseById(string id, SkuType type)
        {
            Debug.Log("Store: purchase " + id + " (" + type + ") not paid");
            if (m_owner.OnStartIapEvent != null) m_owner.OnStartIapEvent();
            if (m_owner.OnPurchaseFailedEvent != null) m_owner.OnPurchaseFailedEvent(id);
            if (m_owner.OnEndIapEvent != null) m_owner.OnEndIapEvent();
        }

        public void RestoreAllPurchases()
        {
            Debug.Log("Store: restore, owned " + m_owned.Count);
            if (m_owner.OnRestoreQuerySuccessEvent != null) m_owner.OnRestoreQuerySuccessEvent(m_owned.ToArray());
        }

        /// <summary>Test hook: the store completes a paid purchase of id, which it then holds as bought.</summary>
        public void SimulatePurchaseSuccess(string id)
        {
            if (!m_owned.Contains(id)) m_owned.Add(id);
            if (m_owner.OnStartIapEvent != null) m_owner.OnStartIapEvent();
            if (m_owner.OnPurchaseSuccessEvent != null) m_owner.OnPurchaseSuccessEvent(id);
            if (m_owner.OnEndIapEvent != null) m_owner.OnEndIapEvent();
        }
    }

    public class InternalSdk
    {
        public void popAlertDialog(string msg)
        {
            Debug.Log("Alert: " + msg);
        }

        public void rateUs()
        {
            Debug.Log("Rate us: store rating page");
        }
    }
}
