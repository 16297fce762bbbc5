/*
 * Starts the app. It caps the frame rate at 60, turns off multi-touch, and copies the store's
 * product IDs into UnlockManager's static fields. After a 0.12 s wait it enters the studio module
 * without ads and applies the saved audio setting and music volume. It then starts the launch
 * loading into HomeScene with nextDelay set to 5.
 */
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LaunchPageManager : MonoBehaviour
{

    [Header("ios iap id")]
    public string ios_full_version = string.Empty;
    public string ios_all_content = string.Empty;
    public string ios_all_level = string.Empty;
    public string ios_no_ads = string.Empty;

    [Header("google play iap id")]
    public string gp_full_version = string.Empty;
    public string gp_all_content = string.Empty;
    public string gp_all_level = string.Empty;
    public string gp_no_ads = string.Empty;

    [Header("amazon iap id")]
    public string amazon_full_version = string.Empty;
    public string amazon_all_content = string.Empty;
    public string amazon_all_level = string.Empty;
    public string amazon_no_ads = string.Empty;

    [Header("Other")]
    [Range(0.1f, 1.0f)]
    public float bgVolume = 1.0f;

	IEnumerator Start()
    {
        Application.targetFrameRate = 60;
        Input.multiTouchEnabled = false;

        // The iOS IDs are set first and UnlockManager.Init runs with them. On Android the fields
        // are overwritten afterwards, after Init has already run.
        UnlockManager.full_version = ios_full_version.Trim();
        UnlockManager.all_content = ios_all_content.Trim();
        UnlockManager.all_level = ios_all_level.Trim();
        UnlockManager.no_ads = ios_no_ads.Trim();

        UnlockManager.instance.Init();

        if(Application.platform==RuntimePlatform.Android)
        {
            // Platform code 32 selects the Google Play IDs; any other code selects the Amazon IDs.
            int _plat = AndroidHelper.getIapManagerAndroidObject().GetStatic<int>("platformCode");

            if (_plat == 32)
            {
                UnlockManager.full_version = gp_full_version.Trim();
                UnlockManager.all_content = gp_all_content.Trim();
                UnlockManager.all_level = gp_all_level.Trim();
                UnlockManager.no_ads = gp_no_ads.Trim();
            }
            else
            {
                UnlockManager.full_version = amazon_full_version.Trim();
                UnlockManager.all_content = amazon_all_content.Trim();
                UnlockManager.all_level = amazon_all_level.Trim();
                UnlockManager.no_ads = amazon_no_ads.Trim();
            }
        }

        yield return new WaitForSeconds(0.12f);
        ModuleManager.Instance.EnterModule("babycare_studio", false);

        // The saved "audio" value defaults to 1 and SoundController stores 0 when muted, so the
        // listener volume becomes either 0 or 1.
        AudioListener.volume = PlayerPrefs.GetInt("audio", 1);
        AudioManager.Instance.bgMusicVolume = bgVolume;

        if(!UnlockManager.instance.GetUnlockAllContent())
        {
        }

        Loading loading = Loading.CreateLaunch("HomeScene");
        loading.isLaunchLoading = true;
        loading.nextDelay = 5;
    }

}
