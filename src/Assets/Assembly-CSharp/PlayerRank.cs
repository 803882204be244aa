/*
 * Runs the ranking screen with three tabs, each filled by CreateInfo from DateMessage's parallel
 * lists. Index 0 shows the day rank, 1 the friend rank and 2 the all-time rank. In Awake it
 * subscribes to the EventMessageSystem events that GameInterface raises after the third round:
 * sendpost fills in the current, day and top scores, and sendrank builds the day rows. The left
 * and right buttons cycle the tabs and rebuild the rows. Quit and again both clear DateMessage and
 * go back to tab 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PlayerRank : MonoBehaviour
{
    private GameObject PlayerInfo;
    private Transform content;
    private Button quit;
    private Button again;
    private Text curScore;
    private Text highScore;
    private Text DayScore;
    /// <summary>
    /// Written by GameInterface.ShowScore, one per round.
    /// </summary>
    public static int score1;
    public static int score2; 
    public static int score3;
    private GameObject type;
    private int index_type;
    private Button left;
    private Button right;
    public GameObject tips;
    public Text message;
    private GameObject UIStart;
    private List<GameObject> AllType = new List<GameObject>();

    void Awake()
    {
        for (int i = 0; i < 3; i++)
        {
            type = transform.Find("TopType/type" + i).gameObject;
            AllType.Add(type);
        }
        // index_type is 0 here, so the day tab opens first.
        AllType[index_type].SetActive(true);
        left = transform.Find("TopType/left").GetComponent<Button>();
        right = transform.Find("TopType/right").GetComponent<Button>();
        left.onClick.AddListener(PlayButtonLeft);
        right.onClick.AddListener(PlayButtonRight);
        curScore = transform.Find("Self/curscore").GetComponent<Text>();
        highScore = transform.Find("Self/highscore").GetComponent<Text>();
        DayScore = transform.Find("Self/dayscore").GetComponent<Text>();
        PlayerInfo = Resources.Load("shoot/self_rank") as GameObject;
        content = transform.Find("Rank/View/rank");
        quit = transform.Find("quit").GetComponent<Button>();
        again = transform.Find("again").GetComponent<Button>();
        quit.onClick.AddListener(QuitGame);
        again.onClick.AddListener(AgainGame);
        UIStart = transform.parent.Find("UIStart").gameObject;
        EventMessageSystem.sendrank += CreateInfo;
        EventMessageSystem.sendpost += ShowCurScore;
        // Hides the Tips panel 3 s after Awake.
        Invoke("SetTips", 3F);
    }
    void QuitGame()
    {
        DateMessage dm = new DateMessage();
        dm.ClearAll();
        index_type = 0;
        AllType[index_type].SetActive(true);
        AllType[1].SetActive(false);
        AllType[2].SetActive(false);  
        // The tab state is reset before quitting.
        Application.Quit();
    }
    void AgainGame()
    {
        DateMessage dm = new DateMessage();
        dm.ClearAll();
        index_type = 0;
        AllType[index_type].SetActive(true);
        AllType[1].SetActive(false);
        AllType[2].SetActive(false);
        DestroyRank();
        gameObject.SetActive(false);
        UIStart.SetActive(true);
    }
    /// <summary>
    /// name, score and id are read at the same index i, so name and score must be at least as long
    /// as id.
    /// </summary>
    void CreateInfo(List<string>name,List<int>score,List<string>id,Dictionary<string,string>sprite)//显示排名信息
    {
        Debug.Log("Player Rank");
        int i = 0;
        foreach(string _id in id)
        {
            // A row gets an avatar only when its id has a non-empty URL in the dictionary.
            if (sprite.ContainsKey(_id) && sprite[_id] != string.Empty)
            {
                WWW www = new WWW(sprite[_id]);
                // The loop spins until the download is done, and only then is the texture read.
                do
                {
                } while (www.isDone == false);
                Texture2D tex = www.texture;
                GameObject player = Instantiate(PlayerInfo);
                player.transform.parent = content;
                player.transform.localScale = new Vector3(1, 1, 1);
                // Prefab children: 0 is the rank label, 1 the name, 2 the score and 3 the avatar
                // image.
                player.transform.GetChild(0).GetComponent<Text>().text = "No." + (i+1).ToString();
                player.transform.GetChild(1).GetComponent<Text>().text = name[i];
                player.transform.GetChild(2).GetComponent<Text>().text = score[i].ToString();
                player.transform.GetChild(3).GetComponent<Image>().sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(1, 1));

            }
            else
            {
                GameObject player = Instantiate(PlayerInfo);
                player.transform.parent = content;
                player.transform.localScale = new Vector3(1, 1, 1);
                player.transform.GetChild(0).GetComponent<Text>().text = "No." + (i + 1).ToString();
                player.transform.GetChild(1).GetComponent<Text>().text = name[i];
                player.transform.GetChild(2).GetComponent<Text>().text = score[i].ToString();
            }
            i++;
        }
    }

    void ShowCurScore()
    {
        Debug.Log("Player Score");
        // Uses the same formula as the posted score: 500 minus the integer average of the three
        // rounds.
        curScore.text = (500 - (score1 + score2 + score3) / 3).ToString();
        DayScore.text = DateMessage.DayScore.ToString();
        highScore.text = DateMessage.TopScore.ToString();
    }

    void PlayButtonLeft()
    {
        AllType[index_type].SetActive(false);
        DestroyRank();
        // Moving left from tab 0 wraps to tab 2; from any other tab it steps back by one.
        if (index_type == 0)
        {
            index_type=2;
            AllType[index_type].SetActive(true);
            CreateInfo(DateMessage.AllRankUserName,DateMessage.AllRankScore,DateMessage.AllRankUserId,DateMessage.AllRankHeadPic);
        }
        else if (index_type > 0)
        {
            index_type--;
            AllType[index_type].SetActive(true);
            if (index_type == 0)
            {
                // The day tab takes its avatars from AllHeadPic, as it does elsewhere.
                CreateInfo(DateMessage.DayRankUserName, DateMessage.DayRankScore, DateMessage.DayRankUserId, DateMessage.AllHeadPic);
            }
            if (index_type == 1)
            {
               CreateInfo(DateMessage.FriendRankUserName, DateMessage.FriendRankScore, DateMessage.FriendRankUserId, DateMessage.FriendRankHeadPic);
            }
        } 
    }

    void PlayButtonRight()
    {
        AllType[index_type].SetActive(false);
        DestroyRank();
        index_type = index_type + 1;
        // The modulo wraps tab 2 back to 0.
        index_type = index_type % 3;
        AllType[index_type].SetActive(true);
        if (index_type == 0)
        {
            CreateInfo(DateMessage.DayRankUserName, DateMessage.DayRankScore, DateMessage.DayRankUserId, DateMessage.AllHeadPic);
        }
        if (index_type == 1)
        {
            CreateInfo(DateMessage.FriendRankUserName, DateMessage.FriendRankScore, DateMessage.FriendRankUserId, DateMessage.FriendRankHeadPic);
        }
        if (index_type == 2)
        {
            CreateInfo(DateMessage.AllRankUserName, DateMessage.AllRankScore, DateMessage.AllRankUserId, DateMessage.AllRankHeadPic);
        }
    }

    void DestroyRank()
    {
        // Destroy takes effect at the end of the frame, so childCount stays fixed during the loop
        // and every row is removed.
        for (int i = 0; i < content.transform.childCount; i++)
        {
            GameObject.Destroy(content.transform.GetChild(i).gameObject);
        }  
    }

    public void SetTips()
    {
        tips = transform.Find("Tips").gameObject;
        tips.SetActive(false);
    }

    public void ShowTips(string Message)
    {
        // Looks up Canvas/Ranking/Tips on each call instead of using the cached field.
        tips = GameObject.Find("Canvas").transform.Find("Ranking/Tips").gameObject;
        message = tips.transform.Find("yuanyin").GetComponent<Text>();
        tips.SetActive(true);
        message.text = Message;
    }
}
