/*
 * Runs the start screen. Update wiggles the start button, shrinks it on a mouse press while
 * ShootPlayShoot.IsPlayAni is set, and on release clears that flag, shows PlayGame and hides this
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShootStart : MonoBehaviour
{
    Button Button_Start;
    GameObject PlayGame;
    bool IsUp = false;

    float time = 0;
    int num = 0;
    int unit = 1;

    void Awake()
    {
        PlayGame = transform.parent.Find("PlayGame").gameObject;
        Button_Start=transform.Find("Button_Start").GetComponent<Button>(); 
    }

    void Update()
    {
        // This reads the global mouse state, so a press anywhere on screen counts; IsUp ties the
        // release to a press that was accepted.
        if (Input.GetMouseButtonDown(0))
        {
            MouseCurrentEvent();
        }
        if (Input.GetMouseButtonUp(0) && IsUp)
        {
            IsUp = false;
            ShootPlayShoot.IsPlayAni = false;
            Button_Start.transform.localScale = new Vector3(1, 1, 1);
            PlayGame.SetActive(true);
            this.gameObject.SetActive(false);
        }
        ButtonStartRotate();
    }


    //开始按钮的动画
    void ButtonStartRotate()
    {
        // Every 0.2 s the button turns 10 degrees and the direction flips, so +10 and then -10
        // brings it back to where it started; once num reaches 2, the cycle restarts after 2 s.
        time += Time.deltaTime;
        if (num < 2 && time > 0.2)
        {
            Button_Start.transform.Rotate(Vector3.forward * unit *10);
            num++;
            unit = -unit;
            time = 0;
        }
        if (num==2&&time>2)
        {
            time = 0;
            num = 0;
        }
    }

    void MouseCurrentEvent()
    {
        if (ShootPlayShoot.IsPlayAni)
        {
            Button_Start.transform.localScale = new Vector3(0.9f,0.9f,0.9f);
            IsUp = true;
        }
    }

}
