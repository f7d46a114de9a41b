/*
 * Serializable JSON shapes for the leaderboard service: PlayerModel is a full player row read
 * back, PlayerUploadModel is the smaller set of fields a client sends, and ListTopPlayerModel
 * holds a ranked list plus the caller's own row. JsonUtility matches JSON keys to field names
 * exactly, so renaming any field breaks that mapping.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

[Serializable]
public class PlayerModel
{
    public int position;
    public string player_id;
    public string player_name;
    public string current_main_ship;
    public string current_tiny_ship;
    public string all_active_main_ships;
    public string all_active_tiny_ships;
    public int score_campaign;
    public int star_campaign;
    public int golds;
    public int gems;
    public string created_time;
    public string updated_time;
    public int endless_score_weekly;
    public int boss_score_weekly;
    public int current_level;
    public int rewarded_gem_boss_weekly;
    public int rewarded_gem_endless_weekly;
    public string avatar_url;
    public int avatar_id;
    public int pvp_rank;
    public int pvp_score;

}

[Serializable]
public class PlayerUploadModel
{
    public string player_id;
    public string player_name;
    public int score_campaign;
    public int star_campaign;
    public int golds;
    public int gems;
    public int endless_score_weekly;
    public int boss_score_weekly;
    public int current_level;
    public string current_main_ship;
    public string current_tiny_ship;
    public string all_active_main_ships;
    public string all_active_tiny_ships;
    public string avatar_url;
    public int avatar_id;
}
[Serializable]
public class ListTopPlayerModel
{
    /// <summary>
    /// GetTopCampaign and the weekly calls fill this from an object the server returns, while
    /// GetTopPlayerOrderBy fills it by wrapping a bare array under this key.
    /// </summary>
    public List<PlayerModel> top_ten;
    public PlayerModel my_rank;
}
