/*
 * Turns an image URL into a Sprite passed to a callback, caching the downloaded bytes under
 * persistentDataPath by the URL's file name. When offline it uses the cached file or nothing. When
 * online with no cache it downloads. When online with a cache it downloads again only if
 * isReadyReloadImage reports the interval has passed, and otherwise reads the cached file. A
 * single PlayerPrefs timestamp, shared by every cached image, is rewritten after each successful
 * download, and the callback runs at most once per request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;


namespace VELDANIA.Common
{
    public class LoadImageUtils : MonoBehaviour
    {
        /// <summary>
        /// 2 * 24 * 3600 = 172800 seconds between re-downloads.
        /// </summary>
        const int timeReloadImage = 2 * 24 * 3600;
        private const string KEY_LAST_TIME_SAVE_IMAGE = "last_time_save_image";
        #region Singleton
        private static LoadImageUtils _instance = null;

        /// <summary>
        /// Finds an existing component in the scene on first use, or creates one on a new
        /// GameObject; only a created instance is marked DontDestroyOnLoad.
        /// </summary>
        public static LoadImageUtils Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<LoadImageUtils>();
                    if (_instance == null)
                    {
                        GameObject obj = new GameObject();
                        obj.name = typeof(LoadImageUtils).Name;
                        _instance = obj.AddComponent<LoadImageUtils>();
                        DontDestroyOnLoad(obj);
                    }
                }

                return _instance;
            }
        }
        #endregion

        public const string FILENAME_AVATAR_PLAYER = "avatar_player.png";

        /// <summary>
        /// Needs an active component to run the coroutine; the sprite arrives later through
        /// callback, not on return, and may never arrive.
        /// </summary>
        public void loadImageFromURL(string imgURL, Action<Sprite> callback)
        {
            StartCoroutine(CorouloadImageURL(imgURL, callback));
        }

        IEnumerator CorouloadImageURL(string imgURL, Action<Sprite> callback)
        {         
            // Only the last path segment names the cache file, so two URLs ending in the same
            // segment share one file and overwrite each other.
            string filename = Path.GetFileName(imgURL);
            string localPATH = Application.persistentDataPath + "/" + filename;

            Sprite sprite_temp = null;

            bool netWorkAvailable = false;
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                netWorkAvailable = false;
            }
            else
            {
                netWorkAvailable = true;
            }

            // Check if image exist in Local
            bool isExistImageLocal = false;
            if (File.Exists(localPATH))
            {
                isExistImageLocal = true;
            }
            else
            {
                isExistImageLocal = false;
            }

            // Load from local when network is not available
            if (!netWorkAvailable)
            {
                if (isExistImageLocal)
                {
                    var bytes = File.ReadAllBytes(localPATH);
                    // The 1x1 size is only a starting value; LoadImage replaces it with the
                    // decoded image's size.
                    Texture2D tex_local = new Texture2D(1, 1);
                    tex_local.LoadImage(bytes);
                    sprite_temp = Sprite.Create(tex_local, new Rect(0, 0, tex_local.width, tex_local.height), Vector2.one / 2f);
                    callback(sprite_temp);
                }
            }
            else
            {
                if (isExistImageLocal)
                {
                    // check last time modify 
                    if (isReadyReloadImage())
                    {
                        // Once the interval has passed the image is downloaded again; if the
                        // result is empty or an error, nothing is called back and the cached file
                        // stays untouched.
                        WWW mywww = new WWW(imgURL);
                        yield return mywww;
                        if (!string.IsNullOrEmpty(mywww.text) && string.IsNullOrEmpty(mywww.error))
                        {
                            // save image to local
                            sprite_temp = Sprite.Create(mywww.texture, new Rect(0, 0, mywww.texture.width, mywww.texture.height), Vector2.one / 2f);
                            // The raw response bytes are stored, and the timestamp is updated only
                            // after the write returns.
                            File.WriteAllBytes(localPATH, mywww.bytes);
                            PlayerPrefs.SetString(KEY_LAST_TIME_SAVE_IMAGE, DateTime.Now.ToString());

                            // callback results   
                            callback(sprite_temp);
                        }
                    }
                    else
                    {
                        var bytes = File.ReadAllBytes(localPATH);
                        Texture2D tex_local = new Texture2D(1, 1);
                        tex_local.LoadImage(bytes);
                        sprite_temp = Sprite.Create(tex_local, new Rect(0, 0, tex_local.width, tex_local.height), Vector2.one / 2f);
                        callback(sprite_temp);
                    }
                }
                else
                {
                    // load image from internet
                    WWW mywww = new WWW(imgURL);
                    yield return mywww;
                    // An empty or failed response ends the coroutine without a callback and
                    // without writing to the cache.
                    if (string.IsNullOrEmpty(mywww.text) || !string.IsNullOrEmpty(mywww.error))
                    {
                        yield break;
                    }

                    // save image to local
                    sprite_temp = Sprite.Create(mywww.texture, new Rect(0, 0, mywww.texture.width, mywww.texture.height), Vector2.one / 2f);                        
                    File.WriteAllBytes(localPATH, mywww.bytes);
                    PlayerPrefs.SetString(KEY_LAST_TIME_SAVE_IMAGE, DateTime.Now.ToString());

                    // callback results
                    callback(sprite_temp);
                }
            }
        }


        private bool isReadyReloadImage()
        {
            // With no saved timestamp, a download is always treated as due.
            if (!PlayerPrefs.HasKey(KEY_LAST_TIME_SAVE_IMAGE))
            {
                return true;
            }

            DateTime currentTime = System.DateTime.Now;
            // The time is written with DateTime.Now.ToString() and read back with DateTime.Parse,
            // both using the current culture's format. Example: saved 49 hours ago gives 176400
            // seconds, which is above 172800, so it returns true; at 47 hours it returns false.
            DateTime presave = DateTime.Parse(PlayerPrefs.GetString(KEY_LAST_TIME_SAVE_IMAGE));
            if (currentTime.Subtract(presave).TotalSeconds > timeReloadImage)
            {
                return true;
            }
            return false;
        }
    }
}
