/*
 * Keeps the most recently awakened instance for static access, then adds a ShootUIMgr to the same
 * object and calls its Inst.
 */
using UnityEngine;


public class ShootGameMgr : MonoBehaviour
{
    static ShootGameMgr inst;

    public static ShootGameMgr Instance
    {
        get
        {
            return inst;
        }
    }

    public ShootUIMgr ShootUIMgr
    {
        get;
        private set;
    }

    void Awake()
    {
        inst = this;

        ShootUIMgr = gameObject.AddComponent<ShootUIMgr>();
        ShootUIMgr.Inst();
    }
}
