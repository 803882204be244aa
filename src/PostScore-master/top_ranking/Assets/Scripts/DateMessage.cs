/*
 * Fetches leaderboard and personal score data from a game server with blocking HTTP calls and
 * keeps the results in static lists and dictionaries for other scripts to read. Awake loads four
 * header values from the saved "game" preference, and every request then sends them. Each rank
 * getter downloads JSON, appends scores, names and ids to its lists, and records each user's head
 * image path. It then downloads those images, saves them under the persistent data folder, and
 * maps user ids to local file URLs. A failed request becomes a state-0 JSON reply, which makes the
 * non-200 check show a tip. ClearAll resets everything before a fresh fetch.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class DateMessage : MonoBehaviour
{
    /// <summary>
    /// Shared across instances and read only by HttpPost, which copies the cookies it holds for the
    /// response URI onto the response.
    /// </summary>
    private static CookieContainer cookie = new CookieContainer();
    /// <summary>
    /// Day leaderboard columns are index-aligned: entry i of the score, name and id lists comes
    /// from the same element of the server's data array.
    /// </summary>
    public static List<int> DayRankScore = new List<int>();
    public static List<string> DayRankUserName = new List<string>();
    /// <summary>
    /// Only ClearAll touches the HeadImage lists; the fetch methods here fill the id-to-path
    /// dictionaries instead.
    /// </summary>
    public static List<Sprite> DayRankHeadImage = new List<Sprite>();
    public static List<string> DayRankUserId = new List<string>();
    private Dictionary<string, string> headpic = new Dictionary<string, string>();
    public static Dictionary<string, string> AllHeadPic = new Dictionary<string, string>();

    public static List<int> AllRankScore = new List<int>();
    public static List<string> AllRankUserName = new List<string>();
    public static List<Sprite> AllRankHeadImage = new List<Sprite>();
    public static List<string> AllRankUserId = new List<string>();
    private Dictionary<string, string> allrankheadpic = new Dictionary<string, string>();
    public static Dictionary<string, string> AllRankHeadPic = new Dictionary<string, string>();

    public static List<int> FriendRankScore = new List<int>();
    public static List<string> FriendRankUserName = new List<string>();
    public static List<Sprite> FriendRankHeadImage = new List<Sprite>();
    public static List<string> FriendRankUserId = new List<string>();
    private Dictionary<string, string> friendrankheadpic = new Dictionary<string, string>();
    public static Dictionary<string, string> FriendRankHeadPic = new Dictionary<string, string>();

    /// <summary>
    /// Set once in Awake by GetHeaders and copied into the four request headers of every call
    /// below.
    /// </summary>
    public static string platform;
    public static string version;
    public static string token;
    public static string type;

    /// <summary>
    /// The player's own scores, overwritten by GetMyScore when the reply has a data object;
    /// otherwise they keep their last values.
    /// </summary>
    public static int DayScore = 0;
    public static int TopScore = 0;

    private int num;

    /// <summary>
    /// Handoff flag: SaveHeadPic sets it when it encoded the texture as PNG or JPG, and
    /// DownAndAddKey reads it right after and resets it to false.
    /// </summary>
    private bool IsWrite = false;

    void Awake()
    {
        GetHeaders();
    }
    /// <summary>
    /// 获取头文件中的数据进行与服务器的验证
    /// </summary>
    private void GetHeaders()
    {
        Debug.Log("start get headers");
        // Expects a JSON object stored under "game" with all four header keys; spaces in the token
        // are turned into '+', so a saved "ab c" is sent as "ab+c".
        string headers = PlayerPrefs.GetString("game");
        JsonData httpHeaders = JsonMapper.ToObject(headers);
        DateMessage.platform = (string)httpHeaders["X-APP-PLATFORM"];
        DateMessage.version = (string)httpHeaders["X-APP-VERSION"];
        DateMessage.token = (string)httpHeaders["X-ACCESS-TOKEN"];
        DateMessage.token = DateMessage.token.Replace(' ', '+');
        DateMessage.type = (string)httpHeaders["X-APP-TYPE"];
        Debug.Log(DateMessage.platform);
        Debug.Log(DateMessage.version);
        Debug.Log(DateMessage.type);
        Debug.Log("end get headers");
    }

    public void GetDayRank()
    {
        // Order matters: the parse fills headpic, then RankDataGet downloads each image into
        // AllHeadPic. Lists are appended to, not replaced, so call ClearAll first; otherwise
        // repeated ids make the dictionary Add throw.
        URLResponseMessage(httpGetDayRank("HiteFinger"), DayRankScore, DayRankUserName, DayRankUserId, headpic);
        RankDataGet(headpic, AllHeadPic);
    }

    public void GetMyScore()
    {
        // Only updates DayScore and TopScore; no image work is done here.
        URLMyResponseMessage(httpGetMyRank("HiteFinger"));
    }

    public void GetAllRank()
    {
        URLResponseMessage(httpGetAllRank("HiteFinger"), AllRankScore, AllRankUserName, AllRankUserId, allrankheadpic);
        RankDataGet(allrankheadpic, AllRankHeadPic);
    }

    public void GetFriendRank()
    {
        URLResponseMessage(httpGetFriendRank("HiteFinger"), FriendRankScore, FriendRankUserName, FriendRankUserId, friendrankheadpic);
        RankDataGet(friendrankheadpic, FriendRankHeadPic);
    }

    //http上传分数头文件验证
    public static string HttpPost(string code,int score)
    {
        // Code and score are inserted as path segments; the server base comes from the "server"
        // preference, with a built-in default when it is unset.
        string url = PlayerPrefs.GetString("server", @"http://203.0.113.10:8080") + "/v2/kira/game/" + code + "/save/" + score;
        try
        {
            HttpWebRequest httpRequest = WebRequest.Create(url) as HttpWebRequest;
            httpRequest.Method = "POST";//指定请求方式为Post
            httpRequest.Headers["X-APP-PLATFORM"] = DateMessage.platform;
            httpRequest.Headers["X-APP-VERSION"] = DateMessage.version;
            httpRequest.Headers["X-ACCESS-TOKEN"] = DateMessage.token;
            httpRequest.Headers["X-APP-TYPE"] = DateMessage.type;

            //获取响应数据
            Stream stream = httpRequest.GetRequestStream();
            // Opening and closing the writer without writing sends a POST with an empty body, so
            // the score travels only in the URL.
            StreamWriter writer = new StreamWriter(stream, Encoding.GetEncoding("utf-8"));
            writer.Flush();
            writer.Close();
            // Blocks until the server replies.
            HttpWebResponse httpResponse = httpRequest.GetResponse() as HttpWebResponse;
            httpResponse.Cookies = cookie.GetCookies(httpResponse.ResponseUri);
            Stream responseStream = httpResponse.GetResponseStream();
            StreamReader reader = new StreamReader(responseStream, Encoding.GetEncoding("utf-8"));
            string retString = reader.ReadToEnd();
            reader.Close();
            responseStream.Close();
            return retString;
        }
        catch
        {
            // Any exception, including the one GetResponse throws on an error status, becomes a
            // JSON reply with state 0, so callers can parse it like a normal answer.
            return "{\"state\":0,\"message\":\"请求出错!\"}";
        }
    }

    //http获取当天前几名玩家信息头文件验证
    private static string httpGetDayRank(string code)
    {
        // Same request pattern as the other GETs; only the path after the code differs.
        string url = PlayerPrefs.GetString("server", @"http://203.0.113.10:8080") + "/v2/kira/game/" + code + "/get/day/rank";
        try
        {
            var httpRequest = WebRequest.Create(url) as HttpWebRequest;
            httpRequest.Method = "GET";
            httpRequest.Headers["X-APP-PLATFORM"] = DateMessage.platform;
            httpRequest.Headers["X-APP-VERSION"] = DateMessage.version;
            httpRequest.Headers["X-ACCESS-TOKEN"] = DateMessage.token;
            httpRequest.Headers["X-APP-TYPE"] = DateMessage.type;
            // Synchronous: the calling frame waits for the full response.
            var httpResponse = httpRequest.GetResponse() as HttpWebResponse;
            var responseStream = httpResponse.GetResponseStream();
            var reader = new StreamReader(responseStream, Encoding.GetEncoding("utf-8"));
            string retString = reader.ReadToEnd();
            reader.Close();
            responseStream.Close();
            httpResponse.Close();
            return retString;
        }
        catch
        {
            // Fallback reply with state 0, which URLResponseMessage reports through ErrorMessage.
            return "{\"state\":0,\"message\":\"请求超时!\"}";
        }
    }

    //http获取所有玩家排行榜信息头文件验证
    private static string httpGetAllRank(string code)
    {
        string url = PlayerPrefs.GetString("server", @"http://203.0.113.10:8080") + "/v2/kira/game/" + code + "/get/all/rank";
        try
        {
            var httpRequest = WebRequest.Create(url) as HttpWebRequest;
            httpRequest.Method = "GET";
            httpRequest.Headers["X-APP-PLATFORM"] = DateMessage.platform;
            httpRequest.Headers["X-APP-VERSION"] = DateMessage.version;
            httpRequest.Headers["X-ACCESS-TOKEN"] = DateMessage.token;
            httpRequest.Headers["X-APP-TYPE"] = DateMessage.type;
            var httpResponse = httpRequest.GetResponse() as HttpWebResponse;
            var responseStream = httpResponse.GetResponseStream();
            var reader = new StreamReader(responseStream, Encoding.GetEncoding("utf-8"));
            string retString = reader.ReadToEnd();
            reader.Close();
            responseStream.Close();
            httpResponse.Close();
            return retString;
        }
        catch
        {
            return "{\"state\":0,\"message\":\"请求超时!\"}";
        }
    }

    //http获取好友排行榜信息头文件验证
    private static string httpGetFriendRank(string code)
    {
        string url = PlayerPrefs.GetString("server", @"http://203.0.113.10:8080") + "/v2/kira/game/" + code + "/get/friend/rank";
        try
        {
            var httpRequest = WebRequest.Create(url) as HttpWebRequest;
            httpRequest.Method = "GET";
            httpRequest.Headers["X-APP-PLATFORM"] = DateMessage.platform;
            httpRequest.Headers["X-APP-VERSION"] = DateMessage.version;
            httpRequest.Headers["X-ACCESS-TOKEN"] = DateMessage.token;
            httpRequest.Headers["X-APP-TYPE"] = DateMessage.type;
            var httpResponse = httpRequest.GetResponse() as HttpWebResponse;
            var responseStream = httpResponse.GetResponseStream();
            var reader = new StreamReader(responseStream, Encoding.GetEncoding("utf-8"));
            string retString = reader.ReadToEnd();
            reader.Close();
            responseStream.Close();
            httpResponse.Close();
            return retString;
        }
        catch
        {
            return "{\"state\":0,\"message\":\"请求出错!\"}";
        }
    }

    //http获取玩家自身成就信息和头文件验证
    private static string httpGetMyRank(string code)
    {
        string url = PlayerPrefs.GetString("server", @"http://203.0.113.10:8080") + "/v2/kira/game/" + code + "/get/my";
        try
        {
            var httpRequest = WebRequest.Create(url) as HttpWebRequest;
            httpRequest.Method = "GET";
            httpRequest.Headers["X-APP-PLATFORM"] = DateMessage.platform;
            httpRequest.Headers["X-APP-VERSION"] = DateMessage.version;
            httpRequest.Headers["X-ACCESS-TOKEN"] = DateMessage.token;
            httpRequest.Headers["X-APP-TYPE"] = DateMessage.type;
            var httpResponse = httpRequest.GetResponse() as HttpWebResponse;
            var responseStream = httpResponse.GetResponseStream();
            var reader = new StreamReader(responseStream, Encoding.GetEncoding("utf-8"));
            string retString = reader.ReadToEnd();
            reader.Close();
            responseStream.Close();
            httpResponse.Close();
            return retString;
        }
        catch
        {
            return "{\"state\":0,\"message\":\"请求出错!\"}";
        }
    }

    //封装请求Message
    private void URLResponseMessage(string str, List<int> score, List<string> name, List<string> id, Dictionary<string, string> pic)
    {
        Debug.Log(str);
        // The reply must carry a numeric "state" and a string "message"; "data", if present, is an
        // array whose elements each need score, userName, userId and headPath.
        JsonData message = JsonMapper.ToObject(str);
        int state = (int)message["state"];
        string Message = (string)message["message"];
        if (message.Contains("data"))
        {
            // Rows are appended even when state is not 200, as long as data exists.
            for (int i = 0; i < message["data"].Count; i++)
            {
                score.Add((int)message["data"][i]["score"]);
                name.Add((string)message["data"][i]["userName"]);
                id.Add((string)message["data"][i]["userId"]);
                // A userId repeated in one reply, or left over from an earlier fetch, makes Add
                // throw after the lists have already received that row.
                pic.Add((string)message["data"][i]["userId"], (string)message["data"][i]["headPath"]);

            }
        }
        // Any state other than 200, including the fallback's 0, routes the message to
        // ErrorMessage.
        if (state != 200)
        {
            ErrorMessage(Message);
        }
    }

    /// <summary>
    /// Converts id-to-headPath entries into id-to-local-URL entries in pic, with one download per
    /// id not yet in pic.
    /// </summary>
    private void RankDataGet(Dictionary<string, string> data, Dictionary<string, string> pic)
    {
        foreach (string key in data.Keys)
        {
            DownAndAddKey(key, data[key], pic);
        }
    }

    //本地化头文件pic
    private string SaveHeadPic(string name, Texture2D texture)
    {
        byte[] bytes = null;
        // For "avatars/u1/head.png" this gives filename "head.png" and format "png"; a name
        // without '.' makes format the whole filename.
        string filename = name.Substring(name.LastIndexOf("/") + 1);
        string format = filename.Substring(filename.LastIndexOf(".") + 1);
        string path = Application.persistentDataPath + "/" + filename;
        Debug.Log(path);
        // The file is created or truncated before the format check, so an unsupported format
        // leaves an empty file and does not touch IsWrite.
        FileStream fs = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
        // The comparison is case-sensitive: "PNG" or "jpeg" produce no bytes.
        if (format == "png")
        {
            bytes = texture.EncodeToPNG();
            IsWrite = true;
        }
        if (format == "jpg")
        {
            bytes = texture.EncodeToJPG();
            IsWrite = true;
        }
        if (bytes != null)
        {
            fs.Write(bytes, 0, bytes.Length);
        }
        fs.Close();
        fs.Dispose();
        // Returns the bare file name, not the full path; the caller rebuilds the path.
        return filename;
    }

    //添加数据到相应容器
    private void DownAndAddKey(string userid, string fileName, Dictionary<string, string> DayAllHeadPic)
    {
        // Ids already present are skipped, so each image is downloaded at most once until ClearAll
        // empties the dictionary.
        if (DayAllHeadPic.ContainsKey(userid) == false)
        {
            if (fileName != string.Empty)
            {
                // fileName is the server headPath, appended to the "images" preference or its
                // default base.
                string url = PlayerPrefs.GetString("images", "http://images.example/") + fileName;
                WWW www = new WWW(url);
                // Spins until the download finishes, blocking the calling thread; the texture is
                // read only after isDone.
                do
                {

                } while (!www.isDone);
                Texture2D texture = www.texture;
                string filename = SaveHeadPic(fileName, texture);
                if (IsWrite)
                {
                    string path = "file://" + Application.persistentDataPath + "/" + filename;
                    DayAllHeadPic.Add(userid, path);
                    // Reset so the next user's result is not taken from this one.
                    IsWrite = false;
                }
                else
                {
                    DayAllHeadPic.Add(userid, string.Empty);
                }
            }
            else
            {
                DayAllHeadPic.Add(userid, string.Empty);
            }
        }
    }

    //URLMyResponseMessage头文件验证数据化
    private void URLMyResponseMessage(string str)
    {
        // Expects data with integer dayScore and topScore; the state check works as in
        // URLResponseMessage.
        JsonData message = JsonMapper.ToObject(str);
        int state = (int)message["state"];
        string Message = (string)message["message"];
        if (message.Contains("data"))
        {
            DayScore = (int)message["data"]["dayScore"];
            TopScore = (int)message["data"]["topScore"];
        }

        if (state != 200)
        {
            ErrorMessage(Message);
        }
    }

    //弹出错误提示
    private void ErrorMessage(string Message)
    {
        // Passes the message to ShowTips on a PlayerRank created with new.
        PlayerRank pr = new PlayerRank();
        pr.ShowTips(Message);
    }

    //清除储存的所有数据
    public void ClearAll()
    {
        // Empties every list and dictionary, static and per-instance, so the next fetch starts
        // from scratch and dictionary Adds cannot hit old ids.
        DayRankScore.Clear();
        DayRankUserName.Clear();
        DayRankHeadImage.Clear();
        DayRankUserId.Clear();
        headpic.Clear();
        AllHeadPic.Clear();

        AllRankScore.Clear();
        AllRankUserName.Clear();
        AllRankHeadImage.Clear();
        AllRankUserId.Clear();
        allrankheadpic.Clear();
        AllRankHeadPic.Clear();

        FriendRankScore.Clear();
        FriendRankUserName.Clear();
        FriendRankHeadImage.Clear();
        FriendRankUserId.Clear();
        friendrankheadpic.Clear();
        FriendRankHeadPic.Clear();
    }
}
