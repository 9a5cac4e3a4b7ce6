using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One game as a player plays it: the engine booted, the server stand-in on loopback with the default answers
/// (changed by the test where it needs), the Game prefab instantiated; commands typed as in the player start.
/// </summary>
public sealed class Play : IDisposable
{
    public readonly GameServer.Server Server;
    private readonly StringWriter _Errors = new StringWriter();
    /// <summary>
    /// Kept so that Dispose can restore it.
    /// </summary>
    private readonly TextWriter _StdErr = Console.Error;
    /// <summary>
    /// Runs for the whole Play; Until fails once two minutes have passed on it.
    /// </summary>
    private readonly Stopwatch _Clock = Stopwatch.StartNew();

    public Play(Action<JObject> answers = null)
    {
        JObject json = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "answers.json")));
        if (answers != null)
        {
            answers(json);
        }
        Engine.Reset();
        // what a new start of the program has and GameData.Reset leaves: the tests share one process
        GameDataHelper.CharacterSorterSelectItem = null;
        GameDataHelper.CharacterFilterSelectItem = null;
        GameData.DBattleFastStart = false;
        Engine.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        // Each Play gets a fresh temporary folder, so saved data never passes from one test to the
        // next.
        Engine.PersistentDataPath = Directory.CreateTempSubdirectory("game").FullName;
        // Redirected before the Game prefab starts, so exceptions thrown during start-up count.
        Console.SetError(_Errors);
        Server = new GameServer.Server(json.ToString());
        Server.Start();
        UnityEngine.Object.Instantiate(Resources.Load("Game", typeof(GameObject)));
    }

    /// <summary>Another answers file of the server stand-in laid over these, as its start does with it.</summary>
    public static void Overlay(JObject json, string file)
    {
        // Arrays are replaced, not merged: a command's answers in the file take the place of the
        // default ones as a whole.
        json.Merge(JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, file))), new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
    }

    /// <summary>The answers of a command in an answers file, to change them.</summary>
    public static JArray Answer(JObject json, string command)
    {
        return (JArray)json["Answers"][command];
    }

    /// <summary>The Data of the first answer message of that name to that command.</summary>
    public static JToken Data(JObject json, string command, string message)
    {
        // First throws if the command has no message of that name.
        return Answer(json, command).First(m => (string)m["Command"] == message)["Data"];
    }

    /// <summary>Runs frames (and the network) until the condition holds; fails after ten seconds, or once the test has run two minutes.</summary>
    public void Until(Func<bool> condition, string what = null)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!condition())
        {
            if (clock.Elapsed.TotalSeconds >= 10 || _Clock.Elapsed.TotalMinutes >= 2)
            {
                // The failure shows the captured errors and every line the server received.
                Assert.Fail("timed out waiting for " + what + "\n" + _Errors + string.Join("\n", Server.Received));
            }
            Frame();
        }
    }

    /// <summary>Runs frames for that many seconds of game time.</summary>
    public void Wait(float seconds)
    {
        // Wait(1) runs about 20 frames of 0.05 s each.
        for (float t = 0; t < seconds; t += 0.05f)
        {
            Frame();
        }
    }

    private void Frame()
    {
        // Game time always moves 0.05 s per frame, whatever the wall clock does. The sleep lets
        // real time pass for the loopback sockets.
        Engine.Frame(0.05f);
        Program.RunStep();
        Thread.Sleep(5);
    }

    /// <summary>Player commands; a click, type or drag waits, as a player does, until its object is on screen and takes touches, and a moment after.</summary>
    public void Do(params string[] lines)
    {
        foreach (string line in lines)
        {
            string[] words = line.Split(' ');
            // "key" lines and one-word lines start at once; the others wait for the object named
            // in the second word. Names therefore cannot contain spaces.
            if (words[0] != "key" && words.Length > 1)
            {
                Until(() => Find(words[1]) != null && Program.TakesTouches(Find(words[1])), words[1]);
            }
            Program.Do(line);
            // 0.3 s is about six frames after each command.
            Wait(0.3f);
        }
    }

    public GameObject Find(string name)
    {
        return Program.Find(name);
    }

    public T Find<T>(string name) where T : Component
    {
        GameObject go = Find(name);
        return go == null ? null : go.GetComponentInChildren<T>();
    }

    /// <summary>The text of the toast (MsgStringInfo) on screen, or null.</summary>
    public string Toast
    {
        get
        {
            // LastOrDefault takes the newest toast when several are active.
            GameObject go = Engine.Objects.LastOrDefault(o => o.activeInHierarchy && o.name.StartsWith("MsgStringInfo-"));
            return go == null ? null : string.Join(" ", go.GetComponentsInChildren<UILabel>().Select(l => l.text));
        }
    }

    /// <summary>Lines the server received for that command ("port Command Data").</summary>
    public List<string> Received(string command)
    {
        // The second space-separated word of "port Command Data" is the command.
        return Server.Received.Where(l => l.Split(' ')[1] == command).ToList();
    }

    /// <summary>Exceptions that the game's code threw (the engine logs them, as Unity does, among its other errors).</summary>
    public string Errors
    {
        // Only lines starting with "Exception" count; the engine's other errors are ignored.
        get { return string.Join("\n", _Errors.ToString().Split('\n').Where(l => l.StartsWith("Exception"))); }
    }

    public void Dispose()
    {
        Engine.Reset();
        Server.Stop();
        Console.SetError(_StdErr);
    }
}
