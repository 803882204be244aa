using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;

// The engine's state is static, as Unity's is: one test at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Each test: the game server stand-in on a free loopback port, and the player started as the example
// starts it, driven by the example's commands.
public abstract class Game : IDisposable
{
    /// <summary>
    /// The base URL with no trailing slash, as Program.Start is given it.
    /// </summary>
    protected readonly string server;
    protected readonly KiraServer kira;

    protected Game()
    {
        // Port 0 lets the system choose a free loopback port. The probe is stopped so that
        // KiraServer can bind that same port.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        kira = new KiraServer(port);
        server = "http://127.0.0.1:" + port;
        Program.Start(server);
    }

    /// <summary>
    /// Closing the listener ends KiraServer's serving thread.
    /// </summary>
    public void Dispose()
    {
        kira.Stop();
    }

    protected static void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Program.Execute(command);
        }
    }

    protected static void Open(string game, string token)
    {
        Do("open {\"targetId\":\"" + game + "\",\"X-APP-PLATFORM\":\"android\",\"X-APP-VERSION\":\"1.0\",\"X-ACCESS-TOKEN\":\""
            + token + "\",\"X-APP-TYPE\":\"1\"}");
    }

    protected static bool Shown(string path)
    {
        return GameObject.Find(path) != null;
    }

    protected static string Text(string path)
    {
        // Throws NullReferenceException where nothing is at the path, because Find gives null
        // there.
        return GameObject.Find(path).GetComponent<Text>().text;
    }

    protected static string Sprite(string path)
    {
        return GameObject.Find(path).GetComponent<Image>().sprite?.name;
    }

    // The ranking rows as the player reads them: rank, name, score and head picture.
    protected static List<string> Rows(string list)
    {
        // Children 0 to 3 of each row are rank, name, score and head image. For example, "No.1 bob
        // 280 bob.png".
        Transform rows = GameObject.Find(list).transform;
        List<string> read = new List<string>();
        for (int i = 0; i < rows.childCount; i++)
        {
            Transform row = rows.GetChild(i);
            read.Add(string.Join(" ", row.GetChild(0).GetComponent<Text>().text, row.GetChild(1).GetComponent<Text>().text,
                row.GetChild(2).GetComponent<Text>().text, row.GetChild(3).GetComponent<Image>().sprite?.name));
        }
        return read;
    }
}
