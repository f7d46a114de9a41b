/*
 * Extension helpers for Unity UI text and buttons, random array picks and duplicate-free Transform
 * lists.
 */
using System.Collections.Generic;
using VELDANIA.Common.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class ExtensionMethods
{
    public static bool IsNullOrEmty(this int value)
    {
        return value == 0;
    }

    /// <summary>
    /// Random.Range on ints excludes Length, so every index can be chosen. An empty array makes
    /// index 0 out of range.
    /// </summary>
    public static int GetRandomValueFromArray(this int[] values)
    {
        return values[UnityEngine.Random.Range(0, values.Length)];
    }

    /// <summary>
    /// A null text is ignored; otherwise the localized font is applied before the value.
    /// </summary>
    public static void SetString(this Text txt, string value, bool isBold = true)
    {
        if (txt == null) return;
        txt.font = LocalizeUtils.Instance.GetFont(isBold);
        txt.text = value;
    }

    /// <summary>
    /// When txt is null it is looked up by label under parent, so parent and lable are then
    /// required.
    /// </summary>
    public static void SetText(this Text txt, string value, Transform parent = null, string lable = null, bool isBold = true)
    {
        if (txt == null)
            txt = parent.GetTransformRecursive(lable).GetComponent<Text>();

        txt.font = LocalizeUtils.Instance.GetFont(isBold);
        txt.text = value;
    }

    public static void SetAction(this Button btn, UnityAction action, Transform parent = null, string lable = null)
    {
        if (btn == null)
            btn = parent.GetTransformRecursive(lable).GetComponent<Button>();
        // Clearing the listeners first means repeated calls replace the handler instead of
        // stacking it.
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(action);
    }

    public static void RemoveItem(this List<Transform> list, Transform item)
    {
        if (list.Contains(item))
        {
            list.Remove(item);
        }
    }
    /// <summary>
    /// Adds only when absent, which keeps the list free of duplicates.
    /// </summary>
    public static void AdditionItem(this List<Transform> list, Transform item)
    {
        if (!list.Contains(item))
        {
            list.Add(item);
        }
    }
}
