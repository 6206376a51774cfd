/*
 * Static wrappers that call into the Android side for ad display. Initialize and the interstitial
 * and video methods go through the base class's instance.Call by method name. Init and
 * ShowNativeAd instead fetch UnityPlayer.currentActivity directly and call a method on that
 * activity. AndroidJavaClass only works on Android.
 */
using UnityEngine;

public class MiAdsPlugin : AndroidBehaviour<MiAdsPlugin>
{
    /// <summary>
    /// The protected constructor keeps callers on the static methods and the base class's instance.
    /// </summary>
    protected MiAdsPlugin() { }
    
    protected override string javaClassName {
        get {
            return "com.unity3d.player.UnityPlayer";
        }
    }

    public static void Initialize() {
        instance.Call("Initialize");
    }

    public static void ShowInterstitialAd(string id)
    {
        instance.Call("InterstitialAd", id);
    }

    public static void ShowGameVideoAd(string id)
    {
        instance.Call("GameVideoAd", id);
    }

    public static void ShowVideoAd(string id)
    {
        instance.Call("VideoAd", id);
    }

    public static void Init()
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        // currentActivity is UnityPlayer's static handle to the running Activity, which must
        // define the called method.
        AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        activity.Call("Init");
    }

    public static void ShowNativeAd(string id)
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        activity.Call("ShowNativeAd", id);
    }
}
