/*
 * The lose screen pulses its "again" button, scaling it to 1.4 after 0.2 s and back to 1 after 0.4
 * s. A click hides PlayGame and itself and shows UIStart.
 */
using UnityEngine;
using UnityEngine.UI;

public class Lose : MonoBehaviour {

    private Button Again;
    private float AgainTime;
    private GameObject PlayGameInterface;
    private GameObject UIStartInterface;
	void Awake () {
        Again = transform.Find("again").GetComponent<Button>();
        Again.onClick.AddListener(PlayAgainGame);
        PlayGameInterface = transform.parent.Find("PlayGame").gameObject;
        UIStartInterface = transform.parent.Find("UIStart").gameObject;
	}
	
	// Update is called once per frame
	void Update () {
        AgainTime += Time.deltaTime;
        if (AgainTime > 0.2)
        {
            Again.transform.localScale = new Vector3(1.4F, 1.4F, 1.4F);
        }
        if (AgainTime > 0.4)
        {
            Again.transform.localScale = new Vector3(1F, 1F, 1F);
            AgainTime = 0;
        }
	}
    
    void PlayAgainGame()
    {
        PlayGameInterface.SetActive(false);
        UIStartInterface.SetActive(true);
        gameObject.SetActive(false);
    }
}
