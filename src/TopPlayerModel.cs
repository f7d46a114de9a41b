/*
 * Weekly reward claim bodies whose colName defaults to the ranked column, so callers only set
 * player_id.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

[Serializable]
public class UploadTopScoreEndless
{
    public string player_id;
    public string colName = "endless_score_weekly";
}

[Serializable]
public class UploadTopScoreBossmode
{
    public string player_id;
    public string colName = "boss_score_weekly";
}
