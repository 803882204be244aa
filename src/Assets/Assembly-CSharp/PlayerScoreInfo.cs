/*
 * A class with private rank, id, lv and score fields.
 */
using UnityEngine;
using UnityEngine.UI;
public class PlayerScoreInfo
{
    private int rank;
    private string id;
    private string lv;
    private int score;
}
