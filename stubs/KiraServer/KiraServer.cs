// Stand-in for the kira game server, which can't be had here: the API that DateMessage and
// ShootUIMgr call, on 127.0.0.1, all in memory. It keeps no accounts: the X-ACCESS-TOKEN header
// is the player's userId and userName.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Threading;

public class KiraServer
{
    // A blank 1x1 PNG for every head picture.
    private static readonly byte[] BlankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=");

    private readonly HttpListener listener = new HttpListener();
    private readonly List<(string code, string userId, int score, DateTime day)> scores = new List<(string, string, int, DateTime)>();

    public KiraServer(int port)
    {
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
        new KiraServer(port);
        Console.WriteLine("game server stand-in on http://127.0.0.1:" + port);
        Thread.Sleep(Timeout.Infinite);
    }

    public void Stop()
    {
        listener.Close();
    }

    private void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = listener.GetContext();
            }
            catch (HttpListenerException)
            {
                return;
            }
            catch (ObjectDisposedException)
            {
                return;
            }
            using (HttpListenerResponse response = context.Response)
            {
                byte[] body = Answer(context.Request, response);
                response.OutputStream.Write(body, 0, body.Length);
            }
        }
    }

    private byte[] Answer(HttpListenerRequest request, HttpListenerResponse response)
    {
        string[] path = request.Url.AbsolutePath.Trim('/').Split('/');
        string route = string.Join("/", path.Skip(4));
        bool get = request.HttpMethod == "GET";
        response.ContentType = "application/json";
        if (path.Length == 2 && path[0] == "head" && get)
        {
            response.ContentType = "image/png";
            return BlankPng;
        }
        if (path.Length < 5 || string.Join("/", path.Take(3)) != "v2/kira/game")
        {
            return NotFound(response);
        }
        string token = request.Headers["X-ACCESS-TOKEN"];
        if (string.IsNullOrEmpty(token))
        {
            return Json(401, "token invalid", null);
        }
        string code = path[3];
        if (request.HttpMethod == "POST" && path.Length == 6 && path[4] == "save" && int.TryParse(path[5], out int score))
        {
            lock (scores)
            {
                scores.Add((code, token, score, DateTime.Today));
            }
            return Json(200, "success", null);
        }
        if (get && route == "get/day/rank")
        {
            return Json(200, "success", Rank(code, DateTime.Today));
        }
        if (get && (route == "get/all/rank" || route == "get/friend/rank"))
        {
            return Json(200, "success", Rank(code, DateTime.MinValue));
        }
        if (get && route == "get/my")
        {
            return Json(200, "success", new Dictionary<string, int>
            {
                ["dayScore"] = Best(code, DateTime.Today).FirstOrDefault(best => best.Key == token)?.Max() ?? 0,
                ["topScore"] = Best(code, DateTime.MinValue).FirstOrDefault(best => best.Key == token)?.Max() ?? 0,
            });
        }
        return NotFound(response);
    }

    // Each player's best score of game code since the given day, best first.
    private IEnumerable<IGrouping<string, int>> Best(string code, DateTime since)
    {
        lock (scores)
        {
            return scores.Where(entry => entry.code == code && entry.day >= since)
                .GroupBy(entry => entry.userId, entry => entry.score)
                .OrderByDescending(player => player.Max())
                .ToList();
        }
    }

    private object Rank(string code, DateTime since)
    {
        return Best(code, since).Select(player => new Dictionary<string, object>
        {
            ["userId"] = player.Key,
            ["userName"] = player.Key,
            ["score"] = player.Max(),
            ["headPath"] = "head/" + player.Key + ".png",
        }).ToList();
    }

    private static byte[] Json(int state, string message, object data)
    {
        Dictionary<string, object> answer = new Dictionary<string, object> { ["state"] = state, ["message"] = message };
        if (data != null)
        {
            answer["data"] = data;
        }
        return JsonSerializer.SerializeToUtf8Bytes(answer);
    }

    private static byte[] NotFound(HttpListenerResponse response)
    {
        response.StatusCode = 404;
        return Json(404, "not found", null);
    }
}
