/*
 * Opens a Java-side dialog from Unity. showMoreApp reads UnityPlayer.currentActivity and passes it
 * to the static showMyAppsDialog method of the named Java class, returns nothing and keeps no
 * state.
 */
using UnityEngine;

namespace UnityAndroid.UtilLib
{
    public class MyAppsDialog
    {
        private const string FullClassName = "com.zenvevio.sgame.MyAppsDialog";
        private const string MainActivityClassName = "com.unity3d.player.UnityPlayerActivity";

        public static void showMoreApp()
        {
            AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass cls_Helper = new AndroidJavaClass(FullClassName);
            cls_Helper.CallStatic("showMyAppsDialog", currentActivity);
        }
    }
}
