/*
 * Sets a static instance for other scripts, then adds UIMgr to its own object and FingerEvent to
 * the object at Canvas/PlayGame/finger. Instance is null until this Awake has run.
 */
using UnityEngine;
public class GameMgr : MonoBehaviour {  
    public UIMgr UIMgr { get; private set; }
    public FingerEvent FingerEvent { get; private set; }
    private GameObject canvas;
    private static GameMgr inst;
    public static GameMgr Instance
    {
        get
        {
            return inst;
        }
    }
    private void Awake()
    {
        inst = this;
        canvas = GameObject.Find("Canvas").gameObject;
        UIMgr = gameObject.AddComponent<UIMgr>();
        UIMgr.Inst();
        FingerEvent = canvas.transform.Find("PlayGame/finger").gameObject.AddComponent<FingerEvent>();                
    }
}
