// The host's typed commands, one a line: scene, wait, key, hold, release, mouse, touch, click,
// send, show, text, active, prefs, log, quit. Each returns what it prints.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Commands
{
    /// <summary>
    /// Every message Unity reports after Setup lands here, with exceptions prefixed "exception ";
    /// the log command returns the lot and empties it, so each call shows only what arrived since
    /// the previous one.
    /// </summary>
    static readonly List<string> log = new List<string>();
    /// <summary>
    /// Run calls Setup on every line and Program calls it too; this flag stops the handler being
    /// subscribed again, which would record each message once per subscription.
    /// </summary>
    static bool started;

    /// <summary>Hooks the scene builder and the log; safe to call more than once.</summary>
    public static void Setup()
    {
        if (started) return;
        started = true;
        // Installs Scenes.Build as the engine's scene builder before the first scene command runs.
        Engine.SceneBuilder = Scenes.Build;
        Application.logMessageReceived += (message, trace, type) =>
        {
            if (type == LogType.Exception) log.Add("exception " + message);
            else log.Add(message);
        };
    }

    /// <summary>
    /// Each step is a fixed 1/60 s engine frame followed by Clips.Advance, so clip events fire
    /// against the state that frame left, and results do not depend on how fast the host really
    /// runs; a count of 0 or less advances nothing.
    /// </summary>
    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Frame(1f / 60f);
            Clips.Advance();
        }
    }

    /// <summary>The object at a path of names from the root down, joined by '/'.</summary>
    public static GameObject Find(string path)
    {
        // names[0] must name a root object; several roots can share a name, so each is tried and
        // the first whose whole chain resolves wins, as in "Canvas/Levels/Grid"; a name that
        // itself contains '/' cannot be reached, and no match gives null.
        string[] names = path.Split('/');
        foreach (GameObject root in Engine.Objects.Where(o => o.transform.parent == null && o.name == names[0]))
        {
            Transform t = root.transform;
            // Stops as soon as one step finds no child, leaving t null so the next root is tried.
            for (int i = 1; i < names.Length && t != null; i++) t = t.Find(names[i]);
            if (t != null) return t.gameObject;
        }
        return null;
    }

    /// <summary>
    /// Turns the optional SendMessage argument into the most specific type: "1" becomes int 1,
    /// "0.5" float 0.5, any other word stays a string and a missing word stays null.
    /// </summary>
    static object Argument(string text)
    {
        if (text == null) return null;
        if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) return i;
        if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) return f;
        return text;
    }

    public static string Run(string line)
    {
        Setup();
        line = line.Trim();
        // Blank lines and '#' lines produce no output and run no frame.
        if (line.Length == 0 || line.StartsWith("#")) return "";
        // Splitting at the first space only keeps the rest whole, since paths such as "Timer after
        // pause" contain spaces.
        string[] w = line.Split(' ', 2);
        string rest = w.Length > 1 ? w[1].Trim() : "";
        string[] args = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (w[0])
        {
            case "scene":
                Engine.LoadScene(int.Parse(rest));
                Frames(1);
                return "";
            case "wait":
                // Seconds become 60 fps frames, rounded, at least one: "wait 2" runs 120 frames,
                // and "wait 0.001" rounds to 0 but still runs 1.
                Frames(Math.Max(1, (int)Math.Round(float.Parse(rest, CultureInfo.InvariantCulture) * 60)));
                return "";
            case "key":
                // Each input command runs one frame afterwards, so the scripts see the input
                // before the next command.
                Input.PressKey(Key(rest));
                Frames(1);
                return "";
            case "hold":
                Input.HoldKey(Key(rest), true);
                Frames(1);
                return "";
            case "release":
                Input.HoldKey(Key(rest), false);
                Frames(1);
                return "";
            case "mouse":
                // Expects "x y state"; only the word "down" means pressed, any other third word
                // means released.
                Input.SetMouse(float.Parse(args[0], CultureInfo.InvariantCulture), float.Parse(args[1], CultureInfo.InvariantCulture), args[2] == "down");
                Frames(1);
                return "";
            case "touch":
                Input.SetTouch(float.Parse(args[0], CultureInfo.InvariantCulture), float.Parse(args[1], CultureInfo.InvariantCulture),
                    args[2] == "began" ? TouchPhase.Began : TouchPhase.Ended);
                Frames(1);
                return "";
            case "click":
            {
                // The listeners are invoked directly rather than hit-tested, so a missing Button
                // and an inactive or non-interactable one are reported separately and never
                // clicked.
                GameObject go = Find(rest);
                Button b = go?.GetComponent<Button>();
                if (b == null) return "no button " + rest;
                if (!go.activeInHierarchy || !b.interactable) return "not clickable " + rest;
                b.onClick.Invoke();
                Frames(1);
                return "";
            }
            case "send":
            {
                string[] p = rest.Split(' ');
                // Object names contain spaces, so the longest word prefix that Find resolves is
                // the path, the next word the message and the one after it the argument; for "Text
                // and sprites/Canvas/Timer after pause timerAfterPause 1" n tries six words, then
                // five, the full path, leaving timerAfterPause with int 1. At least one word is
                // always kept back for the message.
                int n = p.Length - 1;
                while (n > 0 && Find(string.Join(" ", p.Take(n))) == null) n--;
                GameObject go = n > 0 ? Find(string.Join(" ", p.Take(n))) : null;
                if (go == null || n >= p.Length) return "no object " + rest;
                go.SendMessage(p[n], n + 1 < p.Length ? Argument(p[n + 1]) : null);
                Frames(1);
                return "";
            }
            case "text":
            {
                GameObject go = Find(rest);
                if (go == null) return "no object " + rest;
                // A UI Text is read first, then a TextMesh; an object with neither reports "no
                // text".
                return go.GetComponent<Text>()?.text ?? go.GetComponent<TextMesh>()?.text ?? "no text " + rest;
            }
            case "active":
            {
                GameObject go = Find(rest);
                if (go == null) return "no object " + rest;
                // Starts from activeInHierarchy, so a child of an inactive window reads inactive,
                // then appends details only for the components the object carries.
                string state = go.activeInHierarchy ? "active" : "inactive";
                Button b = go.GetComponent<Button>();
                if (b != null) state += b.interactable ? ", interactable" : ", not interactable";
                if (go.transform is RectTransform r) state += " at " + r.anchoredPosition3D + ", size " + r.sizeDelta;
                if (go.GetComponent<Image>() is Image i) state += ", sprite " + (i.sprite?.name ?? "none") + " " + i.color;
                if (go.GetComponent<Text>() is Text t) state += ", text " + t.color + " size " + t.fontSize;
                if (go.GetComponent<AudioSource>()?.mute == true) state += ", muted";
                if (go.GetComponent<Camera>() is Camera c) state += ", field of view " + c.fieldOfView.ToString("0.00", CultureInfo.InvariantCulture);
                if (go.GetComponent<Renderer>() is Renderer m) state += ", material " + (m.material?.name ?? "none");
                if (go.GetComponent<Animator>() is Animator a && a.state != "") state += ", state " + a.state;
                return state;
            }
            case "show": return Show();
            case "prefs":
                // Values are formatted with the invariant culture, so decimals print with a dot.
                return string.Join("\n", Engine.Prefs().Select(kv => kv.Key + " = " + Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
            case "log":
            {
                string all = string.Join("\n", log);
                log.Clear();
                return all;
            }
            case "quit":
                // Program's loop checks this flag before reading the next line; no frame runs.
                Engine.QuitRequested = true;
                return "";
        }
        return "unknown command " + line;
    }

    /// <summary>
    /// Case-insensitive, so "space" and "Space" both give KeyCode.Space; an unknown name makes
    /// Enum.Parse throw.
    /// </summary>
    static KeyCode Key(string name) => (KeyCode)Enum.Parse(typeof(KeyCode), name, true);

    static bool Cell(Vector3 p, out int row, out int col)
    {
        // Maps world x and z to the 23 by 33 grid: (4, 26) is row 0, col 0; (36, 4) is row 22, col
        // 32; the ball's start at (20, 2) gives row 24, outside the grid, so it is not drawn.
        col = Mathf.FloorToInt(p.x - 3.5f);
        row = Mathf.FloorToInt(26.5f - p.z);
        return row >= 0 && row < 23 && col >= 0 && col < 33;
    }

    /// <summary>The field: '.' sea, '+' mark, '#' land, 'O' ball, 'E' sea enemy, 'L' land enemy, 'B' bonus, '^' spike.</summary>
    static string Show()
    {
        char[,] grid = new char[23, 33];
        for (int i = 0; i < 23; i++) for (int j = 0; j < 33; j++) grid[i, j] = ' ';
        var lines = new List<string>();
        var objects = Engine.Objects.Where(o => o.activeInHierarchy).ToList();
        // The template tile named "Field" is skipped; any other FieldPiece draws by tag, with
        // every tag other than Land or Mark counting as sea.
        foreach (GameObject go in objects.Where(o => o.GetComponent<FieldPiece>() != null && o.name != "Field"))
            if (Cell(go.transform.position, out int r, out int c))
                grid[r, c] = go.tag == "Land" ? '#' : go.tag == "Mark" ? '+' : '.';
        void Put(GameObject go, char ch)
        {
            if (Cell(go.transform.position, out int r, out int c)) grid[r, c] = ch;
        }
        // Drawing order decides a shared cell: spikes over tiles, bonuses over spikes, enemies
        // over those, and the ball on top of all.
        foreach (GameObject go in objects.Where(o => o.tag == "Spike")) Put(go, '^');
        foreach (GameObject go in objects.Where(o => o.tag == "Bonus")) Put(go, 'B');
        foreach (GameObject go in objects.Where(o => o.GetComponent<Enemy>() != null))
        {
            Put(go, go.tag == "Land_enemy" ? 'L' : 'E');
            lines.Add(go.name + " at " + Position(go));
        }
        GameObject player = objects.FirstOrDefault(o => o.tag == "Player");
        if (player != null)
        {
            Put(player, 'O');
            // Inserted at the head so the ball's position comes before the enemies'.
            lines.Insert(0, "ball at " + Position(player));
        }
        var sb = new StringBuilder();
        for (int i = 0; i < 23; i++)
        {
            for (int j = 0; j < 33; j++) sb.Append(grid[i, j]);
            sb.Append('\n');
        }
        // HUD text meshes are found by name; any the scene lacks, such as Score outside endless
        // levels, is left out.
        foreach (var (label, name) in new[] { ("lives", "Lifes"), ("progress", "Progress"), ("score", "Score"), ("acceleration", "Timer (acceleration)"), ("slowing", "Timer (slowing)") })
        {
            TextMesh t = objects.FirstOrDefault(o => o.name == name)?.GetComponent<TextMesh>();
            if (t != null) lines.Add(label + ": " + t.text);
        }
        // Every grid row already ends in a newline, so the labelled lines follow straight after
        // the last row.
        return sb + string.Join("\n", lines);
    }

    /// <summary>
    /// Prints x and z, the ground-plane coordinates, to one decimal; height is left out.
    /// </summary>
    static string Position(GameObject go) => "(" + go.transform.position.x.ToString("0.0", CultureInfo.InvariantCulture) + ", "
        + go.transform.position.z.ToString("0.0", CultureInfo.InvariantCulture) + ")";
}
