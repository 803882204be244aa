/*
 * Runs the three-round finger-timing game: a title slides past, the player holds the finger while
 * a 3-2-1 countdown plays, and the time from countdown end to release is measured in milliseconds.
 * Update polls GameMgr.Instance.FingerEvent every frame and picks the phase from IsStart,
 * Value_Close, IsDown, IsUp and the round counter Num. A result over 500 or an early release opens
 * the Lose screen. Otherwise the score slides off and a round banner plays before ResetGame starts
 * the next round. After round three it posts 500 minus the average score, loads the rankings and
 * opens the Ranking screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameInterface : MonoBehaviour
{
    private GameObject Tooth_top;
    private GameObject Tooth_down;
    /// <summary>
    /// True until the "1" of the countdown has been shown, so ShowTextCountDown does its work once
    /// per round; ResetGame sets it back.
    /// </summary>
    private bool IsShow = true;
    /// <summary>
    /// Set once PlayerScore has measured the release time; it also keeps GameResult running each
    /// frame while the finger is up.
    /// </summary>
    private bool IsFinger;
    private bool IsMove;
    /// <summary>
    /// Set when Close has brought the lower tooth to its end position.
    /// </summary>
    private bool IsResult;
    private Vector3 toothDownPos;
    private float CloseTime;
    /// <summary>
    /// Units per second for the lower tooth's shake in Waggle.
    /// </summary>
    private float toothSpeed = 80;
    /// <summary>
    /// Units per second for the lower tooth's closing move in Close.
    /// </summary>
    private float toothCloseSpeed = 2500;
    /// <summary>
    /// Index of the shown background in Bg; it starts at 0, so the first SetGameBg hides Bg[0].
    /// </summary>
    private int Bg_index;
    private GameObject player;
    private GameObject Score;
    private Image score1;
    private Image score2;
    private Image score3;
    private GameObject Lose;
    private List<GameObject> Bg = new List<GameObject>();
    /// <summary>
    /// Round counter: 0, 1 and 2 are rounds, and 3 sends the game to the ranking screen.
    /// </summary>
    private int Num;
    private float Score_Move_Speed = 1000;
    private GameObject Lose_early;
    private GameObject mask;
    private GameObject finger;
    private GameObject Rank;
    private GameObject UIStart;
    private GameObject count_down1;
    private GameObject count_down2;
    private GameObject count_down3;
    /// <summary>
    /// Measured release time in milliseconds; it stays cached until ResetGame sets it to 0.
    /// </summary>
    private int Player_Time;
    private GameObject start;
    private GameObject game;
    private Vector3 startPos;
    private Vector3 gamePos;
    /// <summary>
    /// Gates all play input; TitleMove sets it when the title animation ends.
    /// </summary>
    private bool IsStart;
    private GameObject Two;
    private GameObject Three;
    private Vector3 twoPos;
    private Vector3 threePos;
    private Vector3 ScoreSelfPos;
    /// <summary>
    /// Clock time at which the countdown reached zero; PlayerScore measures against it.
    /// </summary>
    private int nowMinute;
    private int nowSecond;
    private int nowMillisecond;
    /// <summary>
    /// Clock time at which the finger was released.
    /// </summary>
    private int overMinute;
    private int overSecond;
    private int overMillisecond;
    private int PlayerScore1;
    private int PlayerScore2;
    private int PlayerScore3;
    private float controlScore;
    private float waggleTime;
    private float titleTime;
    private float boutTime;
    /// <summary>
    /// Seconds left in the on-screen 3-2-1 text; Waggle also reads it to speed up the shake.
    /// </summary>
    private float textTime = 3;

    void Awake()
    {
        // Collects the five backgrounds player01 to player05 so SetGameBg can pick one by index.
        for (int i = 1; i <= 5; i++)
        {
            player = transform.Find("player0" + i).gameObject;
            Bg.Add(player);
        }
        Two = transform.Find("Two").gameObject;
        Three = transform.Find("Three").gameObject;
        // Start positions are cached here so ResetGame can put every animated object back.
        twoPos = Two.transform.localPosition;
        threePos = Three.transform.localPosition;
        score1 = transform.Find("Score/score1").GetComponent<Image>();
        score2 = transform.Find("Score/score2").GetComponent<Image>();
        score3 = transform.Find("Score/score3").GetComponent<Image>();
        start = transform.Find("start").gameObject;
        game = transform.Find("game").gameObject;
        startPos = start.transform.localPosition;
        gamePos = game.transform.localPosition;
        Tooth_top = transform.Find("Tooth_top").gameObject;
        Tooth_down = transform.Find("Tooth_down").gameObject;
        toothDownPos = Tooth_down.transform.localPosition;
        Score = transform.Find("Score").gameObject;
        // Lose, Lose_early, Ranking and UIStart are siblings under the parent, not children.
        Lose = transform.parent.Find("Lose").gameObject;
        ScoreSelfPos = Score.transform.localPosition;
        Lose_early = transform.parent.Find("Lose_early").gameObject;
        mask = transform.Find("mask").gameObject;
        finger = transform.Find("finger").gameObject;
        Rank = transform.parent.Find("Ranking").gameObject;
        UIStart = transform.parent.Find("UIStart").gameObject;
        count_down1 = transform.Find("1").gameObject;
        count_down2 = transform.Find("2").gameObject;
        count_down3 = transform.Find("3").gameObject;
    }
    void Start()
    {
        SetGameBg();
    }
    void Update()
    {        
        //标题动画效果
        if (Num == 0)
        {
            TitleMove();
        }

        // Shakes the lower tooth while the finger is held and the countdown is still running.
        if (GameMgr.Instance.FingerEvent.IsDown == true && GameMgr.Instance.FingerEvent.Value_Close != 0&&IsStart)
        {
            Waggle();
        }
        if (GameMgr.Instance.FingerEvent.IsDown == true&&IsStart)
        {
            CountDown();
        }
        // The countdown has reached zero: the tooth closes, and the release time is taken once the
        // finger lifts.
        if (GameMgr.Instance.FingerEvent.Value_Close == 0 && IsStart)
        {
            Close();
            if ((GameMgr.Instance.FingerEvent.IsDown==true)||IsFinger==false)
            {
                PlayerScore();
            }
        }
        // Runs each frame after release, so the score and the round banner animate through
        // GameResult.
        if ((IsFinger == true && GameMgr.Instance.FingerEvent.IsDown == false) || (IsResult == true && IsStart))
        {
            GameResult();
        }

        // A release before the countdown reaches zero loses the game at once.
        if (GameMgr.Instance.FingerEvent.Value_Close != 0 && GameMgr.Instance.FingerEvent.IsUp == true&&IsStart)
        {
            IsStart = false;
            Num = 0;
            Lose.SetActive(true);
            gameObject.SetActive(false);
            ResetGame();
        }
        // Fires after ScoreMove moves Num from 2 to 3. Ranking is activated before the events are
        // raised, so its Awake has subscribed by then.
        if (Num == 3)
        {
            Debug.Log("goto rank");
            IsStart = false;
            Num = 0;
            Rank.SetActive(true);
            gameObject.SetActive(false);
            // Posts 500 minus the integer average; for example, 420, 450 and 480 give 1350 / 3 =
            // 450, which posts 50.
            DateMessage.HttpPost("HiteFinger",(500-(PlayerScore1+PlayerScore2+PlayerScore3)/3));
            DateMessage dm = new DateMessage();
            dm.GetMyScore();
            // PlayerRank.ShowCurScore is subscribed to this event, and CreateInfo to the one
            // raised after GetDayRank.
            EventMessageSystem.RaiseSendPost();
            dm.GetDayRank();
            EventMessageSystem.RaiseSendRank(DateMessage.DayRankUserName, DateMessage.DayRankScore, DateMessage.DayRankUserId, DateMessage.AllHeadPic);
            dm.GetAllRank();
            dm.GetFriendRank();
            ResetGame();
        }
    }

    void ShowTextCountDown()
    {
        if (IsShow == true)
        {
            // Starting from 3, "3" shows for the first second and "2" after it.
            textTime -= Time.deltaTime;
            if (textTime > 2)
            {
                count_down3.SetActive(true);
            }
            if (textTime < 2)
            {
                count_down3.SetActive(false);
                count_down2.SetActive(true);
            }
            // When the countdown reaches zero, "1" flashes for 0.1 s and ClearCountDown then
            // resets textTime to 3.
            if (GameMgr.Instance.FingerEvent.Value_Close == 0)
            {
                IsShow = false;
                count_down2.SetActive(false);
                count_down1.SetActive(true);
                Invoke("ClearCountDown", 0.1F);
            }
        }
    }

    /// <summary>
    /// 倒计时3秒 2 1 并计时
    /// </summary>
    void CountDown()
    {
        // Counts Value_Close down by frame time. Once it drops below zero it is clamped to 0 and
        // the clock time is stored as the round's start.
        if (GameMgr.Instance.FingerEvent.Value_Close > 0)
        {
            GameMgr.Instance.FingerEvent.Value_Close -= Time.deltaTime;
        }
        if (GameMgr.Instance.FingerEvent.Value_Close < 0)
        {
            GameMgr.Instance.FingerEvent.Value_Close = 0;
            nowMinute = DateTime.Now.Minute;
            nowSecond = DateTime.Now.Second;
            nowMillisecond = DateTime.Now.Millisecond;
        }
        ShowTextCountDown();
    }

    void ClearCountDown()
    {
        count_down1.SetActive(false);
        textTime = 3;
    }

    void GameResult()
    {
        // Over 500 ms loses, and the Lose screen opens after 0.2 s.
        if (PlayerScore() > 500)
        {
            Invoke("OpenLoseInterface", 0.2F);
        }

        // The score is shown only while the finger is up.
        if (PlayerScore() <= 500 && GameMgr.Instance.FingerEvent.IsDown == false)
        {
            ShowScore();
        }
    }

    int PlayerScore()
    {
        // The time is measured only on the first call after release. Later calls return the cached
        // Player_Time until ResetGame clears IsFinger.
        if ((IsFinger == false) && (GameMgr.Instance.FingerEvent.IsDown == false))
        {
            finger.SetActive(false);
            IsFinger = true;
            controlScore = 0;
            overMinute = DateTime.Now.Minute;
            overSecond = DateTime.Now.Second;
            overMillisecond = DateTime.Now.Millisecond;
            // A change of minute adds 60 to overSecond, so 59.900 to 0.200 is compared as second
            // 59 against second 60.
            if (overMinute != nowMinute)
            {
                overSecond += 60;
            }
            // Within one second the time is the millisecond difference; for example, 12.300 to
            // 12.750 gives 450.
            if (overSecond == nowSecond)
            {
                Player_Time = overMillisecond - nowMillisecond;
            }
            if (overSecond > nowSecond)
            {
                if (overMillisecond == nowMillisecond)
                {
                    Debug.Log(1);
                    Player_Time = 999;
                }
                if (overMillisecond > nowMillisecond)
                {
                    // For example, 12.300 to 13.700 gives 1000 + 400 = 1400.
                    Player_Time = 1000 + (overMillisecond - nowMillisecond);
                }
                if (overMillisecond < nowMillisecond)
                {
                    // For example, 12.800 to 13.100 gives 1000 - 700 = 300.
                    Player_Time = 1000 - (nowMillisecond - overMillisecond);
                }
            }
        }
        return Player_Time;
    }

    void ShowScore()
    {
        // Num picks which round's slot is filled, both here and in PlayerRank's static fields.
        if (Num == 0)
        {
            PlayerRank.score1 = PlayerScore();
            PlayerScore1 = PlayerScore();
        }
        if (Num == 1)
        {
            PlayerRank.score2 = PlayerScore();
            PlayerScore2 = PlayerScore();
        }
        if (Num == 2)
        {
            PlayerRank.score3 = PlayerScore();
            PlayerScore3 = PlayerScore();
        }
        if (PlayerScore() >= 0)
        {
            int score = PlayerScore();
            // Splits the score into digits: 347 gives 3, 4 and 7, each shown with the matching
            // sprite from allNum.
            int _score1 = score / 100;
            int _score2 = (score % 100) / 10;
            int _score3 = (score % 100) % 10;
            score1.sprite = GameMgr.Instance.UIMgr.allNum[_score1];

            score2.sprite = GameMgr.Instance.UIMgr.allNum[_score2];

            score3.sprite = GameMgr.Instance.UIMgr.allNum[_score3];
        }
        ScoreMove();
    }

    void ScoreMove()
    {
        // The score panel slides left at 1000 units per second until it passes x = -790.
        if (Score.transform.localPosition.x > -790)
        {
            Score.transform.Translate(Vector3.left * Score_Move_Speed * Time.deltaTime);
        }
        if (Score.transform.localPosition.x < -790)
        {
            // Num == 2 is checked first, so round three goes straight to 3 without a banner.
            if (Num == 2)
            {
                Num++;
            }
            if (Num == 0)
            {
                BoutMove(Two);
            }
            if (Num == 1)
            {
                BoutMove(Three);
            }
        }
    }

    /// <summary>
    /// Restores every position, flag and timer for a new round and picks a new background; Num is
    /// left to the caller.
    /// </summary>
    void ResetGame()
    {
        Score.transform.localPosition = ScoreSelfPos;
        SetGameBg();
        IsResult = false;
        IsFinger = false;
        IsShow = true;
        count_down1.SetActive(false);
        count_down2.SetActive(false);
        count_down3.SetActive(false);
        ClearCountDown();
        GameMgr.Instance.FingerEvent.IsDown = false;
        GameMgr.Instance.FingerEvent.IsUp = false;
        Player_Time = 0;
        titleTime = 0;
        boutTime = 0;
        // Value_Close goes back to -1, so it is neither the zero that means the countdown ended
        // nor a running countdown.
        GameMgr.Instance.FingerEvent.Value_Close = -1;
        Tooth_down.transform.localPosition = toothDownPos;
        start.transform.localPosition = startPos;
        game.transform.localPosition = gamePos;
        Two.transform.localPosition = twoPos;
        Three.transform.localPosition = threePos;
        finger.SetActive(true);
    }

    void OpenLoseInterface()
    {
        Num = 0;
        IsStart = false;
        finger.SetActive(false);
        ResetGame();
        gameObject.SetActive(false);
        Lose.SetActive(true);
    }

    void Waggle()//手指抖动效果
    {
        waggleTime += Time.deltaTime;
        // While textTime is above 2, one shake cycle takes 0.38 s; after that it drops to 0.2 s.
        if (textTime > 2)
        {
            if (waggleTime < 0.2)
            {
                Tooth_down.transform.Translate(Vector3.down * toothSpeed * Time.deltaTime);
            }
            if (waggleTime > 0.2)
            {
                Tooth_down.transform.Translate(Vector3.up * toothSpeed * Time.deltaTime);
            }
            if (waggleTime > 0.38)
            {
                // Snapping back to the cached position each cycle stops frame-time drift from
                // building up.
                Tooth_down.transform.localPosition = toothDownPos;
                waggleTime = 0;
            }
        }
        if (textTime < 2)
        {
            if (waggleTime < 0.12)
            {
                Tooth_down.transform.Translate(Vector3.down * toothSpeed * Time.deltaTime);
            }
            if (waggleTime > 0.12)
            {
                Tooth_down.transform.Translate(Vector3.up * toothSpeed * Time.deltaTime);
            }
            if (waggleTime > 0.2)
            {
                Tooth_down.transform.localPosition = toothDownPos;
                waggleTime = 0;
            }
        }
        
    }

    void Close()//合上手指动画组件
    {
        CloseTime += Time.deltaTime;
        // The tooth moves up until it passes y = -450, is clamped there, and the result is
        // flagged.
        if (Tooth_down.transform.localPosition.y < -450)
        {
            Tooth_down.transform.Translate(Vector3.up * toothCloseSpeed * Time.deltaTime);
        }
        if (Tooth_down.transform.localPosition.y > -450)
        {
            Tooth_down.transform.localPosition = new Vector3(toothDownPos.x, -450, toothDownPos.z);
            IsResult = true;
        }
    }

    void SetGameBg()//随机选取背景
    {
        Bg[Bg_index].SetActive(false);
        // Random.Range with ints excludes the maximum, so the index is 0 to 4.
        Bg_index = UnityEngine.Random.Range(0, 5);
        Bg[Bg_index].SetActive(true);
        Debug.Log("Set Bg");
    }

    void TitleMove()
    {
        Debug.Log("title start move");
        // The timeline: a 0.5 s pause with the mask on, then "start" slides to x = 0, holds until
        // titleTime passes 1 and slides out to -990.
        if (titleTime < 0.5)
        {
            mask.SetActive(true);
            titleTime += Time.deltaTime;
        }
        if (start.transform.localPosition.x > 0 && titleTime > 0.5)
        {
            start.transform.Translate(Vector3.left * 4000 * Time.deltaTime);
        }
        if (start.transform.localPosition.x <= 0 && titleTime <= 1)
        {
            start.transform.localPosition = new Vector3(0, startPos.y, 0);
            titleTime += Time.deltaTime;
        }
        if (titleTime > 1f)
        {
            if (start.transform.localPosition.x > -990)
            {
                start.transform.Translate(Vector3.left * 4000 * Time.deltaTime);
            }
        }
        if (start.transform.localPosition.x < -990)
        {
            start.transform.localPosition = new Vector3(-990, startPos.y, 0);
        }

        // The exact comparisons with -990 work because of the clamp above; "game" then repeats the
        // slide-in, holds until 1.5 and slides out.
        if (start.transform.localPosition.x == -990)
        {
            if (game.transform.localPosition.x > 0)
            {
                game.transform.Translate(Vector3.left * 4000 * Time.deltaTime);
            }
        }

        if (start.transform.localPosition.x == -990)
        {
            if (game.transform.localPosition.x <= 0 && titleTime <= 1.5)
            {
                game.transform.localPosition = new Vector3(0, gamePos.y, 0);
                titleTime += Time.deltaTime;
            }
        }

        if (start.transform.localPosition.x == -990&&titleTime>1.5)
        {
            if (game.transform.localPosition.x > -990)
            {
                game.transform.Translate(Vector3.left * 4000 * Time.deltaTime);
            }
        }

        // Once "game" passes -990, play is enabled and the mask is removed.
        if (start.transform.localPosition.x == -990)
        {
            if (game.transform.localPosition.x < -990)
            {
                game.transform.localPosition = new Vector3(-990, startPos.y, 0);
                IsStart = true;
                mask.SetActive(false);
            }
        }
        Debug.Log("title end move");
    }

    void BoutMove(GameObject obj)
    {
        // Plays the same slide-in, hold and slide-out as TitleMove for a round banner, driven by
        // boutTime.
        if (boutTime < 0.5)
        {
            boutTime += Time.deltaTime;
        }
        if (obj.transform.localPosition.x > 0 && boutTime > 0.5)
        {
            mask.SetActive(true);
            obj.transform.Translate(Vector3.left * 4000 * Time.deltaTime);
        }
        if (obj.transform.localPosition.x <= 0 && boutTime <= 1)
        {
            obj.transform.localPosition = new Vector3(0, obj.transform.localPosition.y, 0);
            boutTime += Time.deltaTime;
        }
        if (boutTime > 1f)
        {
            if (obj.transform.localPosition.x > -990)
            {
                obj.transform.Translate(Vector3.left * 4000 * Time.deltaTime);
            }
        }
        // When the banner leaves, the round is reset and Num advances; ResetGame also returns the
        // banner and boutTime to their start.
        if (obj.transform.localPosition.x < -990)
        {
            obj.transform.localPosition = new Vector3(-990,obj.transform.localPosition.y, 0);
            mask.SetActive(false);
            ResetGame();
            Num++;
        }
    }
}
