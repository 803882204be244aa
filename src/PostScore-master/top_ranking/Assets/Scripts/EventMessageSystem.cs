/*
 * Static relay that raises ranking data and a score-post signal through two events; each raise
 * method does nothing when no handler is subscribed.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventMessageSystem {
	public delegate void SendRank(List<string> name,List<int> score,List<string> id,Dictionary<string,string> pic);

	public delegate void SendPostScore();

	public static event SendRank sendrank;

	public static event SendPostScore sendpost;

	public static void RaiseSendRank(List<string> name,List<int> score,List<string> id,Dictionary<string,string> pic)
	{
		if (sendrank != null) {
			sendrank(name,score,id,pic);
		}
	}

	public static void RaiseSendPost()
	{
		if (sendpost != null) {
			sendpost();
		}
	}
}
