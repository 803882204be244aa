/*
 * Static event hub: three events, each with a Raise method that invokes it only when it has
 * subscribers, letting scripts signal score, post and rank updates without holding references to
 * each other.
 */
using System.Collections.Generic;
using UnityEngine;

public class MessageEventSystem : MonoBehaviour
{
    public delegate void SendScore();
    public static event SendScore sendscore;
    public delegate void SendRank(List<string> name, List<int> score, List<string> id, Dictionary<string, string> pic);
    public static event SendRank sendrank;
    public delegate void SendPostScore();
    public static event SendPostScore sendpost;

    public static void RaiseSendRank(List<string> name, List<int> score, List<string> id, Dictionary<string, string> pic)
    {
        // Checking for null first makes a raise with no subscribers do nothing instead of
        // throwing.
        if (sendrank != null)
        {
            sendrank(name, score, id, pic);
        }
    }

    public static void RaiseSendPost()
    {
        if (sendpost != null)
        {
            Debug.Log("0.0.0.0.");
            sendpost();
        }
    }

    public static void RaiseSendScore()
    {
        if (sendscore != null)
        {
            sendscore();
        }
    }
}
