// The player: runs a scene of the game on the Unity stand-in, one frame after each command read from standard input,
// and prints the screen as text, for there is no renderer. Usage: Player SCENE [--data FOLDER]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Every frame the player runs is this fixed step, so each frame advances the game by 1/60 s.
    /// </summary>
    const float Dt = 1f / 60;

    public static int Main(string[] args)
    {
        string scene = args.Length > 0 ? args[0] : "GameScene";
        // An absolute save folder from --data FOLDER, set before Scenes.Start builds the scene and
        // runs its first frame; a --data with no folder after it is ignored.
        int data = Array.IndexOf(args, "--data");
        if (data >= 0 && data + 1 < args.Length) Application.persistentDataPath = Path.GetFullPath(args[data + 1]);
        Scenes.Start(Directory.GetCurrentDirectory(), scene);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and # comments are skipped without being echoed and without running a
            // frame.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            // quit ends the loop before Run, so it runs no frame.
            if (line == "quit") break;
            string result = Run(line);
            if (result != null) Console.Write(result);
        }
        Application.Quit();
        return 0;
    }

    // One command; returns what it prints.
    public static string Run(string line)
    {
        // At most three parts are split off, so the text in "type NAME some words" keeps its inner
        // spaces; F parses with the invariant culture, so "12.5" reads the same in any locale.
        string[] p = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        string cmd = p[0];
        float F(int i) { return float.Parse(p[i], CultureInfo.InvariantCulture); }
        switch (cmd)
        {
            // show runs its one frame before drawing and returns at once, so it skips the frame at
            // the end of Run.
            case "show": Engine.Frame(Dt); return Show();
            case "wait": Wait(F(1)); return null;
            case "press": Input.SetMouse(new Vector2(F(1), F(2)), true); break;
            // move keeps the current button state, so a move after press drags.
            case "move": Input.SetMouse(new Vector2(F(1), F(2)), Input.GetMouseButton(0)); break;
            case "release": Input.SetMouse(new Vector2(F(1), F(2)), false); break;
            case "key":
                // The key is down for one frame and up in the frame at the end of Run, so key
                // takes two frames.
                Input.SetKey(p[1], true); Engine.Frame(Dt);
                Input.SetKey(p[1], false); break;
            case "click":
                {
                    // click presses at the centre of the topmost visible object of that name for
                    // one frame and releases it in the frame at the end of Run.
                    RectTransform target = FindUI(p[1]);
                    if (target == null) return "no visible object named " + p[1] + "\n";
                    Vector2 c = target.ScreenRect().center;
                    Input.SetMouse(c, true); Engine.Frame(Dt);
                    Input.SetMouse(c, false); break;
                }
            case "type":
                {
                    RectTransform target = FindUI(p[1]);
                    InputField field = target == null ? null : target.GetComponent<InputField>();
                    if (field == null) return "no input field named " + p[1] + "\n";
                    // type with no text types an empty string.
                    field.Type(p.Length > 2 ? p[2] : string.Empty);
                    break;
                }
            // Unknown commands print an error and run no frame.
            default: return "unknown command: " + cmd + "\n";
        }
        // The game sees input set above only in this frame.
        Engine.Frame(Dt);
        return null;
    }

    public static void Wait(float seconds)
    {
        // The frame count comes from summing Dt in floats, so wait 1 runs about 60 frames and wait
        // 0 runs none.
        for (float t = 0; t < seconds; t += Dt) Engine.Frame(Dt);
    }

    // The last drawn (topmost) active UI object of that name.
    public static RectTransform FindUI(string name)
    {
        RectTransform found = null;
        // Each later match overwrites found, so the last one in walk order (later roots, later
        // children) wins; objects without a RectTransform never match.
        foreach (Transform t in Walk())
            if (t.name == name && t.gameObject.activeInHierarchy && t is RectTransform r) found = r;
        return found;
    }

    static IEnumerable<Transform> Walk()
    {
        // The roots are copied to an array first, and their trees are walked in root order.
        foreach (GameObject root in Engine.Roots.ToArray())
            foreach (Transform t in Walk(root.transform)) yield return t;
    }
    static IEnumerable<Transform> Walk(Transform t)
    {
        // A parent comes before its children, and the children come in order: a depth-first
        // pre-order walk, which is the UI draw order.
        yield return t;
        foreach (Transform c in t) foreach (Transform d in Walk(c)) yield return d;
    }

    /// <summary>
    /// Rounds to whole pixels, so (540.4, 960.6) prints as @(540,961).
    /// </summary>
    static string At(Vector2 p) { return string.Format(CultureInfo.InvariantCulture, "@({0:0},{1:0})", p.x, p.y); }

    // The screen as text: the UI in draw order, then what the camera sees, then the animators' states.
    public static string Show()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "== screen, time {0:0.0} s, time scale {1} ==", Time.time, Time.timeScale));
        foreach (Transform t in Walk())
        {
            if (!t.gameObject.activeInHierarchy || !(t is RectTransform r)) continue;
            float alpha = 1;
            // The alpha multiplies every CanvasGroup on the object and its ancestors: 0.5 on a
            // panel and 0.5 on its parent give 0.25.
            for (Transform a = t; a != null; a = a.parent) foreach (CanvasGroup g in a.GetComponents<CanvasGroup>()) alpha *= g.alpha;
            Text text = t.GetComponent<Text>();
            Image image = t.GetComponent<Image>();
            Selectable button = t.GetComponent<Selectable>();
            // An object is listed when it shows non-empty enabled text or an enabled image with
            // nonzero colour alpha under a nonzero group alpha; a Selectable is listed even when
            // it is unseen.
            bool seen = alpha > 0 && ((text != null && text.enabled && text.text.Length > 0) || (image != null && image.enabled && image.color.a > 0));
            if (!seen && button == null) continue;
            // One space of indent per ancestor.
            string line = new string(' ', Depth(t)) + t.name;
            if (text != null && text.text.Length > 0) line += " \"" + text.text + "\"";
            if (image != null && image.sprite != null) line += " [" + image.sprite.name + "]";
            if (t.GetComponent<InputField>() is InputField f) line += " input \"" + f.text + "\"";
            else if (button != null) line += button.interactable ? " (button)" : " (button, off)";
            // Only partial alpha is printed, to two decimals: 1/3 prints as alpha 0.33.
            if (alpha < 1) line += string.Format(CultureInfo.InvariantCulture, " alpha {0:0.##}", alpha);
            sb.AppendLine(line + " " + At(r.ScreenRect().center));
        }
        Camera cam = Camera.main;
        if (cam != null)
        {
            sb.AppendLine("-- 3D --");
            foreach (Transform t in Walk())
            {
                // Lists active non-UI objects with a TextMesh, or with an enabled renderer that
                // has a material, each prefixed by its direct parent's name and placed at its
                // projection by the main camera.
                if (!t.gameObject.activeInHierarchy || t is RectTransform) continue;
                TextMesh mesh = t.GetComponent<TextMesh>();
                Renderer renderer = t.GetComponent<Renderer>();
                if (mesh == null && (renderer == null || !renderer.enabled || renderer.material == null)) continue;
                string what = mesh != null ? "\"" + mesh.text + "\"" : "[" + renderer.material.name + "]";
                sb.AppendLine((t.parent == null ? "" : t.parent.name + "/") + t.name + " " + what + " " + At(cam.WorldToScreenPoint(t.position)));
            }
        }
        sb.AppendLine("-- animators --");
        foreach (Transform t in Walk())
        {
            Animator an = t.GetComponent<Animator>();
            // Only active objects whose animator reports a state are listed.
            if (an != null && t.gameObject.activeInHierarchy && an.CurrentState != null) sb.AppendLine(t.name + ": " + an.CurrentState);
        }
        return sb.ToString();
    }

    static int Depth(Transform t) { int d = 0; for (; t.parent != null; t = t.parent) d++; return d; }
}
