// Stand-in for the game's REST server (the /TopPlayer/... API that ApiManager and RestfulClientTopPlayer call)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace RestServer
{
    // Serves http://127.0.0.1:<port>/TopPlayer/<action>/<args...>/<api key> on one thread, a request
    // at a time. The last path segment is the API key; it is not checked. Players are kept by id in
    // memory and written to the data file after each change.
    public class TopPlayerServer
    {
        // Players that count as weekly winners (the lists' "top_ten").
        const int WEEKLY_WINNERS = 10;

        readonly string dataPath;
        readonly Dictionary<string, PlayerRecord> players = new Dictionary<string, PlayerRecord>();
        HttpListener listener;
        Thread thread;

        public TopPlayerServer(string dataPath)
        {
            this.dataPath = dataPath;
        }

        public void Start(int port)
        {
            if (File.Exists(dataPath))
            {
                foreach (PlayerRecord record in JsonConvert.DeserializeObject<List<PlayerRecord>>(File.ReadAllText(dataPath)))
                {
                    players[record.player.player_id] = record;
                }
            }
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            thread = new Thread(Serve);
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            listener.Close();
            thread.Join();
        }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }
                Handle(context);
            }
        }

        class Reply
        {
            public int status;
            public object body;

            public Reply(int status, object body)
            {
                this.status = status;
                this.body = body;
            }
        }

        void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string body;
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            string[] segments = request.Url.AbsolutePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < segments.Length; i++)
            {
                segments[i] = Uri.UnescapeDataString(segments[i]);
            }

            Reply reply;
            try
            {
                reply = Route(request.HttpMethod, segments, body);
            }
            catch (Exception e) when (e is JsonException || e is FormatException || e is IndexOutOfRangeException)
            {
                reply = new Reply(400, e.Message);
            }
            catch (Exception e)
            {
                reply = new Reply(500, e.Message);
            }
            Console.WriteLine("{0} {1} -> {2}", request.HttpMethod, request.Url.AbsolutePath, reply.status);

            HttpListenerResponse response = context.Response;
            response.StatusCode = reply.status;
            byte[] data = new byte[0];
            if (reply.body is string)
            {
                response.ContentType = "text/plain; charset=utf-8";
                data = Encoding.UTF8.GetBytes((string)reply.body);
            }
            else if (reply.body != null)
            {
                response.ContentType = "application/json; charset=utf-8";
                data = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(reply.body));
            }
            response.ContentLength64 = data.Length;
            response.OutputStream.Write(data, 0, data.Length);
            response.Close();
        }

        Reply Route(string method, string[] segments, string body)
        {
            if (segments.Length < 2 || segments[0] != "TopPlayer")
            {
                return new Reply(404, "no such path");
            }
            string[] args = segments.Skip(2).ToArray();
            switch (method + " " + segments[1])
            {
                case "POST PostLogin":
                    return PostLogin(Read<UploadPlayerData>(body));
                case "GET GetPlayerInfo":
                    return GetPlayerInfo(args[0]);
                case "POST PostPvPInfo":
                    return PostPvPInfo(Read<UploadPVPData>(body));
                case "POST PostArenaInfo":
                    return PostArenaInfo(Read<UploadArenaData>(body));
                case "POST Upload":
                    return Upload(Read<PlayerUploadModel>(body));
                case "POST ClaimIfWeeklyWinner":
                    return ClaimIfWeeklyWinner(Read<UploadTopScore>(body));
                case "DELETE delete":
                    return Delete(args[0]);
                case "GET getorderby":
                    return GetOrderBy(args[0], int.Parse(args[1]));
                case "GET getorderby2":
                case "GET GetTopWeeklyWinerBy":
                    return GetTopAndMyRank(args[0], int.Parse(args[1]), args[2]);
                case "GET getrankby":
                    return GetRankBy(args[0], args[1]);
            }
            return new Reply(404, "no such action");
        }

        #region ACTIONS
        Reply PostLogin(UploadPlayerData data)
        {
            if (string.IsNullOrEmpty(data.player_id))
            {
                return new Reply(400, "player_id missing");
            }
            PlayerRecord record = Upsert(data.player_id);
            record.login_type = data.login_type;
            record.player.player_name = data.player_name;
            record.player.avatar_url = data.avatar_url;
            record.player.avatar_id = data.avatar_id;
            Save();
            return new Reply(200, record.player);
        }

        Reply GetPlayerInfo(string playerId)
        {
            PlayerRecord record;
            if (!players.TryGetValue(playerId, out record))
            {
                return new Reply(404, "no such player");
            }
            return new Reply(200, record.player);
        }

        // golds and gems are the player's balance; pvp_score is added to the total.
        Reply PostPvPInfo(UploadPVPData data)
        {
            if (string.IsNullOrEmpty(data.player_id))
            {
                return new Reply(400, "player_id missing");
            }
            PlayerRecord record = Upsert(data.player_id);
            record.player.golds = data.golds;
            record.player.gems = data.gems;
            record.player.pvp_score += data.pvp_score;
            if (data.win == 1)
            {
                record.pvp_win++;
            }
            else
            {
                record.pvp_lose++;
            }
            Save();
            return new Reply(200, record.player);
        }

        // arena_score is added to the total; index and round are those of the last match.
        Reply PostArenaInfo(UploadArenaData data)
        {
            if (string.IsNullOrEmpty(data.player_id))
            {
                return new Reply(400, "player_id missing");
            }
            PlayerRecord record = Upsert(data.player_id);
            record.arena_score += data.arena_score;
            record.arena_index = data.arena_index;
            record.arena_round = data.arena_round;
            if (data.win == 1)
            {
                record.arena_win++;
            }
            else
            {
                record.arena_lose++;
            }
            Save();
            return new Reply(200, record.player);
        }

        // The game sends the endless and boss-event scores gathered since its last successful upload
        // (and 0 from other modes), so they are added to the week's; everything else replaces.
        Reply Upload(PlayerUploadModel data)
        {
            if (string.IsNullOrEmpty(data.player_id))
            {
                return new Reply(400, "player_id missing");
            }
            PlayerRecord record = Upsert(data.player_id);
            PlayerModel p = record.player;
            p.player_name = data.player_name;
            p.score_campaign = data.score_campaign;
            p.star_campaign = data.star_campaign;
            p.golds = data.golds;
            p.gems = data.gems;
            p.endless_score_weekly += data.endless_score_weekly;
            p.boss_score_weekly += data.boss_score_weekly;
            p.current_level = data.current_level;
            p.current_main_ship = data.current_main_ship;
            p.current_tiny_ship = data.current_tiny_ship;
            p.all_active_main_ships = data.all_active_main_ships;
            p.all_active_tiny_ships = data.all_active_tiny_ships;
            p.avatar_url = data.avatar_url;
            p.avatar_id = data.avatar_id;
            Save();
            return new Reply(200, p);
        }

        // A player among the first WEEKLY_WINNERS of the week's column, with a score, claims once:
        // the column's rewarded_gem_* flag turns 1.
        Reply ClaimIfWeeklyWinner(UploadTopScore data)
        {
            if (data.colName != "endless_score_weekly" && data.colName != "boss_score_weekly")
            {
                return new Reply(400, "colName must be endless_score_weekly or boss_score_weekly");
            }
            PlayerRecord record;
            if (data.player_id == null || !players.TryGetValue(data.player_id, out record))
            {
                return new Reply(404, "no such player");
            }
            PlayerModel p = record.player;
            bool endless = data.colName == "endless_score_weekly";
            int score = endless ? p.endless_score_weekly : p.boss_score_weekly;
            int index = Sorted(data.colName).IndexOf(p);
            if (score <= 0 || index >= WEEKLY_WINNERS)
            {
                return new Reply(404, "not a weekly winner");
            }
            if ((endless ? p.rewarded_gem_endless_weekly : p.rewarded_gem_boss_weekly) != 0)
            {
                return new Reply(409, "already claimed");
            }
            if (endless)
            {
                p.rewarded_gem_endless_weekly = 1;
            }
            else
            {
                p.rewarded_gem_boss_weekly = 1;
            }
            Save();
            return new Reply(200, p);
        }

        Reply Delete(string playerId)
        {
            if (!players.Remove(playerId))
            {
                return new Reply(404, "no such player");
            }
            Save();
            return new Reply(204, null);
        }

        // A bare JSON array of the first count players.
        Reply GetOrderBy(string column, int count)
        {
            List<PlayerModel> sorted = Sorted(column);
            if (sorted == null)
            {
                return new Reply(400, "no such column");
            }
            return new Reply(200, Top(sorted, count));
        }

        Reply GetTopAndMyRank(string column, int count, string playerId)
        {
            List<PlayerModel> sorted = Sorted(column);
            if (sorted == null)
            {
                return new Reply(400, "no such column");
            }
            ListTopPlayerModel list = new ListTopPlayerModel();
            list.top_ten = Top(sorted, count);
            list.my_rank = RankOf(sorted, playerId);
            return new Reply(200, list);
        }

        Reply GetRankBy(string column, string playerId)
        {
            List<PlayerModel> sorted = Sorted(column);
            if (sorted == null)
            {
                return new Reply(400, "no such column");
            }
            PlayerModel rank = RankOf(sorted, playerId);
            if (rank == null)
            {
                return new Reply(404, "no such player");
            }
            return new Reply(200, rank);
        }
        #endregion

        #region HELPERS
        static T Read<T>(string body)
        {
            T data = JsonConvert.DeserializeObject<T>(body);
            if (data == null)
            {
                throw new JsonException("no JSON body");
            }
            return data;
        }

        PlayerRecord Upsert(string playerId)
        {
            string now = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");
            PlayerRecord record;
            if (!players.TryGetValue(playerId, out record))
            {
                record = new PlayerRecord();
                record.player = new PlayerModel();
                record.player.player_id = playerId;
                record.player.created_time = now;
                players[playerId] = record;
            }
            record.player.updated_time = now;
            return record;
        }

        // Players in the column's order: names and ids A to Z, pvp_rank 1 first, every other column
        // (times too) highest first; equal values by player id.
        List<PlayerModel> Sorted(string column)
        {
            Func<PlayerModel, PlayerModel, int> compare;
            switch (column)
            {
                case "player_id": compare = (a, b) => 0; break;
                case "player_name": compare = (a, b) => string.CompareOrdinal(a.player_name, b.player_name); break;
                case "pvp_rank": compare = (a, b) => a.pvp_rank.CompareTo(b.pvp_rank); break;
                case "score_campaign": compare = (a, b) => b.score_campaign.CompareTo(a.score_campaign); break;
                case "star_campaign": compare = (a, b) => b.star_campaign.CompareTo(a.star_campaign); break;
                case "golds": compare = (a, b) => b.golds.CompareTo(a.golds); break;
                case "gems": compare = (a, b) => b.gems.CompareTo(a.gems); break;
                case "created_time": compare = (a, b) => string.CompareOrdinal(b.created_time, a.created_time); break;
                case "update_time": compare = (a, b) => string.CompareOrdinal(b.updated_time, a.updated_time); break;
                case "endless_score_weekly": compare = (a, b) => b.endless_score_weekly.CompareTo(a.endless_score_weekly); break;
                case "boss_score_weekly": compare = (a, b) => b.boss_score_weekly.CompareTo(a.boss_score_weekly); break;
                case "pvp_score": compare = (a, b) => b.pvp_score.CompareTo(a.pvp_score); break;
                default: return null;
            }
            List<PlayerModel> sorted = players.Values.Select(r => r.player).ToList();
            sorted.Sort((a, b) =>
            {
                int c = compare(a, b);
                return c != 0 ? c : string.CompareOrdinal(a.player_id, b.player_id);
            });
            return sorted;
        }

        // Copies of the first count players, with their position (1 first).
        static List<PlayerModel> Top(List<PlayerModel> sorted, int count)
        {
            List<PlayerModel> top = new List<PlayerModel>();
            for (int i = 0; i < sorted.Count && i < count; i++)
            {
                PlayerModel p = sorted[i].Copy();
                p.position = i + 1;
                top.Add(p);
            }
            return top;
        }

        static PlayerModel RankOf(List<PlayerModel> sorted, string playerId)
        {
            int index = sorted.FindIndex(p => p.player_id == playerId);
            if (index < 0)
            {
                return null;
            }
            PlayerModel rank = sorted[index].Copy();
            rank.position = index + 1;
            return rank;
        }

        // pvp_rank is the place by pvp_score, 1 the highest; equal scores share a place.
        void Save()
        {
            List<PlayerModel> byScore = Sorted("pvp_score");
            for (int i = 0; i < byScore.Count; i++)
            {
                bool tie = i > 0 && byScore[i].pvp_score == byScore[i - 1].pvp_score;
                byScore[i].pvp_rank = tie ? byScore[i - 1].pvp_rank : i + 1;
            }
            File.WriteAllText(dataPath, JsonConvert.SerializeObject(players.Values, Formatting.Indented));
        }
        #endregion
    }
}
