// Stand-in for the game's REST server (the JSON bodies: the game's model classes, field for field)
using System.Collections.Generic;

namespace RestServer
{
    // Answer of GetPlayerInfo, getrankby, PostLogin, PostPvPInfo, PostArenaInfo; the rows of the lists.
    // As the game's PlayerModel (PlayerModel.cs); a string never sent is "", as JsonUtility writes it.
    public class PlayerModel
    {
        public int position;
        public string player_id = "";
        public string player_name = "";
        public string current_main_ship = "";
        public string current_tiny_ship = "";
        public string all_active_main_ships = "";
        public string all_active_tiny_ships = "";
        public int score_campaign;
        public int star_campaign;
        public int golds;
        public int gems;
        public string created_time = "";
        public string updated_time = "";
        public int endless_score_weekly;
        public int boss_score_weekly;
        public int current_level;
        public int rewarded_gem_boss_weekly;
        public int rewarded_gem_endless_weekly;
        public string avatar_url = "";
        public int avatar_id;
        public int pvp_rank;
        public int pvp_score;

        public PlayerModel Copy()
        {
            return (PlayerModel)MemberwiseClone();
        }
    }

    // Body of Upload (PlayerModel.cs).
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

    // Answer of getorderby2 and GetTopWeeklyWinerBy (PlayerModel.cs).
    public class ListTopPlayerModel
    {
        public List<PlayerModel> top_ten;
        public PlayerModel my_rank;
    }

    // Body of PostLogin (VELDANIA/Api/LeaderBoard/ModelClass.cs).
    public class UploadPlayerData
    {
        public string player_id;
        public int login_type;
        public string player_name;
        public string avatar_url;
        public int avatar_id;
    }

    // Body of PostPvPInfo (ModelClass.cs).
    public class UploadPVPData
    {
        public string player_id;
        public int win;
        public int golds;
        public int gems;
        public int pvp_score;
    }

    // Body of PostArenaInfo (ModelClass.cs).
    public class UploadArenaData
    {
        public string player_id;
        public int arena_score;
        public int arena_round;
        public int arena_index;
        public int win;
    }

    // Body of ClaimIfWeeklyWinner (TopPlayerModel.cs: UploadTopScoreEndless / UploadTopScoreBossmode).
    public class UploadTopScore
    {
        public string player_id;
        public string colName;
    }

    // One stored player: the record the game reads, and what the server keeps beside it.
    public class PlayerRecord
    {
        public PlayerModel player;
        public int login_type;
        public int pvp_win;
        public int pvp_lose;
        public int arena_score;
        public int arena_index;
        public int arena_round;
        public int arena_win;
        public int arena_lose;
    }
}
