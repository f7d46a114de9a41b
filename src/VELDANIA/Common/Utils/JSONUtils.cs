/*
 * Serializable key and value string pairs in an array container, for localization data.
 */
using System;
using UnityEngine;

namespace VELDANIA.Common.Utils
{
    [Serializable]
    public class LocalizationItem
    {
        public string key;
        public string value;
    }

    [Serializable]
    public class LocalizationData
    {
        public LocalizationItem[] items;
    }    
}
