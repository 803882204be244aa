/*
 * Runs the game headless from text commands. Start registers the scene builders and stores the
 * server address in PlayerPrefs as "server" and, with a trailing slash, as "images". It then asks
 * for scene 0 and runs one frame to load it. Main passes each input line to Execute until input
 * ends or the game quits. Execute looks up its target by path, acts on it and runs frames itself,
 * and Show prints the active tree.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The host's part: starts the player on scene 0 and drives it from commands, one a line:
// open JSON, down PATH, up PATH, click PATH, wait SECONDS, show.
public static class Program
{
    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : "http://127.0.0.1:8080");
        string line;
        // Quitting is checked before each read, so no line is read after Application.Quit.
        while (!UnityHost.HasQuit && (line = Console.ReadLine()) != null)
        {
            Execute(line);
        }
    }

    public static void Start(string server)
    {
        Scenes.Register();
        PlayerPrefs.SetString("server", server);
        PlayerPrefs.SetString("images", server + "/");
        SceneManager.LoadScene(0);
        // The load happens at the end of this frame: the new scene wakes now, but its Start and
        // Update wait for the next frame.
        UnityHost.RunFrame();
    }

    public static void Execute(string line)
    {
        // Splits into at most two parts: "click Canvas/UIStart/Button_Start" gives the command and
        // the whole path, and any later spaces stay in the argument.
        string[] words = line.Trim().Split(' ', 2);
        string argument = words.Length > 1 ? words[1].Trim() : "";
        // An absent or inactive target makes open, down, up and click fall through to default and
        // print "cannot do".
        GameObject target = GameObject.Find(words[0] == "open" ? "SmallInTo" : argument);
        switch (words[0])
        {
            case "":
                break;
            case "open" when target != null:
                // The host app's OpenGame message to the launcher.
                target.SendMessage("OpenGame", argument);
                UnityHost.RunFrame();
                break;
            case "down" when target != null:
                UnityHost.Press(target);
                UnityHost.RunFrame();
                break;
            case "up" when target != null:
                UnityHost.Release(target);
                UnityHost.RunFrame();
                break;
            case "click" when target != null:
                // Press and release land in two separate frames, so scripts see the down and the
                // up apart.
                Execute("down " + argument);
                Execute("up " + argument);
                break;
            case "wait" when float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                // Frames are counted by game time: at time scale 1, "wait 0.5" runs about 30
                // frames of 1/60 s each.
                for (float time = 0; time < seconds; time += Time.deltaTime)
                {
                    UnityHost.RunFrame();
                }
                break;
            case "show":
                foreach (GameObject root in UnityHost.Roots)
                {
                    Show(root.transform, root.name);
                }
                break;
            default:
                Console.Error.WriteLine("cannot do: " + line);
                break;
        }
    }

    // Each active object: its path, x and y, and the text of its Text or the sprite of its Image.
    private static void Show(Transform transform, string path)
    {
        if (!transform.gameObject.activeSelf)
        {
            return;
        }
        Text text = transform.GetComponent<Text>();
        Image image = transform.GetComponent<Image>();
        string shown = text != null ? text.text : image?.sprite?.name;
        // A line reads like "Canvas/UIStart/finger 384 -530", with at most two decimals; when
        // there is no text or sprite, the trailing space is trimmed.
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} {1:0.##} {2:0.##} {3}", path, transform.localPosition.x, transform.localPosition.y, shown).TrimEnd());
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            // Paths are built from names from the root down, so a printed path can be given back
            // to down, up or click.
            Show(child, path + "/" + child.gameObject.name);
        }
    }
}
