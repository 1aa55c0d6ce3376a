// Test helpers: the engine is one process-wide world, so tests run one at a time.
using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    static readonly string data = Path.Combine(Path.GetTempPath(), "arenatest-" + Environment.ProcessId);

    static Play() { AppDomain.CurrentDomain.ProcessExit += (s, e) => Clear(); }

    static void Clear()
    {
        if (Directory.Exists(data)) Directory.Delete(data, true);
    }

    /// <summary>A fresh run of the example host on that scene, with an empty data folder, deleted when the tests end.</summary>
    public static string Start(string scene)
    {
        Clear();
        intro.first = true;
        Host.Start(scene, data);
        return data;
    }

    /// <summary>Runs host commands, one a line, and returns what they printed.</summary>
    public static string Run(params string[] lines) => Capture(() => { foreach (string l in lines) Host.Run(l); });

    /// <summary>What the action printed (the engine's log included).</summary>
    public static string Capture(Action action)
    {
        TextWriter was = Console.Out;
        var sw = new StringWriter();
        Console.SetOut(sw);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(was);
        }
        return sw.ToString();
    }

    public static T Get<T>(string path) => Host.Find(path).GetComponent<T>();

    /// <summary>The game scene past the intro, a local match of two (way in, by default mode local and two players; red and blue) started.</summary>
    public static gameManager LocalMatch(string w1 = "gun", string w2 = "rocket", string map = "1", params string[] way)
    {
        Start("game");
        Run("frames 200");
        Run(way.Length > 0 ? way : new[] { "submit GameManager/Canvas/menu1/menu0/1", "submit GameManager/Canvas/menu1/2" });
        Run("submit GameManager/Canvas/menu2/red", "submit GameManager/Canvas/menu2/blue", "submit GameManager/Canvas/menu3/" + map);
        ChooseWeapons(w1, w2);
        return Get<gameManager>("GameManager");
    }

    /// <summary>Both players of a two-player match choose w1 then w2 in the weapon menu.</summary>
    public static void ChooseWeapons(string w1, string w2)
    {
        Run("submit GameManager/Canvas/menu4/grid/" + w1, "submit GameManager/Canvas/menu4/grid/" + w2,
            "submit GameManager/Canvas/menu4/grid/" + w1, "submit GameManager/Canvas/menu4/grid/" + w2, "frames 2");
    }

    public static Player Fighter(int team) => System.Linq.Enumerable.First(UnityEngine.Object.FindObjectsOfType<Player>(), p => p.team == team);
}
