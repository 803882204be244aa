/*
 * Drives the lose panel: each frame it bobs the fail image up and down and wiggles the again
 * button, and a click on that button hides this panel and shows the ShootStart sibling.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShootLose : MonoBehaviour
{
    private Button Again;
    private Image fail;
    private float time = 0;
    private float failSpeed = 200f;
    private int num = 0;
    private bool isMove = true;
    private GameObject shootstart;
    private int unit = 1;
    // Use this for initialization
    private void Awake()
    {
        fail = transform.Find("fail").GetComponent<Image>();
        Again = transform.Find("again").GetComponent<Button>();
        Again.onClick.AddListener(PlayResetGame);
        shootstart = transform.parent.Find("ShootStart").gameObject;
    }

    // Update is called once per frame
    void Update()
    {
        FailMove();
        ButtonStartRotate();
    }

    private void FailMove()
    {
        // isMove picks the direction: the image rises while below local y -336, switches to
        // falling once above it, and rises again after dropping below -474.
        if (fail.transform.localPosition.y < -336 && isMove)
        {
            fail.transform.Translate(Vector3.up * failSpeed * Time.deltaTime);
        }
        if (fail.transform.localPosition.y > -336)
        {
            isMove = false;
        }
        if (fail.transform.localPosition.y > -474 && !isMove)
        {
            fail.transform.Translate(Vector3.down * failSpeed * Time.deltaTime);
        }
        if (fail.transform.localPosition.y < -474)
        {
            isMove = true;
        }
    }
    private void PlayResetGame()
    {
        gameObject.SetActive(false);
        shootstart.SetActive(true);
    }
    private void ButtonStartRotate()
    {
        time += Time.deltaTime;
        // Every 0.2 s the button turns 10 degrees with alternating sign, so two turns (+10 then
        // -10) bring it back to its start angle; then comes a 2 s pause, after which num and time
        // reset and the wiggle repeats.
        if (num < 2 && time > 0.2)
        {
            Again.transform.Rotate(Vector3.forward * unit * 10);
            num++;
            unit = -unit;
            time = 0f;
        }
        if (num == 2 && time > 2)
        {
            time = 0;
            num = 0;
        }
    }
}
