/*
 * Animates the start panel in a loop while the start button pulses and tilts. A finger slides to a
 * fixed point; then the lower tooth opens slowly, holds, and snaps shut as the finger flees back,
 * and Reset restarts the cycle with a new background. IsFinger and IsTooth choose which phase
 * Update runs. Clicking the button resets the animation, shows PlayGame and hides this panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StartShow : MonoBehaviour
{

    private GameObject finger;
    private GameObject hint;
    private float fingerMoveSpeed = 500;
    private float fingerFleeSpeed = 1300;
    private float toothOpenSpeed = 100;
    private float toothCloseSpeed = 1200;
    private GameObject ToothTop;
    private GameObject ToothDown;
    private GameObject player;
    private int Bg_Index = 0;
    private List<GameObject> Bg = new List<GameObject>();
    private float toothTime = 0;
    private bool IsTooth = false;
    private bool IsMove = true;
    private bool IsFinger = true;
    private Vector3 fingerSelfPos;
    private Vector3 toothSelfPos;
    private Vector3 fingerMoveToPos;
    private int[] Rota = { 15, -15 };

    private Button Button_Start;

    private float Num;
    private float Value;
    private int index = 0;
    private GameObject PlayGame;
    // Use this for initialization
    private void Awake()
    {
        for (int i = 1; i <= 5; i++)
        {
            player = transform.Find("player0" + i).gameObject;
            Bg.Add(player);
        }
        hint = transform.Find("hint").gameObject;
        finger = transform.Find("finger").gameObject;
        Button_Start = transform.Find("Button_Start").GetComponent<Button>();
        Button_Start.onClick.AddListener(PlayGameStart);
        ToothTop = transform.Find("Tooth_Top").gameObject;
        ToothDown = transform.Find("Tooth_Down").gameObject;
        PlayGame = transform.parent.Find("PlayGame").gameObject;
        fingerSelfPos = finger.transform.localPosition;
        toothSelfPos = ToothDown.transform.localPosition;
        fingerMoveToPos = new Vector3(84, -530, 0);
    }
    void Start()
    {
        SetBg();
        Reset();
    }

    // Update is called once per frame
    void Update()
    {
        Num += Time.deltaTime;
        if (Num >= 0.5f)
        {
            Value += Time.deltaTime;
            PlayButtonRotate();
        }
        if (IsFinger)
        {
            FingerMove();
        }
        if (IsTooth)
        {
            ToothMove();
        }
    }
    /// <summary>
    /// 播放按钮旋转
    /// </summary>
    private void PlayButtonRotate()
    {
        Button_Start.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        // Num resets only while index is even, after a +15/-15 pair has brought the button back to
        // its start angle, so each cycle ends upright at scale 1, which holds until Num reaches
        // 0.5 again.
        if (Num >= 1.5 && index % 2 == 0)
        {
            Num = 0;
            Button_Start.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        // Num != 0 skips the tilt on the frame Num was just reset.
        if (Value > 0.2 && Num != 0)
        {
            switch (index)
            {
                case 0:
                case 1: Button_Start.transform.Rotate(Vector3.forward * Rota[index]); break;
            }
            index++;
            index = index % 2;
            Value = 0;
        }
    }
    /// <summary>
    /// 播放游戏开始
    /// </summary>
    private void PlayGameStart()
    {
        Reset();
        PlayGame.SetActive(true);
        gameObject.SetActive(false);
        Debug.Log("Play game");
    }
    /// <summary>
    /// 食指移动
    /// </summary>
    private void FingerMove()
    {
        // The step direction comes from the saved start, keeping a straight path; the 30 unit
        // tolerance ends the move, since a frame step can overshoot the exact point.
        Vector3 dir = fingerMoveToPos - fingerSelfPos;
        if (Vector3.Distance(fingerMoveToPos, finger.transform.localPosition) > 30)
        {
            finger.transform.Translate(dir.normalized * fingerMoveSpeed * Time.deltaTime);
        }
        if (Vector3.Distance(fingerMoveToPos, finger.transform.localPosition) < 30)
        {
            hint.SetActive(false);
            IsTooth = true;
            IsFinger = false;
        }
    }
    /// <summary>
    /// 牙齿移动
    /// </summary>
    void ToothMove()
    {
        // The tooth opens downward at 100 units per second until below y -680; then toothTime
        // counts about 1 s of hold, and once it passes 1, IsMove stops the opening.
        if (ToothDown.transform.localPosition.y > -680 && IsMove)
        {
            ToothDown.transform.Translate(Vector3.down * toothOpenSpeed * Time.deltaTime);
        }
        if (ToothDown.transform.localPosition.y < -680 && toothTime < 1)
        {
            toothTime += Time.deltaTime;
        }
        if (toothTime > 1)
        {
            IsMove = false;
        }
        // Closing runs at 1200 units per second, so the 220 units from -680 to -460 take about
        // 0.18 s, while the finger returns toward its start at 1300.
        if (toothTime > 1)
        {
            if (ToothDown.transform.localPosition.y < -460)
            {
                ToothDown.transform.Translate(Vector3.up * toothCloseSpeed * Time.deltaTime);
                if (Vector3.Distance(finger.transform.localPosition, fingerSelfPos) > 5)
                {
                    finger.transform.Translate((fingerSelfPos - finger.transform.localPosition).normalized * fingerFleeSpeed * Time.deltaTime);
                }
            }
        }
        // Once closed, the tooth is pinned at (0, -460, 0) while toothTime counts from 1 to 2,
        // giving a second pause before Reset restarts the cycle.
        if (ToothDown.transform.localPosition.y >= -460 && toothTime > 1 && toothTime < 2)
        {
            toothTime += Time.deltaTime;
            ToothDown.transform.localPosition = new Vector3(0, -460, 0);
        }
        if (toothTime > 2)
        {
            Reset();
        }
    }
    /// <summary>
    /// 设置背景图
    /// </summary>
    void SetBg()
    {
        // Hides the current background and shows a random one of the five; the same one can be
        // drawn again.
        Bg[Bg_Index].SetActive(false);
        Bg_Index = Random.Range(0, 5);
        Bg[Bg_Index].SetActive(true);
    }
    /// <summary>
    /// 重置状态
    /// </summary>
    void Reset()
    {
        // Called from Start, from the start button and at the end of each tooth cycle, so that
        // FingerMove runs next from the saved positions.
        ToothDown.transform.localPosition = toothSelfPos;
        toothTime = 0;
        finger.transform.localPosition = fingerSelfPos;
        IsMove = true;
        IsTooth = false;
        IsFinger = true;
        hint.SetActive(true);
        SetBg();
    }
}
