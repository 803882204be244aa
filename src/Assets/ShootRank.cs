/*
 * Drives the ranking panel. Awake finds three board tabs, the row container, the buttons and the
 * score labels, then subscribes to MessageEventSystem so that posted scores reach ShowScore and
 * rank data reaches ShowRank. The left and right buttons move index_type through 0, 1 and 2; each
 * move clears the existing rows and rebuilds them from the day, friend or all-time lists held by
 * ShootUIMgr. Each row is an instance of the shoot/self_rank prefab placed under content, and its
 * avatar is loaded from the URL cached for that user id. Reset clears ShootUIMgr's data, returns
 * to the first tab and hands control back to the start panel.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Shootrank : MonoBehaviour
{
    /// <summary>
    /// Parent of the rank rows: DestroyRank empties it and ShowRank fills it.
    /// </summary>
    Transform content;
    Button reset;
    Button quit;

    Text DayScore;   //日分數
    Text highScore;  //最高分數
    Text getscore;   //玩家得分數

    //單個分數類型
    public static int score = 0;

    //磐石佈置
    GameObject PlayerInfo;
    /// <summary>
    /// Temporary slot used only while Awake collects the three tab panels.
    /// </summary>
    GameObject type;

    //當前界面顯示的下標
    int index_type = 0;

    //左右按钮
    Button left;
    Button right;
    /// <summary>
    /// Start panel found as a sibling under the same parent; ResetGame switches back to it.
    /// </summary>
    GameObject uiStart;

    //總的排行榜类型数
    List<GameObject> AllType = new List<GameObject>();

    /// <summary>
    /// Panels type0, type1 and type2 stand for index_type 0 (day), 1 (friend) and 2 (all-time),
    /// matching the lists that PlayButtonLeft and PlayButtonRight pass to ShowRank; only the first
    /// is activated here.
    /// </summary>
    private void Awake()
    {
        for (int i = 0; i < 3; i++)
        {
            type = transform.Find("TopType/type" + i).gameObject;
            AllType.Add(type);
        }
        AllType[index_type].SetActive(true);

        left = transform.Find("TopType/left").GetComponent<Button>();
        right = transform.Find("TopType/right").GetComponent<Button>();
        left.onClick.AddListener(PlayButtonLeft);
        right.onClick.AddListener(PlayButtonRight);
        content = transform.Find("Rank/view/content");
        reset = transform.Find("Reset").GetComponent<Button>();
        quit = transform.Find("Quit").GetComponent<Button>();
        reset.onClick.AddListener(ResetGame);
        quit.onClick.AddListener(QuitGame);

        uiStart = transform.parent.Find("ShootStart").gameObject;

        DayScore = transform.Find("Self/CurScore").GetComponent<Text>();
        highScore = transform.Find("Self/HighScore").GetComponent<Text>();
        getscore = transform.Find("Self/Score").GetComponent<Text>();

        //預製體
        PlayerInfo = Resources.Load("shoot/self_rank") as GameObject;
        // The handlers stay subscribed for the component's lifetime, and ShowRank's parameter list
        // has to match the delegate type of sendrank.
        MessageEventSystem.sendpost += ShowScore;
        MessageEventSystem.sendrank += ShowRank;
    }


    private void ResetGame()
    {
        // Clearing ShootUIMgr's lists and avatar caches first means the next fetch appends into
        // empty lists and adds cache keys without hitting duplicates.
        ShootGameMgr.Instance.ShootUIMgr.ClearAll();
        index_type = 0;
        // Panel 0 is switched on and panels 1 and 2 off explicitly, so the result is the same
        // whichever tab was showing.
        AllType[index_type].SetActive(true);
        AllType[1].SetActive(false);
        AllType[2].SetActive(false);
        DestroyRank();
        // The start panel is shown before this object is deactivated, which hands control back to
        // ShootStart.
        uiStart.SetActive(true);
        gameObject.SetActive(false);
    }

    private void QuitGame()
    {
        index_type = 0;
        AllType[index_type].SetActive(true);
        AllType[1].SetActive(false);
        AllType[2].SetActive(false);

        // Application.Quit has no effect inside the Unity editor, so there the panel only returns
        // to the first tab.
        Application.Quit();
    }



    //上传玩家分数的回调
    private void ShowScore()
    {
        Debug.Log("showscore");
        // Here score is the static field; DayScore and TopScore are filled by
        // ShootUIMgr.URLMyResponseMessage.
        getscore.text = score.ToString();
        DayScore.text = ShootGameMgr.Instance.ShootUIMgr.DayScore.ToString();
        highScore.text = ShootGameMgr.Instance.ShootUIMgr.TopScore.ToString();
    }

    //显示排行榜
    private void ShowRank(List<string> name, List<int> score, List<string> id, Dictionary<string, string> sprite)
    {
        //创建排名信息
        //更新界面信息
        int num = 0;
        // The lists are read by position, so name[num] and score[num] belong to id[num], and name
        // and score need at least as many entries as id; inside this method score is the parameter
        // list, which hides the static field of the same name.
        foreach (string userid in id)
        {
            if (sprite.ContainsKey(userid) && sprite[userid] != string.Empty)
            {
                WWW www = new WWW(sprite[userid]);

                while (true)
                {
                    if (www.isDone)
                    {
                       
                        break;
                    }
                }
                Texture2D texture = www.texture;

                
                GameObject player = Instantiate(PlayerInfo);
                // Assigning parent directly keeps the world transform, so the local scale is reset
                // to 1 right after to undo any scaling picked up from content.
                player.transform.parent = content;
                player.transform.localScale = new Vector3(1, 1, 1);
                // The prefab's children are used by position: 0 is the rank label (num 0 shows
                // "No.1"), 1 the name, 2 the score and 3 the avatar Image.
                player.transform.GetChild(0).GetComponent<Text>().text = "No." + (num + 1);
                player.transform.GetChild(1).GetComponent<Text>().text = name[num];
                player.transform.GetChild(2).GetComponent<Text>().text = score[num].ToString();
                // The sprite covers the whole texture, and its normalized pivot (1,1) is the
                // top-right corner.
                player.transform.GetChild(3).GetComponent<Image>().sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(1, 1));
            }
            else
            {
                GameObject player = Instantiate(PlayerInfo);
                player.transform.parent = content;
                player.transform.localScale = new Vector3(1, 1, 1);
                player.transform.GetChild(0).GetComponent<Text>().text = "No." + (num + 1);
                player.transform.GetChild(1).GetComponent<Text>().text = name[num];
                player.transform.GetChild(2).GetComponent<Text>().text = score[num].ToString();
            }
            num++;
        }
    }

    /// <summary>
    /// Steps back one tab and wraps around: 0 goes to 2, 2 to 1 and 1 to 0; the current panel is
    /// hidden and its rows destroyed before the index changes, so rows from two boards never mix.
    /// </summary>
    void PlayButtonLeft()
    {
        AllType[index_type].SetActive(false);
        DestroyRank();
        if (index_type==0)
        {
            index_type = 2;
            AllType[index_type].SetActive(true);
            ShowRank(ShootGameMgr.Instance.ShootUIMgr.AllRankUserName, ShootGameMgr.Instance.ShootUIMgr.AllRankScore, 
                ShootGameMgr.Instance.ShootUIMgr.AllRankUserId, ShootGameMgr.Instance.ShootUIMgr.AllRankHeadPic);
        }
        else if (index_type>0)
        {
            index_type--;
            AllType[index_type].SetActive(true);
            if (index_type==0)
            {
                // The day board pairs its lists with AllHeadPic, the avatar cache that
                // ShootUIMgr.GetDayRank fills.
                ShowRank(ShootGameMgr.Instance.ShootUIMgr.DayRankUserName, ShootGameMgr.Instance.ShootUIMgr.DayRankScore,
                ShootGameMgr.Instance.ShootUIMgr.DayRankUserId, ShootGameMgr.Instance.ShootUIMgr.AllHeadPic);
            }
            if (index_type == 1)
            {
                ShowRank(ShootGameMgr.Instance.ShootUIMgr.FriendRankUserName, ShootGameMgr.Instance.ShootUIMgr.FriendRankScore, 
                    ShootGameMgr.Instance.ShootUIMgr.FriendRankUserId, ShootGameMgr.Instance.ShootUIMgr.FriendRankHeadPic);

            }
        }
    }

    /// <summary>
    /// Steps forward and wraps through the modulo: 0 goes to 1, 1 to 2, and 2 becomes 3 % 3 = 0.
    /// </summary>
    void PlayButtonRight()
    {
        AllType[index_type].SetActive(false);
        DestroyRank();
        index_type++;
        index_type %= 3;
        AllType[index_type].SetActive(true);
        if (index_type == 0)
        {
            ShowRank(ShootGameMgr.Instance.ShootUIMgr.DayRankUserName, ShootGameMgr.Instance.ShootUIMgr.DayRankScore,
                ShootGameMgr.Instance.ShootUIMgr.DayRankUserId, ShootGameMgr.Instance.ShootUIMgr.AllHeadPic);
        }
        if (index_type == 1)
        {
            ShowRank(ShootGameMgr.Instance.ShootUIMgr.FriendRankUserName, ShootGameMgr.Instance.ShootUIMgr.FriendRankScore,
                ShootGameMgr.Instance.ShootUIMgr.FriendRankUserId, ShootGameMgr.Instance.ShootUIMgr.FriendRankHeadPic);

        }
        if (index_type == 2)
        {
            ShowRank(ShootGameMgr.Instance.ShootUIMgr.AllRankUserName, ShootGameMgr.Instance.ShootUIMgr.AllRankScore,
                ShootGameMgr.Instance.ShootUIMgr.AllRankUserId, ShootGameMgr.Instance.ShootUIMgr.AllRankHeadPic);
        }
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so childCount and the child indices stay stable
    /// while this loop runs.
    /// </summary>
    void DestroyRank()
    {
        for (int i = 0; i < content.transform.childCount; i++)
        {
            Destroy(content.transform.GetChild(i).gameObject);
        }
    }
}
