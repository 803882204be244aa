using System;
using System.Net;
using System.IO;
using System.Text;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class ShootUIMgr : MonoBehaviour
{
    GameObject canvas;
    //请求头数据
    public string platform;
    public string version;
    public string token;
    public string type;

    //我的分数
    public int DayScore;
    /// <summary>
    /// DayScore and TopScore are set by URLMyResponseMessage and shown by Shootrank.ShowScore.
    /// </summary>
    public int TopScore;

    int num = 0;
    /// <summary>
    /// SaveHeadPic sets this when it encodes a png or jpg, and DownAndAddKey reads and resets it;
    /// it carries the result from one call to the other.
    /// </summary>
    bool IsWrite = false;
    /// <summary>
    /// Being static, one container is shared by every instance; only HttpPost uses it.
    /// </summary>
    static CookieContainer cookie = new CookieContainer();
    Sprite sprite = new Sprite();

    //所有的数字图片
    public List<Sprite> allNum = new List<Sprite>();

    #region 日排行榜
    //当日分数
    public List<int> DayRankScore = new List<int>();
    //当日名称
    public List<string> DayRankUserName = new List<string>();
    //当日头像
    public List<Sprite> DayRankHeadImage = new List<Sprite>();
    //玩家id
    public List<string> DayRankUserId = new List<string>();
    //头像的路径
    Dictionary<string, string> headpic = new Dictionary<string, string>();
    //缓存每个用户的头像
    public Dictionary<string, string> AllHeadPic = new Dictionary<string, string>();
    #endregion

    #region 最高排行榜
    //所有排行榜分数
    public List<int> AllRankScore = new List<int>();
    //所有排行榜名字
    public List<string> AllRankUserName = new List<string>();
    //所有排行榜头像
    public List<Sprite> AllRankHeadImage = new List<Sprite>();
    //所有排行榜id
    public List<string> AllRankUserId = new List<string>();

    //所有排行榜头像路径的一一对应
    Dictionary<string, string> allrankheadpic = new Dictionary<string, string>();
    //缓存每个用户的头像
    public Dictionary<string, string> AllRankHeadPic = new Dictionary<string, string>();
    #endregion

    #region 朋友排行榜
    //朋友分数
    public List<int> FriendRankScore = new List<int>();
    //朋友名称
    public List<string> FriendRankUserName = new List<string>();
    //朋友头像
    public List<Sprite> FriendRankHeadImage = new List<Sprite>();
    //朋友id
    public List<string> FriendRankUserId = new List<string>();

    //头像的路径
    Dictionary<string, string> friendrankheadpic = new Dictionary<string, string>();
    //缓存每个用户的头像
    public Dictionary<string, string> FriendRankHeadPic = new Dictionary<string, string>();
    #endregion

    /// <summary>
    /// Each added component runs Awake once its GameObject is active. GetHeaders has to run before
    /// any request, because every request copies platform, version, token and type into its
    /// headers.
    /// </summary>
    public void Inst()
    {
        //绑定脚本
        canvas = GameObject.Find("Canvas").gameObject;
        canvas.transform.Find("PlayGame").gameObject.AddComponent<ShootPlayGame>();
        canvas.transform.Find("ShootStart").gameObject.AddComponent<ShootStart>();
        canvas.transform.Find("Lose").gameObject.AddComponent<ShootLose>();
        canvas.transform.Find("Ranking").gameObject.AddComponent<Shootrank>();
        GetAllNum();
        GetHeaders();
    }

    private void GetHeaders()
    {
        // This is the launch JSON that SmallInTo.OpenGame stored, and it has to contain all four
        // header keys.
        string game = PlayerPrefs.GetString("game");
        JsonData json = JsonMapper.ToObject(game);
        platform = (string)json["X-APP-PLATFORM"];
        version = (string)json["X-APP-VERSION"];
        token = (string)json["X-ACCESS-TOKEN"];
        // Every space becomes '+', so "ab cd" turns into "ab+cd".
        token = token.Replace(' ', '+');
        type = (string)json["X-APP-TYPE"];
    }

    //请求当天排行榜
    public void GetDayRank()
    {
        // Parsing has to come first because it fills headpic, the userId-to-headPath map that
        // RankDataGet downloads from.
        URLResponseMessage(httpGetDayRank("MilkCow"), DayRankScore, DayRankUserName, DayRankUserId, headpic);
        RankDataGet(headpic, AllHeadPic);
    }

    //请求我的最高分数
    public void GetMyScore()
    {
        URLMyResponseMessage(httpGetMyRank("MilkCow"));
    }

    //请求最高分的排行榜
    public void GetAllRank()
    {
        URLResponseMessage(httpGetAllRank("MilkCow"), AllRankScore, AllRankUserName, AllRankUserId, allrankheadpic);
        RankDataGet(allrankheadpic, AllRankHeadPic);
    }

    //请求朋友排行榜
    public void GetFriendRank()
    {
        URLResponseMessage(httpGetFriendRank("MilkCow"), FriendRankScore, FriendRankUserName, FriendRankUserId, friendrankheadpic);
        RankDataGet(friendrankheadpic, FriendRankHeadPic);
    }

    //传递分享和用户数据
    public string HttpPost(string code, int score)
    {
        // The score travels in the path: code MilkCow with score 120 ends in
        // /v2/kira/game/MilkCow/save/120. The server base comes from PlayerPrefs key server, with
        // a default.
        string Url = PlayerPrefs.GetString("server", "http://192.168.1.194:8080") + "/v2/kira/game/" + code + "/save/" + score;
        try
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
            request.Method = "POST";

            //日活和日周月年对应的Header
            request.Headers["X-APP-PLATFORM"] = platform;
            request.Headers["X-APP-VERSION"] = version;
            request.Headers["X-ACCESS-TOKEN"] = token;
            request.Headers["X-APP-TYPE"] = type;

            //写入数据请求流
            Stream stream = request.GetRequestStream();
            StreamWriter writer = new StreamWriter(stream, Encoding.GetEncoding("utf-8"));
            writer.Flush();
            writer.Close();

            //请求数据
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            response.Cookies = cookie.GetCookies(response.ResponseUri);
            Stream responseStream = response.GetResponseStream();
            StreamReader reader = new StreamReader(responseStream, Encoding.GetEncoding("utf-8"));
            string strOpt = reader.ReadToEnd();
            reader.Close();
            responseStream.Close();
            return strOpt;
        }
        catch
        {
            // Any exception while creating, sending or reading the request ends here as a state-0
            // JSON string without a data key.
            return "{\"state\":0,\"message\":\"请求出错!\"}";
        }
    }

    #region 封装的请求方法

    //请求当日排行榜的请求头
    string httpGetDayRank(string code)
    {
        // The day, all, friend and my requests differ only in the path suffix. On failure, day and
        // all return the timeout message, while friend and my return the error message.
        string url = PlayerPrefs.GetString("server", "http://192.168.1.194:8080") + "/v2/kira/game/" + code + "/get/day/rank";

        try
        {
            HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
            request.Method = "GET";
            //日活和日周月年对应的Header
            request.Headers["X-APP-PLATFORM"] = platform;
            request.Headers["X-APP-VERSION"] = version;
            request.Headers["X-ACCESS-TOKEN"] = token;
            request.Headers["X-APP-TYPE"] = type;

            // GetResponse also throws on HTTP error statuses, so those cases land in the catch as
            // well.
            HttpWebResponse response = request.GetResponse() as HttpWebResponse;
            Stream myResponseStream = response.GetResponseStream();
            StreamReader myStreamReader = new StreamReader(myResponseStream, Encoding.GetEncoding("utf-8"));
            string retString = myStreamReader.ReadToEnd();

            myStreamReader.Close();
            myResponseStream.Close();
            response.Close();
            return retString;
        }
        catch
        {
            return "{\"state\":0,\"message\":\"请求超时!\"}";
        }
    }

    //请求最高排行榜
    string httpGetAllRank(string code)
    {
        string url = PlayerPrefs.GetString("server", "http://192.168.1.194:8080") + "/v2/kira/game/" + code + "/get/all/rank";

        try
        {
            // Method keeps HttpWebRequest's default, which is GET.
            HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
            //日活和日周月年对应的Header
            request.Headers["X-APP-PLATFORM"] = platform;
            request.Headers["X-APP-VERSION"] = version;
            request.Headers["X-ACCESS-TOKEN"] = token;
            request.Headers["X-APP-TYPE"] = type;

            HttpWebResponse response = request.GetResponse() as HttpWebResponse;
            Stream myResponseStream = response.GetResponseStream();
            StreamReader myStreamReader = new StreamReader(myResponseStream, Encoding.GetEncoding("utf-8"));
            string retString = myStreamReader.ReadToEnd();

            myStreamReader.Close();
            myResponseStream.Close();
            response.Close();
            return retString;
        }
        catch
        {
            return "{\"state\":0,\"message\":\"请求超时!\"}";
        }
    }

    //请求朋友排行榜
    string httpGetFriendRank(string code)
    {
        string url = PlayerPrefs.GetString("server", "http://192.168.1.194:8080") + "/v2/kira/game/" + code + "/get/friend/rank";

        try
        {
            HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
            request.Method = "GET";
            //日活和日周月年对应的Header
            request.Headers["X-APP-PLATFORM"] = platform;
            request.Headers["X-APP-VERSION"] = version;
            request.Headers["X-ACCESS-TOKEN"] = token;
            request.Headers["X-APP-TYPE"] = type;

            HttpWebResponse response = request.GetResponse() as HttpWebResponse;
            Stream myResponseStream = response.GetResponseStream();
            StreamReader myStreamReader = new StreamReader(myResponseStream, Encoding.GetEncoding("utf-8"));
            string retString = myStreamReader.ReadToEnd();

            myStreamReader.Close();
            myResponseStream.Close();
            response.Close();
            return retString;
        }
        catch
        {
            return "{\"state\":0,\"message\":\"请求出错!\"}";
        }
    }

    //请求自己的分数请求头
    string httpGetMyRank(string code)
    {
        string url = PlayerPrefs.GetString("server", "http://192.168.1.194:8080") + "/v2/kira/game/" + code + "/get/my";

        try
        {
            HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
            request.Method = "GET";
            //日活和日周月年对应的Header
            request.Headers["X-APP-PLATFORM"] = platform;
            request.Headers["X-APP-VERSION"] = version;
            request.Headers["X-ACCESS-TOKEN"] = token;
            request.Headers["X-APP-TYPE"] = type;

            HttpWebResponse response = request.GetResponse() as HttpWebResponse;
            Stream myResponseStream = response.GetResponseStream();
            StreamReader myStreamReader = new StreamReader(myResponseStream, Encoding.GetEncoding("utf-8"));
            string retString = myStreamReader.ReadToEnd();

            myStreamReader.Close();
            myResponseStream.Close();
            response.Close();
            return retString;
        }
        catch
        {
            return "{\"state\":0,\"message\":\"请求出错!\"}";
        }
    }
    #endregion

    //处理数据的方法
    void URLResponseMessage(string str, List<int> score, List<string> name, List<string> id, Dictionary<string, string> pic)
    {
        Debug.Log(str);
        JsonData json = JsonMapper.ToObject(str);

        int state = (int)json["state"];
        string message = (string)json["message"];
        // The fallback strings carry no data key, so a failed request leaves all four collections
        // unchanged.
        if (json.Contains("data"))
        {
            for (int i = 0; i < json["data"].Count; i++)
            {
                // Entries are appended rather than replaced, so earlier results stay until
                // ClearAll. Dictionary.Add throws on a userId already in pic, for example the same
                // user twice in one response, or a second fetch without ClearAll.
                score.Add((int)json["data"][i]["score"]);
                name.Add((string)json["data"][i]["userName"]);
                id.Add((string)json["data"][i]["userId"]);
                pic.Add((string)json["data"][i]["userId"], (string)json["data"][i]["headPath"]);
            }
        }
    }

    //处理排行榜的头像
    void RankDataGet(Dictionary<string, string> data, Dictionary<string, string> pic)
    {
        // Visits every user in the userId-to-headPath map; DownAndAddKey skips users already
        // cached, so calling this again does not download them a second time.
        foreach (string userid in data.Keys)
        {
            DownAndAddKey(userid, data[userid], pic);
        }
    }

    //用户头像路径重名的写入
    string SaveHeadPic(string name, Texture2D texture)
    {
        byte[] bytes = null;
        //保存的文件名称
        string fileName = Path.GetFileName(name.Substring(name.LastIndexOf("/") + 1));
        //获取文件后缀名 
        string last = fileName.Substring(fileName.LastIndexOf(".") + 1);
        //截取文件最后的路径
        string savepath = Application.persistentDataPath + "/" + fileName;
        Debug.Log(savepath);

        // FileMode.Create creates or truncates the file before the extension is checked. For any
        // extension other than exactly png or jpg (case-sensitive), no bytes are written, the file
        // stays empty and IsWrite is left as it was.
        FileStream fs = new FileStream(savepath, FileMode.Create, FileAccess.Write);

        if (last == "png")
        {
            bytes = texture.EncodeToPNG();
            IsWrite = true;
        }
        if (last == "jpg")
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

        return fileName;
    }

    //下载并且添加key
    void DownAndAddKey(string userid, string fileName, Dictionary<string, string> DayAllHeadPic)
    {
        // Each userid is downloaded at most once per cache. An empty headPath stores String.Empty,
        // which Shootrank.ShowRank treats as no avatar.
        if (!DayAllHeadPic.ContainsKey(userid))
        {
            if (fileName != string.Empty)
            {
                // The image base URL comes from PlayerPrefs key images, with a default, and
                // headPath is appended unchanged.
                string Url = PlayerPrefs.GetString("images", "http://avatars.example/") + fileName;
                WWW www = new WWW(Url);
                while (true)
                {
                    if (www.isDone)
                    {
                        break;
                    }
                }
                Texture2D texture = www.texture;
                string file = SaveHeadPic(fileName, texture);
                // IsWrite was set by the SaveHeadPic call just above, and clearing it keeps the
                // next user from inheriting this result.
                if (IsWrite)
                {
                    string localheadpic = "file://" + Application.persistentDataPath + "/" + file;
                    DayAllHeadPic.Add(userid, localheadpic);
                    IsWrite = false;
                }
                else
                {
                    DayAllHeadPic.Add(userid, String.Empty);
                }
            }
            else
            {
                DayAllHeadPic.Add(userid, String.Empty);
            }
        }

    }

    //处理自己的分数  0是今日   1是最高
    void URLMyResponseMessage(string str)
    {
        JsonData json = JsonMapper.ToObject(str);

        int state = (int)json["state"];
        string message = (string)json["message"];
        if (json.Contains("data"))
        {
            // Unlike the rank responses, data here is a single object with dayScore and topScore
            // rather than an array.
            DayScore = (int)json["data"]["dayScore"];
            TopScore = (int)json["data"]["topScore"];
        }
    }

    //错误的信息
    void ErrorMessage(string Message)
    {
        PlayerRank jiesuan = new PlayerRank();
        jiesuan.ShowTips(Message);
    }

    /// <summary>
    /// The avatar caches are emptied too, so after a reset every avatar is downloaded and saved
    /// again on the next fetch.
    /// </summary>
    public void ClearAll()
    {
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

    void GetAllNum()
    {
        // Loads shoot/0 through shoot/9, so allNum[i] is the sprite for digit i (allNum[7] comes
        // from shoot/7); another call appends ten more.
        for (int i = 0; i < 10; i++)
        {
            // sprite.GetType() is Sprite here and acts as the type filter for Resources.Load.
            sprite = Resources.Load("shoot/" + i, sprite.GetType()) as Sprite;
            allNum.Add(sprite);
        }
    }
}
