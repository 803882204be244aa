/*
 * Start calls EventInit from the native kira library. OpenGame maps targetId HiteFinger to build
 * scene 1 and MilkCow to scene 2, ignores any other value, stores the JSON under PlayerPrefs key
 * game and loads the scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Runtime.InteropServices;
using LitJson;

public class SmallInTo : MonoBehaviour
{
    //方法
    [DllImport("kira")]
    static extern void EventInit();

    // Use this for initialization
    void Start()
    {
        EventInit();
    }

    //打开游戏
    void OpenGame(string str)
    {     
             JsonData json = JsonMapper.ToObject(str);
             string gameName = (string)json["targetId"];
             int GameId = -1;
             if (gameName == "HiteFinger")
             {
                 GameId = 1;
             }
             else if (gameName == "MilkCow")
             {
                 GameId = 2;
             }
             if (GameId == -1)
             {
                 return;
             }
         
             // ShootUIMgr.GetHeaders reads this stored string after the scene has loaded.
             PlayerPrefs.SetString("game", str);
             SceneManager.LoadScene(GameId);     
    }
}
