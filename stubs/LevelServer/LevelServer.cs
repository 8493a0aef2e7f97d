// Stand-in for the game's online-levels server (203.0.113.10; uploads on port 3201, maps and the
// toplist on port 3200), listening on 127.0.0.1 only and keeping everything in memory. It does the
// server's work from what it receives:
// - POST to the upload port, a JSON body (sent as application/octet-stream):
//   {"once":..,"storemap":[{_id,name,by,data}]} stores each map under its _id (a map uploaded
//   again keeps its score); {"once":..,"stats":[{_id,score,ttf}]} adds each rating's score to its
//   map. Both answer {"message":"thank you","once":..,"info":..}, the game reading the "thank
//   you" and, after a stats upload, the second comma field as its next once.
// - once: every stats reply hands out a fresh token, good for one stats upload; a stats upload
//   carrying a token already spent or never handed out counts nothing (empty = a player's first).
// - GET /map/<id> on the download port: the stored map {_id,name,by,data,score,ttl}, 404 unknown.
// - GET /toplist: {"daily3":[..],"maptop":[..]}. maptop: the ten maps with the highest score
//   (ties: first uploaded first). daily3: the three maps that gained the most score today (UTC),
//   fewer when fewer were rated today.
// ttl is not known here and stays 0 (the game never reads it).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;

public sealed class LevelServer
{
    private sealed class Map
    {
        public string Id, Name, By, Data;
        public int Score, DayScore;
        public DateTime Day;
        public long Order;
    }

    /// <summary>Base64's '+' and '/' go out as they are.</summary>
    private static readonly JsonSerializerOptions Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    private readonly HttpListener listener = new HttpListener();
    private readonly Dictionary<string, Map> maps = new Dictionary<string, Map>();
    private readonly HashSet<string> unspentOnce = new HashSet<string>();
    private int uploadPort;

    public void Start(int uploadPort, int downloadPort)
    {
        this.uploadPort = uploadPort;
        listener.Prefixes.Add("http://127.0.0.1:" + uploadPort + "/");
        listener.Prefixes.Add("http://127.0.0.1:" + downloadPort + "/");
        listener.Start();
        Task.Run(Serve);
    }

    public void Stop()
    {
        listener.Close();
    }

    private async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await listener.GetContextAsync();
            }
            catch (Exception) when (!listener.IsListening)
            {
                return;
            }
            HttpListenerResponse response = context.Response;
            try
            {
                string reply = Answer(context.Request);
                if (reply == null)
                {
                    response.StatusCode = 404;
                }
                else
                {
                    byte[] body = Encoding.UTF8.GetBytes(reply);
                    response.ContentType = "application/json";
                    response.OutputStream.Write(body, 0, body.Length);
                }
            }
            catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is KeyNotFoundException || e is FormatException)
            {
                response.StatusCode = 400;
            }
            response.Close();
        }
    }

    /// <summary>The reply's JSON, or null for 404.</summary>
    private string Answer(HttpListenerRequest request)
    {
        if (request.Url.Port == uploadPort)
        {
            if (request.HttpMethod != "POST")
            {
                return null;
            }
            string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            using (JsonDocument document = JsonDocument.Parse(body))
            {
                JsonElement root = document.RootElement;
                string once = Text(root, "once");
                JsonElement list;
                if (root.TryGetProperty("storemap", out list) && list.ValueKind == JsonValueKind.Array)
                {
                    return Reply(once, StoreMaps(list) + " map(s) stored");
                }
                list = root.GetProperty("stats");
                // A token is spent by the upload that carries it, whatever that upload holds.
                bool counts = once == "" || unspentOnce.Remove(once);
                int counted = counts ? CountRatings(list) : 0;
                string next = Guid.NewGuid().ToString("N");
                unspentOnce.Add(next);
                return Reply(next, counted + " rating(s) counted");
            }
        }

        string path = Uri.UnescapeDataString(request.Url.AbsolutePath);
        if (request.HttpMethod != "GET")
        {
            return null;
        }
        if (path == "/toplist")
        {
            DateTime today = DateTime.UtcNow.Date;
            return JsonSerializer.Serialize(new Dictionary<string, object>
            {
                { "daily3", maps.Values.Where(m => m.Day == today && m.DayScore > 0).OrderByDescending(m => m.DayScore).ThenBy(m => m.Order).Take(3).Select(Shape) },
                { "maptop", maps.Values.OrderByDescending(m => m.Score).ThenBy(m => m.Order).Take(10).Select(Shape) }
            }, Json);
        }
        Map map;
        if (path.StartsWith("/map/") && maps.TryGetValue(path.Substring("/map/".Length), out map))
        {
            return JsonSerializer.Serialize(Shape(map), Json);
        }
        return null;
    }

    private int StoreMaps(JsonElement storemap)
    {
        int stored = 0;
        foreach (JsonElement entry in storemap.EnumerateArray())
        {
            string id = Text(entry, "_id");
            if (id == "")
            {
                continue;
            }
            Map map;
            if (!maps.TryGetValue(id, out map))
            {
                map = new Map { Id = id, Order = maps.Count };
                maps.Add(id, map);
            }
            map.Name = Text(entry, "name");
            map.By = Text(entry, "by");
            map.Data = Text(entry, "data");
            stored++;
        }
        return stored;
    }

    private int CountRatings(JsonElement stats)
    {
        int counted = 0;
        DateTime today = DateTime.UtcNow.Date;
        foreach (JsonElement entry in stats.EnumerateArray())
        {
            Map map;
            if (!maps.TryGetValue(Text(entry, "_id"), out map))
            {
                continue;
            }
            int score = entry.GetProperty("score").GetInt32();
            if (map.Day != today)
            {
                map.Day = today;
                map.DayScore = 0;
            }
            map.Score += score;
            map.DayScore += score;
            counted++;
        }
        return counted;
    }

    private static string Text(JsonElement entry, string name)
    {
        JsonElement value;
        return entry.TryGetProperty(name, out value) && value.ValueKind == JsonValueKind.String ? value.GetString() : "";
    }

    private static Dictionary<string, object> Shape(Map map)
    {
        return new Dictionary<string, object>
        {
            { "_id", map.Id }, { "name", map.Name }, { "by", map.By }, { "data", map.Data }, { "score", map.Score }, { "ttl", 0 }
        };
    }

    /// <summary>LevelMessage's shape; once is kept second, where the game's stats callback reads it.</summary>
    private static string Reply(string once, string info)
    {
        return "{\"message\":\"thank you\",\"once\":" + JsonSerializer.Serialize(once, Json) + ",\"info\":" + JsonSerializer.Serialize(info, Json) + "}";
    }
}
