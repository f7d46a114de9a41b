/*
 * Client for a remote leaderboard service. Each public method starts a coroutine on one shared
 * component, which builds a URL from the remote-config domain, a route, path parameters and a
 * trailing apikey, sends one UnityWebRequest, and parses the JSON reply with JsonUtility into the
 * models from PlayerModel.cs. Reads return ListTopPlayerModel or PlayerModel through a callback,
 * and writes post JSON built from PlayerUploadModel or the claim models. Success means status 200,
 * or 204 for delete. Network and HTTP errors are only logged, and only PostPlayer reports failure
 * to its caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class RestfulClientTopPlayer : MonoBehaviour
{
    #region CLIENT SINGLETON
    private static RestfulClientTopPlayer _instance;
    /// <summary>
    /// Resolves the instance lazily: first any component already in the scene, otherwise a new
    /// GameObject named after the class. Only an object created here is marked DontDestroyOnLoad,
    /// so an instance placed in a scene lives and dies with that scene, and its running requests
    /// stop with it.
    /// </summary>
    public static RestfulClientTopPlayer Instance
    {
        get
        {
            if (_instance == null)
            {
                // If it does not exist, find it in the scene.
                _instance = FindObjectOfType<RestfulClientTopPlayer>();

                // If still not found, create the instance.
                if (_instance == null)
                {
                    var go = new GameObject();
                    go.name = typeof(RestfulClientTopPlayer).Name;
                    _instance = go.AddComponent<RestfulClientTopPlayer>();
                    DontDestroyOnLoad(go);
                }
            }

            return _instance;
        }
    }
    #endregion

    /// <summary>
    /// Appended as the last path segment of every route; the routes that log their URL swap it for
    /// *** first.
    /// </summary>
    static string apikey = "YOUR_API_KEY";

    /// <summary>
    /// Gives Callback the top count rows sorted by the chosen column; on any failure nothing is
    /// called back.
    /// </summary>
    public void GetTopPlayerOrderBy(TopPlayerColumns columnName, int count, Action<ListTopPlayerModel> Callback)
    {
        StartCoroutine(CorouTimeGetOrDerBy(columnName, count, Callback));
    }
    IEnumerator CorouTimeGetOrDerBy(TopPlayerColumns columnName, int count, Action<ListTopPlayerModel> Callback)
    {
        string str_column = EnumTopPlayerConvertToString(columnName);

        string uri = RemoteConfigWrapper.getDomainVeldania() + "/TopPlayer/getorderby/" + str_column + "/" + count + "/" + apikey;
        using (UnityWebRequest www = UnityWebRequest.Get(uri))
        {
            yield return www.SendWebRequest();

            // isHttpError covers codes of 400 and up; any other code that is not 200, such as a
            // 3xx, falls through to the last branch and is only logged.
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else if (www.responseCode == 200)//completed succesfully
            {
                ListTopPlayerModel test = new ListTopPlayerModel();
                // This route replies with a bare JSON array, which JsonUtility cannot parse at top
                // level, so the text is wrapped as {"top_ten": [...]}; my_rank is not present in
                // that JSON.
                test = JsonUtility.FromJson<ListTopPlayerModel>("{ \"top_ten\": " + www.downloadHandler.text + " }");

                Callback.Invoke(test);
            }
            else
            {
                Debug.Log(www.responseCode + " : " + www.downloadHandler.text);
            }
        }
    }

    /// <summary>
    /// Fetches the single PlayerModel row for player_id, ranked by the given column.
    /// </summary>
    public void GetMyRank(TopPlayerColumns columnName, string player_id, Action<PlayerModel> Callback)
    {
        StartCoroutine(CorouTimeGetMyRank(columnName, player_id, Callback));
    }
    IEnumerator CorouTimeGetMyRank(TopPlayerColumns columnName, string player_id, Action<PlayerModel> Callback)
    {
        string str_column = EnumTopPlayerConvertToString(columnName);

        string uri = RemoteConfigWrapper.getDomainVeldania() + "/TopPlayer/getrankby/" + str_column + "/" + player_id + "/" + apikey;
        Debug.Log("aaaaaaaaaaaaaaaaaaaaaaaaa" + uri.Replace(apikey, "***"));
        using (UnityWebRequest www = UnityWebRequest.Get(uri))
        {
            yield return www.SendWebRequest();
            Debug.Log("bbbbbbbbbbbbbbbbb");

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else if (www.responseCode == 200)//completed succesfully
            {
                PlayerModel player = new PlayerModel();

                // The reply is one object parsed directly; keys missing from it leave those fields
                // at their defaults, such as 0 or null.
                player = JsonUtility.FromJson<PlayerModel>(www.downloadHandler.text);
                Debug.LogFormat("starplayer{0}", player.star_campaign);
                Debug.LogFormat("scoreplayer{0}", player.score_campaign);
                Callback.Invoke(player);
            }
            else
            {
                Debug.Log(www.responseCode + " : " + www.downloadHandler.text);
            }
        }
    }

    /// <summary>
    /// Uploads the player's stats. Callback runs on 200, submitfailed runs on an error or any other
    /// status, and either one may be null.
    /// </summary>
    public void PostPlayer(PlayerUploadModel player, Action Callback, Action submitfailed)
    {
        StartCoroutine(CorouTimePostPlayer(player, Callback, submitfailed));
    }
    IEnumerator CorouTimePostPlayer(PlayerUploadModel player, Action Callback, Action submitfailed)
    {
        string jsonPlayer = JsonUtility.ToJson(player);
        Debug.Log("zzzzzzzzzzz"+player.boss_score_weekly);

        string uri = RemoteConfigWrapper.getDomainVeldania() + "/TopPlayer/Upload/" + apikey;
        // Post(uri, string) would form-encode the string; the JSON header and the raw UTF-8 upload
        // handler set below make the body exactly the JSON text. A buffer download handler keeps
        // downloadHandler.text readable in the error branch.
        using (UnityWebRequest www = UnityWebRequest.Post(uri, jsonPlayer))
        {
            Debug.Log(jsonPlayer);
            Debug.Log(player.player_id);

            www.SetRequestHeader("Content-Type", "application/json");
            www.uploadHandler.contentType = "application/json";
            www.downloadHandler = new DownloadHandlerBuffer();
            www.uploadHandler = new UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(jsonPlayer));

            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.responseCode + " : " + www.error);
                if (submitfailed != null)
                {
                    submitfailed.Invoke();
                }
            }
            else if (www.responseCode == 200)//completed succesfully
            {
                Debug.Log(("upload complete!"));
                Debug.Log(player.player_id);
                if (Callback != null)
                {
                    Callback.Invoke();
                }
            }
            else
            {
                if (submitfailed != null)
                {
                    submitfailed.Invoke();
                }

                Debug.Log(www.responseCode + " : " + www.downloadHandler.text);

            }
        }
    }


    /// <summary>
    /// The body carries player_id and colName endless_score_weekly. The boss variant differs only
    /// in colName, and both post to the same ClaimIfWeeklyWinner route.
    /// </summary>
    public void PostTopEndlessClaimReward(string myId, Action Callback)
    {
        UploadTopScoreEndless upload = new UploadTopScoreEndless();
        upload.player_id = myId;
        string jsonPlayer = JsonUtility.ToJson(upload);
        StartCoroutine(CorouTinePostTopPlayer(jsonPlayer, Callback));
    }

    /// <summary>
    /// Same as the endless claim, but colName is boss_score_weekly.
    /// </summary>
    public void PostTopBossModeClaimReward(string myId, Action Callback)
    {
        UploadTopScoreBossmode upload = new UploadTopScoreBossmode();
        upload.player_id = myId;
        string jsonPlayer = JsonUtility.ToJson(upload);
        StartCoroutine(CorouTinePostTopPlayer(jsonPlayer, Callback));
    }

    /// <summary>
    /// Shared sender for both claim methods: it posts the prepared JSON as raw UTF-8, runs Callback
    /// only on 200, and only logs failures.
    /// </summary>
    IEnumerator CorouTinePostTopPlayer(string jsonPlayer, Action Callback)
    {
        string uri = RemoteConfigWrapper.getDomainVeldania() + "/TopPlayer/ClaimIfWeeklyWinner/" + apikey;
        using (UnityWebRequest www = UnityWebRequest.Post(uri, jsonPlayer))
        {
            Debug.Log(jsonPlayer);

            www.SetRequestHeader("Content-Type", "application/json");
            www.uploadHandler.contentType = "application/json";
            www.downloadHandler = new DownloadHandlerBuffer();
            www.uploadHandler = new UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(jsonPlayer));

            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.responseCode + " : " + www.error);
            }
            else if (www.responseCode == 200)//completed succesfully
            {
                Debug.Log(("upload top complete!"));
                Callback.Invoke();
            }
            else
            {
                Debug.Log(www.responseCode + " : " + www.downloadHandler.text);

            }
        }
    }

    /// <summary>
    /// The server reports success with 204 No Content, so a 200 reply lands in the last branch and
    /// Callback does not run.
    /// </summary>
    public void DeletePlayer(string player_id, Action Callback)
    {
        StartCoroutine(CorouTimeDeletePlayer(player_id, Callback));
    }
    IEnumerator CorouTimeDeletePlayer(string player_id, Action Callback)
    {
        string uri = RemoteConfigWrapper.getDomainVeldania() + "/TopPlayer/delete/" + player_id + "/" + apikey;
        using (UnityWebRequest www = UnityWebRequest.Delete(uri))
        {
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else if (www.responseCode == 204)//completed succesfully
            {
                Debug.Log(("Delete complete!"));
                Callback.Invoke();
            }
            else
            {
                Debug.Log(www.responseCode + " : " + www.downloadHandler.text);
            }
        }
    }

    #region HELPER
    /// <summary>
    /// Maps enum members to column names used in URL paths. Any unlisted value returns null, which
    /// concatenation turns into an empty segment, for example .../getorderby//10/ followed by the
    /// key.
    /// </summary>
    string EnumTopPlayerConvertToString(TopPlayerColumns colum)
    {
        switch (colum)
        {
            case TopPlayerColumns.PLAYER_ID:
                return "player_id";
            case TopPlayerColumns.PLAYER_NAME:
                return "player_name";
            case TopPlayerColumns.SCORE_CAMPAIGN:
                return "score_campaign";
            case TopPlayerColumns.STAR_CAMPAIGN:
                return "star_campaign";
            case TopPlayerColumns.GOLDS:
                return "golds";
            case TopPlayerColumns.GEMS:
                return "gems";
            case TopPlayerColumns.CREATED_TIME:
                return "created_time";
            case TopPlayerColumns.UPDATE_TIME:
                return "update_time";
            case TopPlayerColumns.PVP_RANK:
                return "pvp_rank";
        }
        return null;
    }
    #endregion

    /// <summary>
    /// Unlike GetTopPlayerOrderBy, this sends myID in the path and expects the reply to already be
    /// an object with top_ten and my_rank keys, so it is parsed without wrapping.
    /// </summary>
    public void GetTopCampaign(TopPlayerColumns columnName, int count, string myID, Action<ListTopPlayerModel> Callback)
    {
        StartCoroutine(CorouTimeGetOrDerBy2(columnName, count, myID, Callback));
    }
    IEnumerator CorouTimeGetOrDerBy2(TopPlayerColumns columnName, int count, string myID, Action<ListTopPlayerModel> Callback)
    {
        string str_column = EnumTopPlayerConvertToString(columnName);

        string uri = RemoteConfigWrapper.getDomainVeldania() + "/TopPlayer/getorderby2/" + str_column + "/" + count + "/"+myID+"/" + apikey;
        Debug.Log(uri.Replace(apikey, "***"));
        using (UnityWebRequest www = UnityWebRequest.Get(uri))
        {
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else if (www.responseCode == 200)//completed succesfully
            {
                ListTopPlayerModel test = new ListTopPlayerModel();


                test = JsonUtility.FromJson<ListTopPlayerModel>(www.downloadHandler.text);

                Callback.Invoke(test);
            }
            else
            {
                Debug.Log(www.responseCode + " : " + www.downloadHandler.text);
            }
        }
    }

    /// <summary>
    /// Weekly endless ranking. The column endless_score_weekly is fixed in the route and matches
    /// the colName in UploadTopScoreEndless; the reply is parsed as ListTopPlayerModel.
    /// </summary>
    IEnumerator CoroutineGetTopEndless(string myID, int count, Action<ListTopPlayerModel> Callback)
    {
        string uri = RemoteConfigWrapper.getDomainVeldania() + "/TopPlayer/GetTopWeeklyWinerBy/endless_score_weekly/" + count + "/" + myID + "/" + apikey;
        Debug.Log(uri.Replace(apikey, "***"));
        using (UnityWebRequest www = UnityWebRequest.Get(uri))
        {
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else if (www.responseCode == 200)//completed succesfully
            {
                ListTopPlayerModel test = new ListTopPlayerModel();

                test = JsonUtility.FromJson<ListTopPlayerModel>(www.downloadHandler.text);

                Callback.Invoke(test);
            }
            else
            {
                Debug.Log(www.responseCode + " : " + www.downloadHandler.text);
            }
        }
    }

    /// <summary>
    /// Starts the weekly endless fetch; nothing is called back on failure.
    /// </summary>
    public void GetTopEndless(string myID, int count, Action<ListTopPlayerModel> Callback)
    {
        StartCoroutine(CoroutineGetTopEndless(myID, count, Callback));
    }

    /// <summary>
    /// Same as the endless fetch, but ranked by boss_score_weekly.
    /// </summary>
    IEnumerator CoroutineGetTopBossMode(string myID, int count, Action<ListTopPlayerModel> Callback)
    {
        string uri = RemoteConfigWrapper.getDomainVeldania() + "/TopPlayer/GetTopWeeklyWinerBy/boss_score_weekly/" + count + "/" + myID + "/" + apikey;
        Debug.Log(uri.Replace(apikey, "***"));
        using (UnityWebRequest www = UnityWebRequest.Get(uri))
        {
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else if (www.responseCode == 200)//completed succesfully
            {
                ListTopPlayerModel test = new ListTopPlayerModel();

                test = JsonUtility.FromJson<ListTopPlayerModel>(www.downloadHandler.text);

                Callback.Invoke(test);
            }
            else
            {
                Debug.Log(www.responseCode + " : " + www.downloadHandler.text);
            }
        }
    }

    /// <summary>
    /// Starts the weekly boss-mode fetch; nothing is called back on failure.
    /// </summary>
    public void GetTopBossMode(string myID, int count, Action<ListTopPlayerModel> Callback)
    {
        StartCoroutine(CoroutineGetTopBossMode(myID, count, Callback));
    }
}
