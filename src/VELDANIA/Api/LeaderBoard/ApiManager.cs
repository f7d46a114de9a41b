/*
 * Wraps the game's HTTP calls and its local PvP revenge records in a scene singleton, so that
 * coroutines can run the requests. Login, PvP and arena submits serialize a data object with
 * JsonUtility and share CorouPost. GetPlayerInfo sends a GET instead and parses a PlayerModel from
 * the reply. Each finished request is mapped by GetStatus to a single ConstantValue status before
 * its callback runs. Revenge rows are read from PlayerPrefs on first use into revengeData, and
 * every save writes the whole object back as JSON.
 */
using System;
using System.Collections;
using FenriVex.Realtime.Client;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using VELDANIA.Constant.PhotonAPI;

namespace VELDANIA.Api.LeaderBoard
{
    /// <summary>
    /// Client of the VELDANIA server: login, player info, PvP and arena results, progress upload.
    /// Every callback gets a ConstantValue status (STATUS_OK on 200). It also keeps the local
    /// revenge list (players who beat you in PvP) and loads avatar images by URL.
    /// </summary>
    public class ApiManager : MonoBehaviour
    {
        #region CLIENT SINGLETON
        private static ApiManager _instance;
        public static ApiManager Instance
        {
            get
            {
                // Lookup order is the cached field, then an ApiManager already in the scene, then
                // a new GameObject. Only the created one is marked DontDestroyOnLoad, so one found
                // in the scene is destroyed with its scene, and Unity's overloaded null check then
                // repeats the lookup.
                if (_instance == null)
                {
                    // If it does not exist, find it in the scene.
                    _instance = FindObjectOfType<ApiManager>();

                    // If still not found, create the instance.
                    if (_instance == null)
                    {
                        var go = new GameObject();
                        go.name = typeof(ApiManager).Name;
                        _instance = go.AddComponent<ApiManager>();
                        DontDestroyOnLoad(go);
                    }
                }

                return _instance;
            }
        }
        #endregion

        private const string KEY_REVENGE_DATA = "key_prefs_revenge_data";

        /// <summary>
        /// Loaded once from PlayerPrefs; PVPManager sorts this list and sets each state in place.
        /// </summary>
        private RevengePVPData revengeData;

        /// <summary>
        /// A new player id for a device that has none yet.
        /// </summary>
        public static string randomID()
        {
            // Format "N" gives 32 hex digits with no hyphens.
            return Guid.NewGuid().ToString("N");
        }

        public void DoLogin(string id, string displayName, int loginType, string avatarUrl, int avatarId, Action<int> callback)
        {
            UploadPlayerData data = new UploadPlayerData();
            data.player_id = id;
            data.login_type = loginType;
            data.player_name = displayName;
            data.avatar_url = avatarUrl;
            data.avatar_id = avatarId;
            // The callback gets only the status; the response body is never read on this path.
            StartCoroutine(CorouPost(ConstantHttpApi.ACTION_POST_LOGIN, JsonUtility.ToJson(data), callback));
        }

        public void DoSubmitPVP(string playerId, int win, int golds, int gems, int score, Action<int> callback)
        {
            UploadPVPData data = new UploadPVPData();
            data.player_id = playerId;
            data.win = win;
            data.golds = golds;
            data.gems = gems;
            data.pvp_score = score;
            StartCoroutine(CorouPost(ConstantHttpApi.ACTION_POST_PVP, JsonUtility.ToJson(data), callback));
        }

        public void DoSubmitARENA(string playerId, int score, int arenaLevel, int arenaIndex, int win, Action<int> callback)
        {
            UploadArenaData data = new UploadArenaData();
            data.player_id = playerId;
            data.arena_score = score;
            data.arena_round = arenaLevel;
            data.arena_index = arenaIndex;
            data.win = win;
            StartCoroutine(CorouPost(ConstantHttpApi.ACTION_POST_ARENA, JsonUtility.ToJson(data), callback));
        }

        /// <summary>
        /// The progress upload is the leaderboard's /TopPlayer/Upload, sent by RestfulClientTopPlayer.
        /// </summary>
        public void DoSubmitPlayerInfo(PlayerUploadModel model, Action callback, Action onError)
        {
            RestfulClientTopPlayer.Instance.PostPlayer(model, callback, onError);
        }

        public void GetPlayerInfo(string playerId, Action<int, PlayerModel> callback)
        {
            StartCoroutine(CorouGetPlayerInfo(playerId, callback));
        }
        IEnumerator CorouGetPlayerInfo(string playerId, Action<int, PlayerModel> callback)
        {
            // The URI is the domain, then the action path with playerId filled into its
            // placeholder, then the API key, joined with no separators added here.
            string uri = RemoteConfigWrapper.getDomainVeldania() + string.Format(ConstantHttpApi.ACTION_GET_PLAYER_INFO, playerId) + ConstantValue.API_KEY;
            using (UnityWebRequest www = UnityWebRequest.Get(uri))
            {
                yield return www.SendWebRequest();

                int status = GetStatus(www);
                PlayerModel player = null;
                if (status == ConstantValue.STATUS_OK)
                {
                    // player stays null on any status other than STATUS_OK, so callers must check
                    // the status before using it.
                    player = JsonUtility.FromJson<PlayerModel>(www.downloadHandler.text);
                }
                else
                {
                    Debug.Log(www.responseCode + " : " + www.error);
                }
                callback(status, player);
            }
        }

