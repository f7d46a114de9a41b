/*
 * Drives a Java-side full-screen ad helper from Unity over JNI. init reads the current Unity
 * activity, has the Java class build a helper object for it, sets the ad unit id on that object
 * and then starts a load. showAdmobNow passes the activity and id to a static Java method.
 * showAdmobFull passes neither and shows through the Java class's getInstance.
 * AndroidPluginCallback receives Java callback events, but its handlers do nothing.
 */
using UnityEngine;

namespace UnityAndroid.UtilLib
{
    public class AdmobFullHelper
    {
        private const string FullClassName = "com.zenvevio.sgame.AdmobFullHelper";
        private const string MainActivityClassName = "com.unity3d.player.UnityPlayerActivity";
        private const string ADMOB_FULL_ID = "YOUR_ADMOB_FULL_AD_UNIT_ID";

        public static void init()
        {
            // Create the AdMob instance.

            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass cls_Helper = new AndroidJavaClass(FullClassName);
            // The Java init returns a helper object bound to the activity, and the next two calls
            // go to that object rather than to the class, so the ad unit id is set before load
            // runs.
            AndroidJavaObject jo_Helper = cls_Helper.CallStatic<AndroidJavaObject>("init", currentActivity);
            //Load
            jo_Helper.Call<AndroidJavaObject>("setAdUnitId", ADMOB_FULL_ID);
            jo_Helper.Call("load");
        }

        public static void showAdmobNow()
        {
            AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass cls_Helper = new AndroidJavaClass(FullClassName);
            cls_Helper.CallStatic("showAdmobFull", currentActivity, ADMOB_FULL_ID);
        }

        public static void showAdmobFull()
        {
            AndroidJavaClass clsHelper = new AndroidJavaClass(FullClassName);
            AndroidJavaObject helper = clsHelper.CallStatic<AndroidJavaObject>("getInstance");
            // Unlike showAdmobNow, this passes no activity or ad unit id, so it depends entirely
            // on whatever instance the Java getInstance hands back.
            helper.Call("show");
        }
    }


    /// <summary>
    /// Unity's AndroidJavaProxy routes calls on the named Java interface to public C# methods of
    /// the same name, so these method names must match that interface exactly.
    /// </summary>
    public class AndroidPluginCallback : AndroidJavaProxy
    {
        public AndroidPluginCallback():base("com.zenvevio.sgame.PluginCallback") {}

        /// <summary>
        /// This handler and the three below are empty, so each event arriving from Java is accepted
        /// and then ignored.
        /// </summary>
        public void onRewardedVideoAdClosed()
        {
        }

        public void onRewarded()
        {
        }

        public void onRewardedVideoAdFailedToLoad()
        {
        }

        public void onBuyClicked()
        {}
    }
}
