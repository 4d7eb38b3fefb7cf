using UnityEngine;

public static class AppHelper
{
    /// <summary>
    /// Asks Android's package manager for the app's launch intent, which only an installed app has.
    /// </summary>
    public static bool IsAppInstalled(string packageId)
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = activity.Call<AndroidJavaObject>("getPackageManager");
        AndroidJavaObject intent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", packageId);
        return intent != null;
    }
}
