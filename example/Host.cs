// The example host: plays Unity's part. It registers the scene builders, loads scene 0 and plays
// frames on commands read from standard input, one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Numbers are parsed and printed with a dot whatever the machine's locale, so "wait 0.5" means
    /// half a second everywhere.
    /// </summary>
    static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

    /// <summary>dotnet run --project example -- DIR: DIR is persistentDataPath (default: save).</summary>
    public static void Main(string[] args)
    {
        // The data folder defaults to "save" under the current directory, and any trailing
        // separator is dropped, so "save/" and "save" give the same persistentDataPath.
        Start(Path.GetFullPath(args.Length > 0 ? args[0] : "save").TrimEnd(Path.DirectorySeparatorChar));
        string line;
        // Ends on the quit command, when a script sets Engine.Quit, or at end of input, where
        // ReadLine gives null.
        while (!Engine.Quit && (line = Console.ReadLine()) != null)
        {
            Console.Write(Run(line));
        }
    }

    /// <summary>An Android phone of 1080×2340; plays the menu's first frame.</summary>
    public static void Start(string dataPath)
    {
        Directory.CreateDirectory(dataPath);
        Application.persistentDataPath = dataPath;
        Application.platform = RuntimePlatform.Android;
        Screen.width = 1080;
        Screen.height = 2340;
        // Quit and the time scale are reset, so a later call to Start begins running and unpaused
        // even if an earlier run left them changed.
        Engine.Quit = false;
        Time.timeScale = 1;
        // Build indices 1 and 2 share the one Scenes.Level builder, so both levels are built from
        // the same objects.
        Engine.Register(0, Scenes.Menu);
        Engine.Register(1, Scenes.Level);
        Engine.Register(2, Scenes.Level);
        Engine.Load(0);
        // The first frame sends Start to the menu's scripts; if that frame loads another scene,
        // Frames plays the new scene's first frame too.
        Frames(1);
    }

    /// <summary>Runs one command and returns what it prints.</summary>
    public static string Run(string line)
    {
        // Empty entries are dropped, so doubled spaces are harmless and a blank line gives no
        // words and prints nothing.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words.Length == 0 ? "" : words[0])
            {
                case "": return "";
                // click NAME [N]: N counts from 1 among active controls of that name, so "click
                // Restart 2" presses the second one found.
                case "click": return Click(words[1], words.Length > 2 ? int.Parse(words[2]) : 1);
                case "hold": return Hold(words[1], words[2]);
                case "wait": Frames(FrameCount(words[1])); return "";
                // The key is down only for the frame that follows, which is why the press and one
                // frame go together.
                case "back": Engine.Press(KeyCode.Escape); Frames(1); return "";
                case "show": return Show();
                case "quit": Engine.Quit = true; return "";
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException) { }
        // Reached for an unknown first word and, through the catch, for a missing argument
        // (IndexOutOfRangeException) or a number that does not parse (FormatException).
        return "unknown command: " + line + "\n";
    }

    /// <summary>Clicks the n-th active button or toggle called name, then plays a frame.</summary>
    static string Click(string name, int n)
    {
        // Walk yields only active objects in depth-first order; Skip(n - 1) leaves the n-th match,
        // and an n of 0 or less skips nothing and acts like 1.
        Selectable control = Walk().Where(x => x.go.name == name)
            .Select(x => x.go.GetComponent<Selectable>()).Where(s => s != null).Skip(n - 1).FirstOrDefault();
        if (control == null) return "no active button " + name + "\n";
        // A disabled control is reported, not pressed, and no frame is played.
        if (!control.interactable) return name + " is disabled\n";
        // A toggle flips its state; any other Selectable is taken to be a Button and its listeners
        // run.
        if (control is Toggle toggle) toggle.isOn = !toggle.isOn;
        else ((Button)control).onClick.Invoke();
        Frames(1);
        return "";
    }

    /// <summary>Presses the control down, plays the seconds, releases it.</summary>
    static string Hold(string name, string seconds)
    {
        // The seconds are parsed first, so a bad number fails before the control is pressed and it
        // is never left held down.
        int frames = FrameCount(seconds);
        // Unlike click there is no index: the first active EventTrigger of that name in
        // depth-first order is used.
        EventTrigger control = Walk().Select(x => x.go.GetComponent<EventTrigger>())
            .FirstOrDefault(t => t != null && t.gameObject.name == name);
        if (control == null) return "no active control " + name + "\n";
        // For example "hold Up 1" invokes pointerDown, plays 60 frames, then invokes pointerUp.
        control.pointerDown.Invoke();
        Frames(frames);
        control.pointerUp.Invoke();
        return "";
    }

    /// <summary>
    /// Seconds divided by the frame time, rounded: 0.5 s gives 30 frames, 0.01 s gives 0.6 and so
    /// 1, and a negative value gives a count that plays nothing.
    /// </summary>
    static int FrameCount(string seconds) => (int)Math.Round(float.Parse(seconds, Invariant) / Engine.FrameTime);

    /// <summary>Plays frames; a frame that loads a scene is followed by the new scene's first.</summary>
    static void Frames(int count)
    {
        for (int i = 0; i < count && !Engine.Quit; i++)
        {
            // Loads grows with each scene load; if this frame changed it, the extra frame lets the
            // new scene's scripts get Start before the next command, and it does not count towards
            // count.
            int loads = Engine.Loads;
            Engine.Frame();
            if (Engine.Loads != loads) Engine.Frame();
        }
    }

    /// <summary>The active scene objects, depth first, with their depth.</summary>
    static IEnumerable<(GameObject go, int depth)> Walk()
    {
        // Roots are pushed in reverse and children from last to first, so pops come out in scene
        // order, each root at depth 0.
        var stack = new Stack<(GameObject, int)>(SceneManager.GetActiveScene().GetRootGameObjects().Reverse().Select(go => (go, 0)));
        while (stack.Count > 0)
        {
            var (go, depth) = stack.Pop();
            // An inactive object is skipped with its whole subtree, since its children are never
            // pushed.
            if (!go.activeSelf) continue;
            yield return (go, depth);
            for (int i = go.transform.childCount - 1; i >= 0; i--) stack.Push((go.transform.GetChild(i).gameObject, depth + 1));
        }
    }

    static string Show()
    {
        var text = new StringBuilder();
        text.AppendLine("scene " + SceneManager.GetActiveScene().buildIndex + ", time scale " + F(Time.timeScale));
        foreach (var (go, depth) in Walk())
        {
            text.Append(' ', 2 * depth).Append(go.name);
            if (go.transform.localPosition != Vector3.zero) text.Append(' ').Append(go.transform.localPosition);
            // This is the world z angle, so a child of a rotated parent shows a rotation too.
            float rotation = go.transform.rotation.eulerAngles.z;
            if (rotation != 0) text.Append(" rot ").Append(F(rotation));
            Component[] components = go.GetComponents<Component>().Where(c => !(c is Transform)).ToArray();
            if (components.Length > 0) text.Append(" [").Append(string.Join(", ", components.Select(c => c.GetType().Name))).Append(']');
            foreach (Component c in components)
            {
                if (c is Text label) text.Append(" \"").Append(label.text).Append('"');
                if (c is Button button && !button.interactable) text.Append(" disabled");
                if (c is Toggle toggle) text.Append(toggle.isOn ? " on" : " off");
                // A missing sprite appends nothing after "sprite"; alpha is read from the
                // material's colour.
                if (c is SpriteRenderer art) text.Append(" sprite ").Append(art.sprite?.name).Append(" alpha ").Append(F(art.material.color.a));
                if (c is Camera cam) text.Append(" size ").Append(F(cam.orthographicSize)).Append(" rect ")
                    .Append(string.Join(",", new[] { cam.rect.x, cam.rect.y, cam.rect.width, cam.rect.height }.Select(F)));
            }
            text.AppendLine();
        }
        return text.ToString();
    }

    /// <summary>
    /// At most two decimals with trailing zeros dropped: 1 prints as "1", 0.5 as "0.5", 0.333 as
    /// "0.33".
    /// </summary>
    static string F(float f) => f.ToString("0.##", Invariant);
}
