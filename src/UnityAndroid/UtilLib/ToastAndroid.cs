/*
 * Shows Android toasts and reads localized strings through a Java helper class. A lazily built
 * singleton caches the current Unity activity and its application context on first use. Most
 * static methods then call a Java static method with that cached context. Message methods first
 * fetch text from a Java getter, then hand it to one of three display methods (default, plain or
 * red) with a duration of 0 or 1. showConfirmationDialog is the exception: it reads the activity
 * fresh and passes Java a C# proxy as the listener.
 */
using UnityEngine;

namespace UnityAndroid.UtilLib
{
    public class ToastAndroid
    {
        private const string FullClassName = "com.zenvevio.sgame.SToast";
        private const string MainActivityClassName = "com.unity3d.player.UnityPlayerActivity";

        /// <summary>
        /// Both values go straight to Java as the duration argument and match Android Toast's
        /// LENGTH_LONG (1) and LENGTH_SHORT (0).
        /// </summary>
        public const int LENGTH_LONG = 1;
        public const int LENGTH_SHORT = 0;

        /// <summary>
        /// Set on the first getInstance call and never cleared, so the context captured at that
        /// moment is reused for the rest of the run.
        /// </summary>
        static ToastAndroid _singleton = null;

        AndroidJavaObject activity;
        AndroidJavaObject context;

        /// <summary>
        /// The public constructor also runs init, so any instance created directly queries the
        /// activity again. The static methods only ever use the instance held in _singleton.
        /// </summary>
        public ToastAndroid()
        {
            init();
        }

        public static ToastAndroid getInstance()
        {
            if (null == _singleton)
            {
                _singleton = new ToastAndroid();
            }
            return _singleton;
        }

        private void init()
        {
            AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            // The application context outlives any single activity, so the cached value stays
            // usable even after the activity that supplied it is gone.
            context = activity.Call<AndroidJavaObject>("getApplicationContext");
        }

        public static void showDefToast(string text, int duration)
        {
            AndroidJavaClass clasObj = new AndroidJavaClass(FullClassName);
            clasObj.CallStatic("showDefToast", getInstance().context, text, duration);
        }

        public static void showToast(string text, int duration)
        {
            AndroidJavaClass clasObj = new AndroidJavaClass(FullClassName);
            clasObj.CallStatic("showToast", getInstance().context, text, duration);
        }

        public static void showRedToast(string text, int duration)
        {
            AndroidJavaClass clasObj = new AndroidJavaClass(FullClassName);
            clasObj.CallStatic("showRedToast", getInstance().context, text, duration);
        }

        /// <summary>
        /// methodName must name a Java static getter that takes a context and returns a string. A
        /// name that does not match fails at the JNI lookup when it is called.
        /// </summary>
        private static string getString(string methodName)
        {
            AndroidJavaClass clasObj = new AndroidJavaClass(FullClassName);
            string text;
            text = clasObj.CallStatic<string>(methodName, getInstance().context);
            return text;
        }

        public static void showNotEnoughGold()
        {
            AndroidJavaClass clasObj = new AndroidJavaClass(FullClassName);
            string text;
            text = clasObj.CallStatic<string>("getNotEnoughGold", getInstance().context);
            showRedToast(text, (int)ToastAndroid.LENGTH_SHORT);
        }

        /// <summary>
        /// java_funcName is resolved through getString. isRed only picks red or default display,
        /// and both choices use the short duration.
        /// </summary>
        public static void showToastNotify(string java_funcName, bool isRed)
        {
            AndroidJavaClass clasObj = new AndroidJavaClass(FullClassName);
            string text;
            text = getString(java_funcName);
            if (isRed)
            {
                showRedToast(text, (int)ToastAndroid.LENGTH_SHORT);
            }
            else
            {
                showDefToast(text, (int)ToastAndroid.LENGTH_SHORT);
            }
        }

        /// <summary>
        /// The state integer is passed to Java unchanged, and the Java getter turns it into the
        /// message text.
        /// </summary>
        public static void showSoundState(int state)
        {
            AndroidJavaClass clasObj = new AndroidJavaClass(FullClassName);
            string text;
            text = clasObj.CallStatic<string>("getSoundState", getInstance().context, state);
            showDefToast(text, (int)ToastAndroid.LENGTH_SHORT);
        }

        public static void showBackgroundMusicState(int state)
        {
            AndroidJavaClass clasObj = new AndroidJavaClass(FullClassName);
            string text;
            text = clasObj.CallStatic<string>("getBackgroundMusicState", getInstance().context, state);
            showDefToast(text, (int)ToastAndroid.LENGTH_SHORT);
        }

        public static void MissingLeaderboard()
        {
            AndroidJavaClass clasObj = new AndroidJavaClass(FullClassName);
            string text;
            text = clasObj.CallStatic<string>("getMissingLeaderBroad", getInstance().context);
            showDefToast(text, (int)ToastAndroid.LENGTH_SHORT);
        }

        public static void MissingFacebook()
        {
            AndroidJavaClass clasObj = new AndroidJavaClass(FullClassName);
            string text;
            text = clasObj.CallStatic<string>("getMissingFacebook", getInstance().context);
            showDefToast(text, (int)ToastAndroid.LENGTH_SHORT);
        }

        /// <summary>
        /// Despite its getter-style name, this method displays the fetched text as a long red toast
        /// and returns nothing.
        /// </summary>
        public static void getDevelopmentInfo()
        {
            AndroidJavaClass clasObj = new AndroidJavaClass(FullClassName);
            string text;
            text = clasObj.CallStatic<string>("getDevelopmentInfo", getInstance().context);
            showRedToast(text, (int)ToastAndroid.LENGTH_LONG);
        }

        /// <summary>
        /// The lookup by resource key happens entirely in Java, and the resulting text is returned
        /// to the caller unchanged.
        /// </summary>
        public static string getStringValue(string resKey)
        {
            AndroidJavaClass clasObj = new AndroidJavaClass(FullClassName);
            string text;
            text = clasObj.CallStatic<string>("getStringByResKey", getInstance().context, resKey);
            return text;
        }

        /// <summary>
        /// long_toast changes only the duration. Both branches show a red toast.
        /// </summary>
        public static void showToastByStringKey(string resKey, bool long_toast)
        {
            string text = getStringValue(resKey);
            if (long_toast)
            {
                showRedToast(text, (int)ToastAndroid.LENGTH_LONG);
            }
            else
            {
                showRedToast(text, (int)ToastAndroid.LENGTH_SHORT);
            }
        }

        /// <summary>
        /// listener must be a proxy for the Java interface that showConfirmationDialog expects.
        /// This method passes the current activity rather than the cached application context,
        /// because an Android dialog needs an activity context.
        /// </summary>
        public static void showConfirmationDialog(AndroidJavaProxy listener)
        {
            AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass cls_Helper = new AndroidJavaClass(FullClassName);
            cls_Helper.CallStatic("showConfirmationDialog", currentActivity, listener);
        }
    }
}
