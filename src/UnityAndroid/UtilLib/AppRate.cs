/*
 * Exposes Java-side app utilities to Unity scripts, including store and rating screens, sharing, a
 * social page, notifications, logging, update prompts, help and event screens, and device queries.
 * Each method follows the same steps: it reads UnityPlayer.currentActivity, looks up the Java
 * class by name and calls one static method on it, passing the activity only where that Java
 * signature takes it. Methods that return values get them through the generic CallStatic type, so
 * each C# return type must match the Java one. No state is kept between calls, and none of these
 * methods needs to be called before another.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace UnityAndroid.UtilLib
{
    public class AppRate
    {
        /// <summary>
        /// Every method resolves the Java class by this exact string, so renaming or moving that
        /// class on the Java side breaks all of them.
        /// </summary>
        private const string FullClassName = "com.zenvevio.sgame.AppRate";
        private const string MainActivityClassName = "com.unity3d.player.UnityPlayerActivity";

        public static void showAppRate()
        {
            // UnityPlayer.currentActivity is the Android activity hosting the Unity view. It is
            // read again on each call, so the call always gets the activity that is current at
            // that moment.
            AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass cls_Helper = new AndroidJavaClass(FullClassName);
            // The C# name showAppRate maps to the Java method showRate. Only the Java name matters
            // to the JNI lookup.
            cls_Helper.CallStatic("showRate", currentActivity);
        }

        /// <summary>
        /// packageName is passed through unchanged. No null or empty check is made on the C# side.
        /// </summary>
        public static void openAppstore(string packageName)
        {
            AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass cls_Helper = new AndroidJavaClass(FullClassName);
            cls_Helper.CallStatic("openApp", currentActivity, packageName);
        }

        /// <summary>
        /// This calls a separate Java entry point, rateApp, which is distinct from the showRate
        /// call that showAppRate makes.
        /// </summary>
        public static void rateApp()
        {
            AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass cls_Helper = new AndroidJavaClass(FullClassName);
            cls_Helper.CallStatic("rateApp", currentActivity);
        }

        public static void shareApp()
        {
            AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass cls_Helper = new AndroidJavaClass(FullClassName);
            cls_Helper.CallStatic("shareApp", currentActivity);
        }

        public static void loadAppStat()
        {
            AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass cls_Helper = new AndroidJavaClass(FullClassName);
            cls_Helper.CallStatic("loadAppStat", currentActivity);
        }

        /// <summary>
        /// Both strings go to Java unchanged, in this order: the app-scheme form first and the web
        /// form second. The C# side does not choose between them.
        /// </summary>
        public static void openFacebookPage()
        {
            string fbPage = "fb://page/000000000000000";
            string directLink = "https://www.facebook.com/examplegamepage";

            AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass cls_Helper = new AndroidJavaClass(FullClassName);
            cls_Helper.CallStatic("openFacebookPage", currentActivity, fbPage, directLink);
        }

        /// <summary>
        /// No time, text or id is passed, so everything about the notification is fixed by the Java
        /// method.
        /// </summary>
        public static void ScheduleNotification()
        {
            AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass cls_Helper = new AndroidJavaClass(FullClassName);
            cls_Helper.CallStatic("scheduleNotification", currentActivity);
        }

        /// <summary>
        /// Only tag and message cross to Java here. The Java log method takes no activity, and
        /// nothing is returned or checked.
        /// </summary>
        public static void Log(string tag, string message)
        {
            AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass cls_Helper = new AndroidJavaClass(FullClassName);
            cls_Helper.CallStatic("log", tag, message);
        }

        /// <summary>
        /// The Java string is returned as is, so its format is set by Java and nothing parses it
        /// here.
        /// </summary>
        public static string GetOSVersion()
        {
            AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass cls_Helper = new AndroidJavaClass(FullClassName);
            return cls_Helper.CallStatic<string>("getOSVersion");
        }

        /// <summary>
        /// The language code comes straight from Java and is not normalised in C#.
        /// </summary>
        public static string GetDefaultLangCode()
        {
            AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass cls_Helper = new AndroidJavaClass(FullClassName);
            return cls_Helper.CallStatic<string>("getDefaultLangCode");
        }

        public static string GetDefaultDisplayCountry()
        {
            AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass cls_Helper = new AndroidJavaClass(FullClassName);
            return cls_Helper.CallStatic<string>("getDefaultDisplayCountry");
        }

        public static string GetDeviceInfo()
        {
            AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass cls_Helper = new AndroidJavaClass(FullClassName);
            return cls_Helper.CallStatic<string>("getDeviceInfo");
        }

        /// <summary>
        /// CallStatic&lt;Int64&gt; builds a JNI signature with a long return, so the Java method
        /// must be declared as returning long for the lookup to match.
        /// </summary>
        public static Int64 GetDeviceRamInfo()
        {
            AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass cls_Helper = new AndroidJavaClass(FullClassName);
            return cls_Helper.CallStatic<Int64>("getDeviceRamInfo", currentActivity);
        }

        /// <summary>
        /// No version comparison takes place in C#. latestVersion goes to the Java showUpdateApp
        /// exactly as given.
        /// </summary>
        public static void updateAppIfNeeded(string latestVersion)
        {
            AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass cls_Helper = new AndroidJavaClass(FullClassName);
            cls_Helper.CallStatic("showUpdateApp", currentActivity, latestVersion);
        }

        public static void showHelpActivity()
        {
            AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass cls_Helper = new AndroidJavaClass(FullClassName);
            cls_Helper.CallStatic("showHelpActivity", currentActivity);
        }

        /// <summary>
        /// The C# name ShowBossEventInfo calls the Java method showBossEvent, so renaming either
        /// side needs care.
        /// </summary>
        public static void ShowBossEventInfo()
        {
            AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass cls_Helper = new AndroidJavaClass(FullClassName);
            cls_Helper.CallStatic("showBossEvent", currentActivity);
        }
    }
}
