// Stand-in for the game's own web service (high scores, bug reports, frontiers): a small HTTP server on 127.0.0.1, started by the first program process that calls it and finds none.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServices
{
    public static class GameServiceServer
    {
        /// <summary>The port the service listens on: GAME_SERVICE_PORT, default 4540. The game's settings point at it.</summary>
        public static int Port => int.TryParse(Environment.GetEnvironmentVariable("GAME_SERVICE_PORT"), out int port) ? port : 4540;

        class Score
        {
            public DateTime created;
            public string scenarioId, playerId, playerName, player2Id, player2Name;
            public long score;
            public byte[] scoreData;
        }

        static readonly object gate = new object();
        static readonly List<Score> scores = new List<Score>();
        static readonly List<JObject> bugReports = new List<JObject>();
        static readonly Dictionary<string, byte[]> bugReportZips = new Dictionary<string, byte[]>();
        static WebApplication app;

        /// <summary>Starts the service in this process when a request goes to its address and none answers there.</summary>
        public static void EnsureFor(Uri uri)
        {
            if (uri == null || !IPAddress.TryParse(uri.Host, out IPAddress ip) || !IPAddress.IsLoopback(ip) || uri.Port != Port) return;
            lock (gate)
            {
                if (app != null || IsAnswered()) return;
                try
                {
                    WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
                    builder.Logging.ClearProviders();
                    builder.WebHost.UseUrls("http://127.0.0.1:" + Port);
                    WebApplication web = builder.Build();
                    Map(web);
                    web.StartAsync().GetAwaiter().GetResult();
                    app = web;
                }
                catch (IOException)
                {
                    // Another process is the service.
                }
            }
        }

        static bool IsAnswered()
        {
            try
            {
                using TcpClient client = new TcpClient();
                client.Connect(IPAddress.Loopback, Port);
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        static void Map(WebApplication web)
        {
            web.MapPost("/submit_score", async (HttpRequest request) => Json(SubmitScore(await request.ReadFormAsync())));
            web.MapGet("/scores/", (string scenarioID, int? limit, int? offset) => Json(ScenarioScores(scenarioID, offset ?? 0, limit ?? 100)));
            web.MapGet("/scores_player/", (string playerID) => Json(PlayerScores(playerID)));
            web.MapPost("/bug_reports", async (HttpRequest request) => AddBugReport(await request.ReadFormAsync()));
            web.MapGet("/bug_reports", () => { lock (gate) return Json(new JObject { ["results"] = new JArray(bugReports) }); });
            web.MapGet("/bug_reports/{file}", (string file) =>
            {
                lock (gate) return bugReportZips.TryGetValue(file, out byte[] zip) ? Results.Bytes(zip, "application/zip") : Results.NotFound();
            });
            web.MapGet("/frontiers", () => Json(Frontiers()["current"]));
            web.MapGet("/frontiers/archived", () => Json(Frontiers()["archived"]));
        }

        static IResult Json(object value) => Results.Text(JsonConvert.SerializeObject(value), "application/json");

        /// <summary>Keeps a player's (or a pair's) best score per map; lower is better (times, or scores stored inverted).</summary>
        static JObject SubmitScore(IFormCollection form)
        {
            string playerId = form["PlayerID"], scenarioId = form["ScenarioID"];
            if (string.IsNullOrEmpty(playerId) || string.IsNullOrEmpty(scenarioId) || !long.TryParse(form["Score"], out long value))
                return new JObject { ["Success"] = false, ["message"] = "PlayerID, ScenarioID and a numeric Score are needed" };
            IFormFile file = form.Files["ScoreData"];
            byte[] data = null;
            if (file != null)
            {
                using MemoryStream copy = new MemoryStream();
                file.CopyTo(copy);
                data = copy.ToArray();
            }
            lock (gate)
            {
                string player2Id = form["Player2ID"];
                Score entry = scores.Find(s => s.scenarioId == scenarioId && s.playerId == playerId && s.player2Id == (player2Id ?? ""));
                bool updated = entry == null || value < entry.score;
                if (entry == null)
                {
                    entry = new Score { scenarioId = scenarioId, playerId = playerId, player2Id = player2Id ?? "" };
                    scores.Add(entry);
                }
                entry.playerName = form["PlayerName"];
                entry.player2Name = form["Player2Name"];
                if (updated)
                {
                    entry.score = value;
                    entry.created = DateTime.UtcNow;
                    entry.scoreData = data;
                }
                return new JObject { ["Success"] = true, ["Updated"] = updated, ["Score"] = entry.score.ToString(), ["Rank"] = RankOf(entry) };
            }
        }

        static int RankOf(Score entry) => 1 + scores.Count(s => s.scenarioId == entry.scenarioId && s.score < entry.score);

        static JObject Entry(Score s) => new JObject
        {
            ["Created"] = s.created.ToString("u"), ["ScenarioID"] = s.scenarioId, ["ScenarioName"] = s.scenarioId,
            ["PlayerID"] = s.playerId, ["PlayerName"] = s.playerName, ["Player2ID"] = s.player2Id, ["Player2Name"] = s.player2Name,
            ["Score"] = s.score.ToString(), ["Rank"] = RankOf(s),
        };

        static JArray ScenarioScores(string scenarioId, int offset, int limit)
        {
            lock (gate) return new JArray(scores.Where(s => s.scenarioId == scenarioId).OrderBy(s => s.score).ThenBy(s => s.created).Skip(offset).Take(limit).Select(Entry));
        }

        static JArray PlayerScores(string playerId)
        {
            lock (gate) return new JArray(scores.Where(s => s.playerId == playerId || s.player2Id == playerId).Select(Entry));
        }

        static IResult AddBugReport(IFormCollection form)
        {
            IFormFile file = form.Files["report"];
            string filename = Path.GetFileName(form["filename"].ToString());
            if (file == null || string.IsNullOrEmpty(filename)) return Results.BadRequest("a filename and a report zip are needed");
            using MemoryStream copy = new MemoryStream();
            file.CopyTo(copy);
            lock (gate)
            {
                bugReports.RemoveAll(r => (string)r["filename"] == filename);
                bugReports.Add(new JObject { ["user"] = form["user"].ToString(), ["version"] = form["version"].ToString(), ["message"] = form["message"].ToString(), ["date"] = form["date"].ToString(), ["filename"] = filename });
                bugReportZips[filename] = copy.ToArray();
            }
            return Results.Ok();
        }

        /// <summary>The day the service takes as today: GAME_SERVICE_DATE (yyyy-MM-dd) if set, else today in UTC.</summary>
        static DateTime Today => DateTime.TryParseExact(Environment.GetEnvironmentVariable("GAME_SERVICE_DATE"), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime day) ? day : DateTime.UtcNow.Date;

        const int frontierDays = 14;

        /// <summary>
        /// The frontiers up to today: one starts every 14 days from the data file's first day; its id is the
        /// day it starts, as the game reads frontier ids, and its seed that day as yyyyMMdd; the k-th takes
        /// the file's k-th map, round again. The one whose 14 days hold today is current, earlier ones are
        /// archived, newest first.
        /// </summary>
        static JObject Frontiers()
        {
            using Stream stream = typeof(GameServiceServer).Assembly.GetManifestResourceStream("frontiers.json");
            using StreamReader reader = new StreamReader(stream);
            JObject data = JObject.Parse(reader.ReadToEnd());
            DateTime first = DateTime.ParseExact((string)data["first"], "yyyy-MM-dd", CultureInfo.InvariantCulture);
            JArray maps = (JArray)data["maps"];
            int currentIndex = (int)Math.Floor((Today - first).TotalDays / frontierDays);
            JArray current = new JArray(), archived = new JArray();
            for (int k = currentIndex; k >= 0; k--)
            {
                DateTime start = first.AddDays(k * frontierDays);
                JObject frontier = new JObject { ["id"] = start.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), ["status"] = k == currentIndex ? "ACTIVE" : "ENDED" };
                frontier.Merge(maps[k % maps.Count]);
                frontier["settings"]["seed"] = int.Parse(start.ToString("yyyyMMdd", CultureInfo.InvariantCulture));
                (k == currentIndex ? current : archived).Add(frontier);
            }
            return new JObject { ["current"] = current, ["archived"] = archived };
        }
    }
}