        IEnumerator CorouPost(string action, string json, Action<int> callback)
        {
            string uri = RemoteConfigWrapper.getDomainVeldania() + action + ConstantValue.API_KEY;
            // UnityWebRequest.Post with a string body form-encodes it, which is why the upload
            // handler is replaced below.
            using (UnityWebRequest www = UnityWebRequest.Post(uri, json))
            {
                Debug.Log(json);

                www.SetRequestHeader("Content-Type", "application/json");
                www.uploadHandler.contentType = "application/json";
                www.downloadHandler = new DownloadHandlerBuffer();
                // The raw handler sends the JSON as UTF-8 bytes unchanged; the Content-Type header
                // set above marks them as JSON.
                www.uploadHandler = new UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(json));

                yield return www.SendWebRequest();

                int status = GetStatus(www);
                if (status != ConstantValue.STATUS_OK)
                {
                    Debug.Log(www.responseCode + " : " + www.error);
                }
                callback(status);
            }
        }

        int GetStatus(UnityWebRequest www)
        {
            // The checks run in order. A network failure wins over an HTTP error, and a code that
            // is neither an error nor 200 falls through; for example, 204 yields
            // STATUS_UNKNOW_ERROR.
            if (www.isNetworkError)
            {
                return ConstantValue.STATUS_NETWORK_ERROR;
            }
            if (www.isHttpError)
            {
                return ConstantValue.STATUS_HTTP_ERROR;
            }
            if (www.responseCode == 200)//completed succesfully
            {
                return ConstantValue.STATUS_OK;
            }
            return ConstantValue.STATUS_UNKNOW_ERROR;
        }

        #region REVENGE
        public RevengePVPData LoadRevengeData()
        {
            if (revengeData == null)
            {
                // When the key is absent, "{}" is parsed, which leaves RevengePVPData's own field
                // initializers in place. JsonUtility does not serialize Dictionary fields, so
                // playerDict is rebuilt from listRevenge after each load and holds the same row
                // objects.
                revengeData = JsonUtility.FromJson<RevengePVPData>(PlayerPrefs.GetString(KEY_REVENGE_DATA, "{}"));
                foreach (var item in revengeData.listRevenge)
                {
                    revengeData.playerDict[item.player_id] = item;
                }
            }
            return revengeData;
        }

        public string[] getListIDRevenge()
        {
            var listRevenge = LoadRevengeData().listRevenge;
            // Ids are copied in the list's current order; an empty list gives an empty array.
            string[] ids = new string[listRevenge.Count];
            for (int i = 0; i < listRevenge.Count; i++)
            {
                ids[i] = listRevenge[i].player_id;
            }
            return ids;
        }

        /// <summary>
        /// Called after a PvP loss with the opponent: the row keeps what was lost to them. A player
        /// already listed is updated; past GameConfig.maxPlayerRevenge the oldest row goes.
        /// </summary>
        public void SavePlayerToListRevenge(VELDANIAPlayer player)
        {
            RevengePVPData data = LoadRevengeData();
            PlayerPVPData item;
            // player_id is the key in both the list and the dictionary, so a repeat opponent
            // updates their one row instead of adding another.
            if (!data.playerDict.TryGetValue(player.PlayerId, out item))
            {
                item = new PlayerPVPData();
                item.player_id = player.PlayerId;
                data.listRevenge.Add(item);
                data.playerDict.Add(item.player_id, item);
            }
            item.player_name = player.Nick;
            item.golds_lose = player.Battle.golds;
            item.gems_lose = player.Battle.gems;
            item.avatar_url = player.AvatarUrl;
            item.avatar_id = player.AvatarId;
            // The time is in Unix seconds and is what the trim below compares.
            item.epochTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();

            // At most one row is removed per save. For example, with a maximum of 5, adding a
            // sixth opponent makes the count 6, and the row with the smallest epochTime goes, at
            // whatever index it sits. The row just written carries the current time, so it is not
            // picked unless times tie.
            if (data.listRevenge.Count > GameConfig.maxPlayerRevenge)
            {
                PlayerPVPData oldest = data.listRevenge[0];
                foreach (var p in data.listRevenge)
                {
                    // The comparison is strict, so among equal times the row earliest in the list
                    // is removed.
                    if (p.epochTime < oldest.epochTime)
                    {
                        oldest = p;
                    }
                }
                data.listRevenge.Remove(oldest);
                // The list and the dictionary must stay in step, or a later load would differ from
                // the in-memory state.
                data.playerDict.Remove(oldest.player_id);
            }
            // PlayerPrefs commits the string to disk on Unity's own schedule, such as on quit,
            // because no Save call is made here.
            PlayerPrefs.SetString(KEY_REVENGE_DATA, JsonUtility.ToJson(data));
        }
        #endregion

        #region AVATAR
        public void GetSpriteFromURL(string url, Action<Sprite> callback)
        {
            StartCoroutine(CorouGetSpriteFromURL(url, callback));
        }

        /// <summary>
        /// Sets the downloaded sprite on img, then calls back.
        /// </summary>
        public void GetSpriteFromURL2(Image img, string url, Action<Sprite> callback)
        {
            StartCoroutine(CorouGetSpriteFromURL(url, sprite =>
            {
                // If the download fails, neither line runs, so img keeps its previous sprite.
                img.sprite = sprite;
                callback(sprite);
            }));
        }

        /// <summary>
        /// As LoadImageUtils: a failed or empty download calls nothing back.
        /// </summary>
        IEnumerator CorouGetSpriteFromURL(string url, Action<Sprite> callback)
        {
            // Yielding the WWW object suspends the coroutine until the download finishes or fails.
            WWW mywww = new WWW(url);
            yield return mywww;
            if (!string.IsNullOrEmpty(mywww.error) || mywww.bytes.Length == 0)
            {
                Debug.Log(url + " : " + mywww.error);
                yield break;
            }
            Texture2D tex = mywww.texture;
            // The sprite spans the whole texture, with its pivot at the centre (0.5, 0.5).
            callback(Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one / 2f));
        }
        #endregion
    }
}
