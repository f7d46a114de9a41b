/*
 * Static wrapper that passes any object straight to Unity's Debug.Log.
 */
using UnityEngine;

public class MyLog
{
    public static void Log (object _mess)
    {
        Debug.Log (_mess);
    }
}
