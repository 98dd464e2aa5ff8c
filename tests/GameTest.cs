using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test runs the engine afresh on a data folder of its own (prefs, saved files and the Parse rows),
/// with what the program prints kept in Output.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dir = Path.Combine(Path.GetTempPath(), "questiongame-tests", Guid.NewGuid().ToString("N"));
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(dir, "data"));
        Environment.SetEnvironmentVariable("PARSE_DATA_PATH", null);
        Restart(false);
        Console.SetOut(output);
    }

    public void Dispose()
    {
        Engine.Reset();
        Console.SetOut(console);
        Directory.Delete(dir, true);
    }

    protected string Output { get { return output.ToString(); } }
    protected void ClearOutput() { output.GetStringBuilder().Clear(); }

    /// <summary>A new run of the program: statics start empty, files stay.</summary>
    protected void Restart(bool boot = true)
    {
        Engine.Reset();
        foreach (var type in new[] { typeof(GameChecker), typeof(Player) })
        {
            type.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
        if (boot) Program.Boot();
    }

    protected static string Play(params string[] actions)
    {
        foreach (var action in actions) Program.Do(action);
        return Program.Screen();
    }

    /// <summary>A new game of one plain question under these game values: the answer, then Next.</summary>
    protected string AnswerOnce(string values)
    {
        Server("GameValues.json", values);
        Server("questions.json", "[[" + Question("One?") + "]]");
        Restart();
        return Play("tap btn_newGame", "tap btn_ok", "tap btn_play", "tap answer1", "tap btn_next");
    }

    protected static string Line(string screen, string start)
    {
        return screen.Split('\n').FirstOrDefault(l => l.StartsWith(start));
    }

    protected static T Find<T>()
    {
        return Engine.Roots.SelectMany(go => go.GetComponentsInChildren<T>(true)).First();
    }

    /// <summary>Puts a file on the Parse server in place of the shipped one, before the game downloads it.</summary>
    protected void Server(string file, string json)
    {
        Directory.CreateDirectory(Path.Combine(dir, "parse", "files"));
        File.WriteAllText(Path.Combine(dir, "parse", "files", file), json);
    }

    /// <summary>Game values with one interval each: the chances are fixed, so nothing is left to luck.</summary>
    protected static string Values(string die = "0", string suicide = "0", string reputation = "0", string years = "10",
        string career = "1", string social = "1")
    {
        return "{\"Age\":[[0,100],[0,30,50,100],[" + die + "]],\"Health\":[[0,100],[\"Fit\"],[" + years + "]]," +
            "\"Cash\":[[0,1000000],[\"Rich\"]],\"SocialLife\":[[0,100],[\"Social\"],[" + social + "]]," +
            "\"Career\":[[0,100],[\"Worker\"],[" + career + "]],\"Reputation\":[[0,100],[\"Known\"],[" + reputation + "]]," +
            "\"Emotion\":[[0,100],[\"Calm\"],[" + suicide + "]]}";
    }

    protected static string Question(string text, string value = "{}")
    {
        return "{\"Text\":\"" + text + "\",\"answers\":[" + string.Join(",", Enumerable.Range(1, 3).Select(i =>
            "{\"Text\":\"" + text + " answer " + i + "\",\"Comment\":\"" + text + " comment " + i + "\",\"value\":" + value + "}")) + "]}";
    }
}
