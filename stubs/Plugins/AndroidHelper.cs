// Stand-in for the SDK's Android helper: the IAP manager's Java object exists only on Android, never here.
using System;
using UnityEngine;

public static class AndroidHelper
{
    public static AndroidJavaObject getIapManagerAndroidObject()
    {
        throw new PlatformNotSupportedException("AndroidHelper: no Android Java runtime on " + Application.platform);
    }
}
