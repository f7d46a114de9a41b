/*
 * On the first Start in a process, asks AppRate to schedule a notification, and a static flag
 * makes every later instance skip that call.
 */
using System;
using UnityAndroid.UtilLib;
using UnityEngine;
using Random = UnityEngine.Random;

public class NotificationManager : MonoBehaviour
{
    public static bool firstplay = true;
    public static readonly int HOUR_8 =  8;
    public static readonly int HOUR_11 = 11;

    public static readonly int HOUR_17 = 17;
    public static readonly int HOUR_20 = 20;

    void Start()
    {
        if (firstplay)
        {
            setNotificationIOS();
            // The flag is static, so it stays cleared across scene reloads for the rest of the
            // process.
            firstplay = false;
        }
    }

    private void setNotificationIOS()
    {
        AppRate.ScheduleNotification();
    }

    private static void setupIOSAlarm(int hourOfDay)
    {
    }
}
