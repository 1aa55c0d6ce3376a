// The host's part of the engine: builds a scene, then runs frames driven by typed commands (see README.md).
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using InControl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public static class Host
{
    /// <summary>
    /// The first argument picks the scene, and the value after --data picks the data folder. Typed
    /// commands then run until end of input, a quit line or quitRequested.
    /// </summary>
    public static void Main(string[] args)
    {
        string data = "Assets";
        int d = Array.IndexOf(args, "--data");
        if (d >= 0) data = args[d + 1];
        // "editor --data X" loads the editor with data X; "--data X editor" loads the game,
        // because args[0] is "--data".
        Start(args.Length > 0 && args[0] == "editor" ? "editor" : "game", data);
        string line;
        // quitRequested is checked before each line is read, so a command that sets it ends the
        // loop.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "quit") break;
            Run(line);
        }
    }

    /// <summary>A fresh run: layers, scenes and prefabs registered, then the scene built.</summary>
    public static void Start(string scene, string dataPath)
    {
        // Reset comes first and quitRequested is cleared, so a second Start does not carry over
        // the earlier run.
        Engine.Reset();
        Application.quitRequested = false;
        Application.dataPath = dataPath;
        Directory.CreateDirectory(Path.Combine(dataPath, "maps"));
        // Layer 9 is map and 12 is mapMove, and 21 to 24 become team1 to team4, the layers that
        // Weapons' masks use.
        LayerMask.SetLayerName(9, "map");
        LayerMask.SetLayerName(12, "mapMove");
        for (int i = 1; i <= 4; i++) LayerMask.SetLayerName(20 + i, "team" + i);
        // Both scenes are registered before one is loaded.
        Engine.AddScene("game", GameScene.Build);
        Engine.AddScene("editor", EditorScene.Build);
        Engine.LoadScene(scene);
    }

    /// <summary>The object at PATH; NAME#N is the Nth object of that name at its level (from 1).</summary>
    public static GameObject Find(string path)
    {
        // The search starts at the roots, and each path segment narrows it to the children of the
        // object matched so far.
        GameObject[] level = Engine.Roots();
        GameObject g = null;
        foreach (string part in path.Split('/'))
        {
            string[] p = part.Split('#');
            // "menu1/back#2" picks the second child of menu1 named back; a segment with no # picks
            // the first one.
            g = level.Where(o => o.name == p[0]).Skip(p.Length > 1 ? int.Parse(p[1]) - 1 : 0).FirstOrDefault();
            if (g == null)
            {
                Console.WriteLine("no object at " + path);
                return null;
            }
            // Cast<Transform> lists the direct children in order.
            level = g.transform.Cast<Transform>().Select(t => t.gameObject).ToArray();
        }
        return g;
    }

    /// <summary>
    /// The path has no #N suffix, so for objects with the same name Find(PathOf(x)) returns the
    /// first of them.
    /// </summary>
    public static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

    public static void Run(string line)
    {
        // Empty words are dropped, and a blank line or one starting with # does nothing.
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#")) return;
        // rest keeps inner spaces, so a path containing spaces still works for submit, click and
        // print.
        string rest = line.Trim().Substring(w[0].Length).Trim();
        GameObject g;
        switch (w[0])
        {
            case "frames": Engine.Frames(int.Parse(w[1])); break;
            case "submit":
                if ((g = Find(rest)) == null) break;
                if (!g.activeInHierarchy) { Console.WriteLine(rest + " is hidden"); break; }
                EventSystem es = EventSystem.current;
                if (es == null) { Console.WriteLine("the EventSystem is off"); break; }
                // g is selected before the handlers run, so OnSubmit sees it as the current
                // selection.
                es.SetSelectedGameObject(g);
                var data = new BaseEventData(es);
                // Every MonoBehaviour with a public OnSubmit(BaseEventData) is called, whichever
                // object it is on; each call is logged on its own.
                foreach (MonoBehaviour m in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
                {
                    MethodInfo submit = m.GetType().GetMethod("OnSubmit", new[] { typeof(BaseEventData) });
                    if (submit != null) Logged(() => submit.Invoke(m, new object[] { data }), m.GetType().Name + ".OnSubmit");
                }
                Click(g);
                break;
            // Unlike submit, a hidden target is skipped here without a message.
            case "click": if ((g = Find(rest)) != null && g.activeInHierarchy) Click(g); break;
            // key presses for exactly one frame inside the command; hold and release can span
            // several frames commands.
            case "key": Input.SetKey(Key(w[1]), true); Engine.Frame(); Input.SetKey(Key(w[1]), false); break;
            case "hold": Input.SetKey(Key(w[1]), true); break;
            case "release": Input.SetKey(Key(w[1]), false); break;
            case "axis": Input.SetAxis(w[1], float.Parse(w[2])); break;
            case "mouse": Input.mousePosition = new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0); break;
            case "mousebutton": Input.SetMouseButton(int.Parse(w[1]), w[2] == "1"); break;
            case "pad": Pad(w); break;
            case "type":
                if ((g = Find(w[1])) == null) break;
                // "type PATH TEXT" takes everything after the path; with no text given, the value
                // is "".
                string text = w.Length > 2 ? rest.Substring(w[1].Length).Trim() : "";
                if (g.GetComponent<InputField>() != null) g.GetComponent<InputField>().text = text;
                if (g.GetComponent<Text>() != null) g.GetComponent<Text>().text = text;
                if (g.GetComponent<Slider>() != null) g.GetComponent<Slider>().value = float.Parse(text);
                break;
            case "print": if ((g = Find(rest)) != null) Console.WriteLine(Describe(g)); break;
            case "find":
                // This prints each tagged object's path and world position.
                foreach (GameObject f in GameObject.FindGameObjectsWithTag(w[1])) Console.WriteLine(PathOf(f.transform) + " " + f.transform.position);
                break;
            case "seed": UnityEngine.Random.InitState(int.Parse(w[1])); break;
            // The guarded peer cases are tried first; any other subcommand falls to the third one.
            case "peer" when w[1] == "rooms": foreach (string r in PhotonPeerClient.RoomList()) Console.WriteLine("room " + r); break;
            case "peer" when w[1] == "received": foreach (string r in PhotonPeerClient.received) Console.WriteLine("received " + r); break;
            case "peer":
                // "peer join r1 2" calls Join("r1", 2), "peer room r1" calls CreateRoom("r1"), and
                // anything else calls Leave.
                bool ok = w[1] == "room" ? PhotonPeerClient.CreateRoom(w[2]) : w[1] == "join" ? PhotonPeerClient.Join(w[2], int.Parse(w[3])) : PhotonPeerClient.Leave();
                Console.WriteLine("peer " + w[1] + (ok ? " done" : " refused"));
                break;
            default: Console.WriteLine("unknown command: " + w[0]); break;
        }
    }

    /// <summary>
    /// The name is parsed ignoring case, so "space" gives KeyCode.Space.
    /// </summary>
    static KeyCode Key(string name) => (KeyCode)Enum.Parse(typeof(KeyCode), name, true);

    /// <summary>The Button's onClick; submit calls it even when the scene's OnSubmit has just hidden the button.</summary>
    static void Click(GameObject g)
    {
        Button b = g.GetComponent<Button>();
        // A button that is not interactable is skipped without any message.
        if (b != null && b.interactable) Logged(b.onClick.Invoke, g.name + ".onClick");
    }

    /// <summary>Runs an event handler; an exception is logged and the host goes on, as the engine does.</summary>
    static void Logged(Action handler, string where)
    {
        try { handler(); }
        catch (Exception e)
        {
            // Invoke through reflection wraps the exception, so it is unwrapped here to log the
            // real type and message.
            if (e is TargetInvocationException) e = e.InnerException;
            Debug.LogError(e.GetType().Name + ": " + e.Message + " (" + where + ")");
        }
    }

    static void Pad(string[] w)
    {
        // This makes sure there is at least one device before ActiveDevice is read.
        if (InputManager.Devices.Count == 0) InputManager.Devices.Add(new InputDevice());
        InputDevice pad = InputManager.ActiveDevice;
        switch (w[1])
        {
            case "rightstick": pad.RightStick.Set(new Vector2(float.Parse(w[2]), float.Parse(w[3]))); break;
            case "lefttrigger": pad.LeftTrigger.SetValue(w[2] == "1"); break;
            case "righttrigger": pad.RightTrigger.SetValue(w[2] == "1"); break;
            // Any other pad subcommand does nothing.
            case "menu": pad.PressMenu(); break;
        }
    }

    public static string Describe(GameObject g)
    {
        // The text starts with the path, the active state and the world position; a clause follows
        // for each known component present.
        string s = PathOf(g.transform) + ": active " + g.activeInHierarchy + ", position " + g.transform.position;
        if (g.GetComponent<Text>() != null) s += ", text \"" + g.GetComponent<Text>().text + "\" colour " + g.GetComponent<Text>().color;
        if (g.GetComponent<InputField>() != null) s += ", input \"" + g.GetComponent<InputField>().text + "\"";
        if (g.GetComponent<Button>() != null) s += ", interactable " + g.GetComponent<Button>().interactable;
        if (g.GetComponent<Image>() != null) s += ", image " + g.GetComponent<Image>().color;
        if (g.GetComponent<SpriteRenderer>() != null) s += ", sprite " + g.GetComponent<SpriteRenderer>().color;
        if (g.GetComponent<Slider>() != null) s += ", slider " + g.GetComponent<Slider>().value;
        // The ?. operators print an empty name when there is no clip or no one-shot.
        if (g.GetComponent<AudioSource>() is AudioSource au) s += ", clip " + au.clip?.name + (au.isPlaying ? " playing" : " stopped") + ", one-shot " + au.lastOneShot?.name + ", volume " + au.volume;
        if (g.GetComponent<SENaturalBloomAndDirtyLens>() != null) s += ", bloom " + g.GetComponent<SENaturalBloomAndDirtyLens>().bloomIntensity;
        if (g.GetComponent<Fisheye>() is Fisheye f) s += ", fisheye " + f.strengthX + "/" + f.strengthY;
        if (g.GetComponent<VignetteAndChromaticAberration>() is VignetteAndChromaticAberration v) s += ", vignette " + v.intensity + ", chromatic aberration " + v.chromaticAberration;
        return s;
    }
}
