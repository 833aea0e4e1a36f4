// The start: does Unity's part and no more. It builds the scene (the Canvas with UIManager, the
// MainManager object, the UIDebug console), runs the player loop in real time and reads commands
// from standard input, one a line (see README).
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Program
{
    static void Main()
    {
        // Setting both the default for later threads and the current thread makes number
        // formatting and parsing use a dot, whatever the machine's locale.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        PlayerLoop.UseThisThread();
        BuildScene();

        // Console.ReadLine blocks, so a separate thread queues the input lines while frames keep
        // running. CompleteAdding at end of input is what later lets the loop quit.
        var commands = new BlockingCollection<string>();
        var reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) commands.Add(line);
            commands.CompleteAdding();
        }) { IsBackground = true };
        // It is a background thread, so a ReadLine still waiting for input does not keep the
        // process alive.
        reader.Start();

        // This is the real time before which no command is taken. At 0 the first line runs at
        // once; wait moves it forward.
        float waitUntil = 0f;
        while (!PlayerLoop.QuitRequested)
        {
            // At most one command runs per frame. When nothing is queued, TryTake leaves line
            // null. So the branch runs with null only once input has ended and the queue is empty,
            // and that quits.
            if (Time.realtimeSinceStartup >= waitUntil && (commands.TryTake(out var line) || commands.IsCompleted))
            {
                if (line == null || !Run(line.Trim(), ref waitUntil))
                {
                    PlayerLoop.Quit();
                    break;
                }
            }
            PlayerLoop.Pace();
            PlayerLoop.Frame();
        }
        Console.Out.Flush();
    }

    static void BuildScene()
    {
        var camera = new GameObject("Main Camera").AddComponent<Camera>();
        var canvasObject = new GameObject("Canvas");
        ((RectTransform)canvasObject.transform).sizeDelta = new Vector2(750, 1334);
        canvasObject.AddComponent<Canvas>().worldCamera = camera;
        canvasObject.AddComponent<UIManager>();

        new GameObject("MainManager").AddComponent<MainManager>();

        // The debug console: its buttons and texts as the scene had them, closed.
        var prefab = Resources.Load<GameObject>("UIDebug");
        // These changes are made on the prefab before Instantiate, so the copy starts with them.
        // Only the main button has scale one; the other buttons and the Scroll View get a zero x
        // scale, which Visible treats as hidden.
        Label(Control<Button>(prefab, "Panel/Button", Vector3.one), "UIDebug");
        Label(Control<Button>(prefab, "Panel/ButtonSpace", Vector3.zero), "SPACE");
        Label(Control<Button>(prefab, "Panel/ButtonClear", Vector3.zero), "CLEAR");
        Label(Control<Button>(prefab, "Panel/ButtonUpDown", Vector3.zero), "LOCK");
        prefab.transform.Find("Panel/Scroll View").localScale = new Vector3(0, 1, 0);
        var debug = UnityEngine.Object.Instantiate(prefab, canvasObject.transform).GetComponent<UIDebug>();
        debug.name = "UIDebug";
        Wire(debug, "Panel/Button", debug.BtnDebugClick);
        Wire(debug, "Panel/ButtonSpace", debug.BtnSpaceClcik);
        Wire(debug, "Panel/ButtonClear", debug.BtnClearClick);
        Wire(debug, "Panel/ButtonUpDown", debug.BtnUPDownClick);
    }

    /// <summary>
    /// Adds a T control to the child at path, with a new Image as its target graphic. The path must
    /// exist under root, or Find gives null and the next line throws.
    /// </summary>
    static T Control<T>(GameObject root, string path, Vector3 scale) where T : Selectable
    {
        var t = root.transform.Find(path);
        t.localScale = scale;
        var control = t.gameObject.AddComponent<T>();
        control.targetGraphic = t.gameObject.AddComponent<Image>();
        return control;
    }

    static void Label(Selectable control, string text)
    {
        control.transform.Find("Text").gameObject.AddComponent<Text>().text = text;
    }

    static void Wire(Component root, string path, UnityEngine.Events.UnityAction handler)
    {
        root.transform.Find(path).GetComponent<Button>().onClick.AddListener(handler);
    }

    /// <summary>Runs one command; false to quit.</summary>
    static bool Run(string line, ref float waitUntil)
    {
        // Blank lines and lines that start with # are skipped without an echo.
        if (line.Length == 0 || line.StartsWith("#")) return true;
        Console.WriteLine("> " + line);
        // The line splits at the first space. "click Canvas/UIDebug" gives verb click and arg
        // Canvas/UIDebug; a line with no space is all verb, with an empty arg.
        int space = line.IndexOf(' ');
        string verb = space < 0 ? line : line.Substring(0, space);
        string arg = space < 0 ? "" : line.Substring(space + 1).Trim();
        switch (verb)
        {
            case "quit":
                return false;
            case "wait":
                // Frames keep running, but no command is taken until waitUntil. So "wait 1.5"
                // given at 10 s holds the next command until 11.5 s.
                if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                    waitUntil = Time.realtimeSinceStartup + seconds;
                else Console.WriteLine("wait: give a number of seconds");
                break;
            case "key":
                if (Enum.TryParse(arg, true, out KeyCode key)) PlayerLoop.PressKey(key);
                else Console.WriteLine("key: no key " + arg);
                break;
            case "click":
                var target = Find(arg);
                // Click gives null on a hit and otherwise a reason, which is printed here.
                string miss = target == null ? "no such object" : PointerInput.Click(target.gameObject);
                if (miss != null) Console.WriteLine("click " + arg + ": not hit (" + miss + ")");
                break;
            case "show":
                Show(arg);
                break;
            default:
                Console.WriteLine("commands: wait SECONDS | click PATH | key KEYCODE | show [PATH] | quit");
                break;
        }
        return true;
    }

    /// <summary>
    /// The object at the full path, or else the first one (an active one first) named as the path's
    /// last name whose parents include the path's other names in order.
    /// </summary>
    static Transform Find(string path)
    {
        // Slashes at the ends are dropped, so /Canvas/UIDebug/ is compared as Canvas/UIDebug.
        var names = path.Trim('/').Split('/');
        var all = PlayerLoop.AllSceneTransforms().ToList();
        var exact = all.FirstOrDefault(t => PlayerLoop.PathOf(t) == string.Join("/", names));
        if (exact != null) return exact;
        var matches = all.Where(t => Matches(t, names)).ToList();
        return matches.FirstOrDefault(t => t.gameObject.activeInHierarchy) ?? matches.FirstOrDefault();
    }

    /// <summary>
    /// The last name must equal t's own name. The other names are matched from the end against
    /// ancestors, skipping ancestors that differ. For example, Panel, Button matches
    /// Canvas/UIDebug/Panel/Button: Panel is found on the first parent, i drops below zero and the
    /// result is true.
    /// </summary>
    static bool Matches(Transform t, string[] names)
    {
        if (t.name != names[names.Length - 1]) return false;
        int i = names.Length - 2;
        for (var p = t.parent; p != null && i >= 0; p = p.parent)
            if (p.name == names[i]) i--;
        return i < 0;
    }

    /// <summary>
    /// An object counts as hidden when it is inactive or when it or any ancestor has a zero x or y
    /// scale. The z scale is not checked.
    /// </summary>
    static bool Visible(Transform t)
    {
        if (!t.gameObject.activeInHierarchy) return false;
        for (var p = t; p != null; p = p.parent)
            if (p.localScale.x == 0 || p.localScale.y == 0) return false;
        return true;
    }

    /// <summary>Prints every visible object under the path that has a text or takes clicks.</summary>
    static void Show(string path)
    {
        var all = PlayerLoop.AllSceneTransforms();
        if (path.Length > 0)
        {
            var root = Find(path);
            if (root == null) { Console.WriteLine("show: no object " + path); return; }
            string prefix = PlayerLoop.PathOf(root);
            // The slash keeps siblings that share a prefix out: Panel/ButtonSpace does not fall
            // under Panel/Button.
            all = all.Where(t => t == root || PlayerLoop.PathOf(t).StartsWith(prefix + "/"));
        }
        foreach (var t in all.ToList())
        {
            if (!Visible(t)) continue;
            var text = t.GetComponents<Text>().FirstOrDefault();
            bool clicks = PointerInput.Miss(t.gameObject) == null && PointerInput.Handlers(t.gameObject).Count > 0;
            bool hasText = text != null && text.enabled && text.text.Length > 0;
            // An object with neither text nor clicks is still printed when its name is the path's
            // last name, so show lists the container itself.
            if (!hasText && !clicks && t.name != path.Split('/').Last()) continue;
            // Newlines are escaped so that each object stays on one output line.
            Console.WriteLine(PlayerLoop.PathOf(t) + (hasText ? ": " + text.text.Replace("\n", "\\n") : "") + (clicks ? " [click]" : ""));
        }
    }
}
