/*
 * Inst finds the Canvas object, adds StartShow, GameInterface, Lose and PlayerRank components to
 * its UIStart, PlayGame, Lose and Ranking children, then loads sprites shoot/0 to shoot/9 into
 * allNum.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIMgr : MonoBehaviour
{
    private GameObject canvas;
    private Sprite sprite = new Sprite();
    public List<Sprite> allNum = new List<Sprite>();
    private Dictionary<int, List<PlayerScoreInfo>> AllPlayer = new Dictionary<int, List<PlayerScoreInfo>>();
    public void Inst()
    {
        canvas = GameObject.Find("Canvas").gameObject;
        canvas.transform.Find("UIStart").gameObject.AddComponent<StartShow>();
        canvas.transform.Find("PlayGame").gameObject.AddComponent<GameInterface>();
        canvas.transform.Find("Lose").gameObject.AddComponent<Lose>();
        canvas.transform.Find("Ranking").gameObject.AddComponent<PlayerRank>();
        GetAllNum();
    }

    private void GetAllNum()
    {
        for (int i = 0; i < 10; i++)
        {
            // A missing or non-sprite asset loads as null and is still added, keeping allNum[i]
            // tied to the name i.
            sprite = Resources.Load("shoot/" + i, sprite.GetType()) as Sprite;
            allNum.Add(sprite);
        }
    }
}
