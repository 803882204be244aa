/*
 * Runs one round of the shooting game. While the round lasts, each pick places a player or an
 * enemy target at one of six slots and slides it sideways until its x passes ±789, turning the gun
 * to follow it; of the first six picks, two are players. A left click while
 * ShootPlayShoot.IsPlayAni is set raises sendscore, whose handler ShootRange scores an enemy
 * inside the range or ends the game on a player. Once AllNum passes 6, the score goes to the
 * ranking panel and the counters reset.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShootPlayGame : MonoBehaviour
{
    private Animator ani;
    private GameObject target;
    private GameObject player;
    private GameObject gun;
    private GameObject fire;
    private GameObject mask;
    private Vector3 SelfLocalScale;
    private int moveSpeed = 780;
    private int value = 0;
    private bool IsPlay = false;
    private float Ani_time = 0;
    private Image score1;
    private Image score2;

    private Button Shoot;
    private GameObject Rank;
    private GameObject ShootStart;
    private GameObject Lose;
    /// <summary>
    /// Kind of the current pick: 0 is a player that ends the game if shot, while 1 and 2 are both
    /// handled as enemy targets.
    /// </summary>
    private int style = 0;
    /// <summary>
    /// Slot of the current pick, shared by the move, aim, hit and reset code; slots 0-2 use the
    /// bound -789 and slots 3-5 use 789.
    /// </summary>
    private int index;
    /// <summary>
    /// True when a new pick is due: cleared when a pick starts, and set again by OnlyMove when the
    /// pick ends and by InitGame.
    /// </summary>
    private bool IsRan = true;
    private bool IsMove = true;
    private Vector3 SelfPos;
    private int AllNum = 0;
    private int PlayerNum = 0;
    private List<GameObject> Target = new List<GameObject>();
    private List<GameObject> Player = new List<GameObject>();
    private void Awake()
    {
        gun = transform.Find("Gun").gameObject;
        fire = gun.transform.Find("fire").gameObject;
        score1 = transform.Find("score/score1").GetComponent<Image>();
        score2 = transform.Find("score/score2").GetComponent<Image>();
        for (int i = 1; i <= 6; i++)
        {
            target = transform.Find("Target/target" + i).gameObject;
            Target.Add(target);
            player = transform.Find("Player/player" + i).gameObject;
            Player.Add(player);
        }
        Rank = transform.parent.Find("Ranking").gameObject;
        Lose = transform.parent.Find("Lose").gameObject;
        ShootStart = transform.parent.Find("ShootStart").gameObject;
        Shoot = transform.Find("Gun/gun").GetComponent<Button>();
        mask = transform.Find("Gun/gun/mask").gameObject;
        Shoot.onClick.AddListener(ShootTarget);
        // Subscribing here makes RaiseSendScore in Update run ShootRange as the hit check.
        MessageEventSystem.sendscore += ShootRange;
    }

    void Update()
    {
        if (AllNum <= 6)
        {
            TargetMove();
        }
        // AllNum reaches 7 when the pick after the sixth starts, so this runs on the next frame:
        // it hands the score to Shootrank, swaps to the ranking panel, posts the score and
        // requests ranks through ShootUIMgr, then zeroes the counters and shows a single 0 digit.
        if (AllNum > 6)
        {
            Shootrank.score = value;
            Rank.SetActive(true);
            gameObject.SetActive(false);
			Debug.Log("123456");
            ShootGameMgr.Instance.ShootUIMgr.HttpPost("MilkCow", value);
            ShootGameMgr.Instance.ShootUIMgr.GetMyScore();
            MessageEventSystem.RaiseSendPost();
            ShootGameMgr.Instance.ShootUIMgr.GetDayRank();
            MessageEventSystem.RaiseSendRank(ShootGameMgr.Instance.ShootUIMgr.DayRankUserName, ShootGameMgr.Instance.ShootUIMgr.DayRankScore, ShootGameMgr.Instance.ShootUIMgr.DayRankUserId, ShootGameMgr.Instance.ShootUIMgr.AllHeadPic);
            ShootGameMgr.Instance.ShootUIMgr.GetAllRank();
            ShootGameMgr.Instance.ShootUIMgr.GetFriendRank();
            AllNum = 0;
            PlayerNum = 0;
            value = 0;
            score1.sprite = ShootGameMgr.Instance.ShootUIMgr.allNum[value];
            score2.transform.gameObject.SetActive(false);
        }
        // A shot needs the left button down, the IsPlayAni flag from ShootPlayShoot, an unpaused
        // time scale of 1, and no hit animation already running.
        if (Input.GetMouseButtonDown(0) && ShootPlayShoot.IsPlayAni && Time.timeScale == 1 && !IsPlay)
        {
            mask.SetActive(true);
            fire.SetActive(true);
            // The hit check runs before the animation; on a player it hides this object, and style
            // stays 0, so no animation starts.
            MessageEventSystem.RaiseSendScore();
            if (style == 1 || style == 2)
            {
                ani = Target[index].transform.GetComponent<Animator>();
                ani.SetBool("IsPlay", true);
                SelfLocalScale = Target[index].transform.localScale;
                Target[index].transform.localScale = new Vector3(SelfLocalScale.x - 0.1f, SelfLocalScale.y - 0.1f, SelfLocalScale.z);
                IsPlay = true;
            }
        }
        if (IsPlay && Time.timeScale == 1)
        {
            Ani_time += Time.deltaTime;
            // After 0.2 s an enemy hit has its animation and its 0.1 shrink undone, and IsPlayAni
            // is cleared, so another shot needs a fresh pointer down.
            if (Ani_time >= 0.2f)
            {
                if (style == 1 || style == 2)
                {
                    mask.SetActive(false);
                    ani.SetBool("IsPlay", false);
                    ShootPlayShoot.IsPlayAni = false;
                    Target[index].transform.localScale = SelfLocalScale;
                }
                IsPlay = false;
                fire.SetActive(false);
                Ani_time = 0;
            }
        }
    }
    /// <summary>
    /// 枪靶移动
    /// </summary>
    private void TargetMove()
    {
        // AllTargetNum runs first so style is current; the two movers then test disjoint style
        // values, so only one of them acts per frame.
        AllTargetNum();
        PlayControlMove();
        EnemyControlMove();
    }
    /// <summary>
    /// 枪靶种类
    /// </summary>
    private void AllTargetNum()
    {
        // The overrides hold the round at two players: PlayerNum 2 forces an enemy, no player by
        // pick 5 forces one there, and one player by pick 6 forces the second. For example,
        // enemies on picks 1-4 give players on picks 5 and 6.
        if (IsRan)
        {
            style = Random.Range(0, 3);
            AllNum++;
            if (PlayerNum == 2)
            {
                style = 1;
            }
            if (AllNum == 5 && PlayerNum == 0)
            {
                style = 0;
            }
            if (AllNum == 6 && PlayerNum == 1)
            {
                style = 0;
            }
            if (style == 0)
            {
                PlayerNum++;
            }
        }
    }
    /// <summary>
    /// 玩家控制移动
    /// </summary>
    private void PlayControlMove()
    {
        if (style == 0)
        {
            if (IsRan)
            {
                // Random.Range with ints excludes the upper bound, so the slot is 0-5; the start
                // position and scale are saved so the pick can be put back.
                index = Random.Range(0, 6);
                SelfPos = Player[index].transform.localPosition;
                SelfLocalScale = Player[index].transform.localScale;
                ControlGunRotate(Player[index].transform.localPosition, gun.transform.localPosition, -1);
                IsRan = false;
                IsMove = true;
            }
            switch (index)
            {
                // Slots 0-2 move until x is -789 or below, and slots 3-5 until x is 789 or above;
                // players pass symbol -1 and enemies pass 1.
                case 0: OnlyMove(Player, -789, 0, moveSpeed, -1); break;
                case 1: OnlyMove(Player, -789, 0, moveSpeed, -1); break;
                case 2: OnlyMove(Player, -789, 0, moveSpeed, -1); break;
                case 3: OnlyMove(Player, 789, 1, moveSpeed, -1); break;
                case 4: OnlyMove(Player, 789, 1, moveSpeed, -1); break;
                case 5: OnlyMove(Player, 789, 1, moveSpeed, -1); break;
            }
            ControlGunRotate(Player[index].transform.localPosition, gun.transform.localPosition, 1);
        }
    }
    /// <summary>
    /// 枪靶只能移动的方法
    /// </summary>
    private void OnlyMove(List<GameObject> list, int value, int type, int speed, int symbol)
    {
        // Moves list[index] along its own left axis times symbol while IsMove holds and x is
        // inside the bound; otherwise it restores the saved position and scale and sets IsRan so
        // the next frame draws a new pick. The value parameter shadows the score field.
        if (type == 0)
        {
            if (list[index].transform.localPosition.x > value && IsMove)
            {
                list[index].transform.Translate(symbol * Vector3.left * speed * Time.deltaTime);
            }
            else
            {
                list[index].transform.localPosition = SelfPos;
                list[index].transform.localScale = SelfLocalScale;
                IsMove = false;
                IsRan = true;
            }
        }
        if (type == 1)
        {
            if (list[index].transform.localPosition.x < value && IsMove)
            {
                list[index].transform.Translate(symbol * Vector3.left * speed * Time.deltaTime);
            }
            else
            {
                list[index].transform.localPosition = SelfPos;
                list[index].transform.localScale = SelfLocalScale;
                IsMove = false;
                IsRan = true;
            }
        }
    }
    /// <summary>
    /// 敌人控制移动
    /// </summary>
    private void EnemyControlMove()
    {
        if (style == 1 || style == 2)
        {
            if (IsRan)
            {
                index = Random.Range(0, 6);
                SelfLocalScale = Target[index].transform.localScale;
                SelfPos = Target[index].transform.localPosition;
                ControlGunRotate(Target[index].transform.localPosition, gun.transform.localPosition, -1);
                IsRan = false;
                IsMove = true;
            }
            switch (index)
            {
                case 0: OnlyMove(Target, -789, 0, moveSpeed, 1); break;
                case 1: OnlyMove(Target, -789, 0, moveSpeed, 1); break;
                case 2: OnlyMove(Target, -789, 0, moveSpeed, 1); break;
                case 3: OnlyMove(Target, 789, 1, moveSpeed, 1); break;
                case 4: OnlyMove(Target, 789, 1, moveSpeed, 1); break;
                case 5: OnlyMove(Target, 789, 1, moveSpeed, 1); break;
            }
            ControlGunRotate(Target[index].transform.localPosition, gun.transform.localPosition, 1);
        }
    }
    /// <summary>
    /// 控制抢的旋转
    /// </summary>
    private void ControlGunRotate(Vector3 pos1, Vector3 pos2, int value)
    {
        // Vector3.Angle is unsigned, so the slot side picks the sign: for an angle of 30 with
        // value 1, slots 0-2 turn the gun +30 degrees about its forward axis and slots 3-5 turn it
        // -30. The -1 call made when a pick starts turns the gun the opposite way.
        Vector3 dir = pos1 - pos2;
        float angle = Vector3.Angle(gun.transform.up, dir);
        if (index < 3)
        {
            gun.transform.Rotate(gun.transform.forward, value * angle);
        }
        if (index > 2)
        {
            gun.transform.Rotate(gun.transform.forward, -value * angle);
        }
    }
    /// <summary>
    /// 射击目标
    /// </summary>
    private void ShootTarget()
    {
        Invoke("SetFire", 0.1f);
    }
    /// <summary>
    /// 射击范围内
    /// </summary>
    private void ShootRange()
    {
        // Shooting while a player is moving ends the game: the round resets, the Lose panel shows
        // and this panel hides.
        if (style == 0)
        {
            InitGame();
            fire.SetActive(false);
            Lose.SetActive(true);
            gameObject.SetActive(false);
        }
        if (style == 1 || style == 2)
        {
            ControlTargetRange(Target);
        }
    }
    /// <summary>
    /// 控制目标范围
    /// </summary>
    private void ControlTargetRange(List<GameObject> target)
    {
        // Every slot uses the same open range -789 < x < 789, so any enemy still inside it scores.
        switch (index)
        {
            case 0:
            case 5:
                if (target[index].transform.localPosition.x > -789 && target[index].transform.localPosition.x < 789)
                {
                    ShowScore();
                }
                break;
            case 1:
            case 4:
                if (target[index].transform.localPosition.x > -789 && target[index].transform.localPosition.x < 789)
                {
                    ShowScore();
                }
                break;
            case 2:
            case 3:
                if (target[index].transform.localPosition.x > -789)
                {
                    if (target[index].transform.localPosition.x < 789)
                    {
                        ShowScore();
                    }
                }
                break;
        }
    }
    /// <summary>
    /// 显示分数
    /// </summary>
    private void ShowScore()
    {
        // Each digit has its own image: a score of 13 shows allNum[3] in score1 and allNum[1] in
        // score2, which is only turned on from 10.
        value++;
        if (value < 10)
        {
            score1.sprite = ShootGameMgr.Instance.ShootUIMgr.allNum[value];
        }
        if (value >= 10)
        {
            score2.transform.gameObject.SetActive(true);
            score1.sprite = ShootGameMgr.Instance.ShootUIMgr.allNum[value % 10];
            score2.sprite = ShootGameMgr.Instance.ShootUIMgr.allNum[value / 10];
        }
    }
    /// <summary>
    /// 初始化游戏
    /// </summary>
    private void InitGame()
    {
        // Restores the time scale, score display and counters, and puts the moving object back at
        // its start so the next round begins with a fresh pick.
        Time.timeScale = 1;
        value = 0;
        score1.sprite = ShootGameMgr.Instance.ShootUIMgr.allNum[value];
        score2.transform.gameObject.SetActive(false);
        AllNum = 0;
        if (style == 0)
        {
            Player[index].transform.localPosition = SelfPos;
        }
        if (style == 1 || style == 2)
        {
            Target[index].transform.localPosition = SelfPos;
        }
        IsRan = true;
        PlayerNum = 0;
    }
    private void SetFire()
    {
        fire.SetActive(false);
    }
}
