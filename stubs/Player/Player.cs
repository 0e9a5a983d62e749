// Stands in for the Unity player: loads the first scene (Loader), runs frames and routes typed
// commands, one a line on standard input, as a player's input (see README).
using System;
using System.Globalization;
using UnityEngine;

public static class Player
{
    public static int Main(string[] args)
    {
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--prefs" && i + 1 < args.Length) EngineHost.PlayerPrefsPath = args[++i];
            else if (args[i] == "--debug") EngineHost.DebugBuild = true;
            else if (args[i] == "--seed" && i + 1 < args.Length) EngineHost.RandomSeed = int.Parse(args[++i]);
            else if (args[i] == "--online") EngineHost.InternetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
            else { System.Console.Error.WriteLine("usage: Player.exe [--prefs FILE] [--debug] [--seed N] [--online] < commands"); return 2; }
        }
        Boot();
        string line;
        while (!EngineHost.IsQuitting && (line = System.Console.ReadLine()) != null)
        {
            try { Run(line.Trim()); }
            catch (Exception e) { System.Console.WriteLine("error: " + e.Message); }
        }
        EngineHost.Reset();
        return 0;
    }

    // A fresh world with the first scene loaded, as the Unity player starts.
    public static void Boot()
    {
        EngineHost.Reset();
        EngineHost.LoadScene("Loader");
    }

    // Runs one command: frames N | click NAME | drag x,y x,y ... | key K | gui LABEL | pause | resume | show [TEXT] | quit.
    public static void Run(string command)
    {
        if (command.Length == 0 || command.StartsWith("#")) return;
        int space = command.IndexOf(' ');
        string verb = space < 0 ? command : command.Substring(0, space);
        string rest = space < 0 ? "" : command.Substring(space + 1).Trim();
        switch (verb)
        {
            case "frames":
                // Frames advance only when a command asks for them, unlike the Unity player, which
                // keeps running frames on its own without waiting for input.
                EngineHost.RunFrames(int.Parse(rest));
                break;
            case "click":
                GameObject target = GameObject.Find(rest);
                if (target == null) throw new ArgumentException("no active object " + rest);
                EngineHost.Click(target);
                EngineHost.Step();
                break;
            case "drag":
                string[] points = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < points.Length; i++)
                {
                    Vector2 p = ParsePoint(points[i]);
                    if (i == 0) EngineHost.TouchBegin(p.x, p.y);
                    if (i > 0) EngineHost.TouchMove(p.x, p.y); // the finger reaches the last point, then lifts there
                    if (i == points.Length - 1) EngineHost.TouchEnd(p.x, p.y);
                }
                EngineHost.RunFrames(points.Length + 2);
                break;
            case "key":
                EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
                EngineHost.RunFrames(2);
                break;
            case "gui":
                EngineHost.PressGuiButton(rest);
                EngineHost.Step();
                break;
            case "pause":
            case "resume":
                EngineHost.Pause(verb == "pause");
                EngineHost.Step();
                break;
            case "show":
                Show(rest);
                break;
            case "quit":
                Application.Quit();
                EngineHost.Step();
                break;
            default:
                throw new ArgumentException("unknown command " + verb);
        }
    }

    static Vector2 ParsePoint(string text)
    {
        string[] xy = text.Split(',');
        return new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
    }

    // The stand-in's screen: each active object not scaled to nothing (whose path contains the
    // filter) with its screen position, label text and sprite name.
    static void Show(string filter)
    {
        System.Console.WriteLine("scene " + Application.loadedLevelName);
        foreach (GameObject go in EngineHost.Objects())
        {
            if (!go.activeInHierarchy) continue;
            string path = go.name;
            Transform root = go.transform;
            bool shrunk = root.localScale.x == 0 || root.localScale.y == 0;
            for (; root.parent != null; root = root.parent)
            {
                path = root.parent.name + "/" + path;
                shrunk |= root.parent.localScale.x == 0 || root.parent.localScale.y == 0;
            }
            if (shrunk || filter.Length > 0 && path.IndexOf(filter, StringComparison.OrdinalIgnoreCase) < 0) continue;
            Camera camera = root.GetComponentInChildren<Camera>() ?? Camera.main;
            string line = path;
            if (camera != null)
            {
                Vector3 s = camera.WorldToScreenPoint(go.transform.position);
                line += string.Format(CultureInfo.InvariantCulture, " @{0:0},{1:0}", s.x, s.y);
            }
            UILabel label = go.GetComponent<UILabel>();
            if (label != null && label.enabled) line += " text=\"" + label.text + "\"";
            UISprite sprite = go.GetComponent<UISprite>();
            if (sprite != null && sprite.enabled) line += " sprite=" + sprite.spriteName;
            SpriteRenderer renderer = go.GetComponent<SpriteRenderer>();
            if (renderer != null && renderer.enabled && renderer.sprite != null) line += " sprite=" + renderer.sprite.name;
            System.Console.WriteLine(line);
        }
    }
}
