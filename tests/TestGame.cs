// Test helper: starts a scene through the player's set-up on a temporary copy of the project (Assets and
// ProjectSettings) with a fresh PlayerPrefs folder, collects the log, and resets the game's static state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public sealed class TestGame : IDisposable
{
    static readonly string Repo = FindRepo();
    public readonly string Root = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    public readonly List<string> Log = new List<string>();
    readonly string mCwd = Directory.GetCurrentDirectory();

    public TestGame(string scene = "GameScene", Action<TestGame> beforeStart = null)
    {
        Copy(Path.Combine(Repo, "Assets"), Path.Combine(Root, "Assets"));
        Copy(Path.Combine(Repo, "ProjectSettings"), Path.Combine(Root, "ProjectSettings"));
        Directory.SetCurrentDirectory(Root);
        Debug.Sink = Log.Add;
        Application.persistentDataPath = Path.Combine(Root, "data");
        beforeStart?.Invoke(this);
        Start(scene);
    }

    // A new start of the player on the same folders: PlayerPrefs saved as on quit, the game's statics fresh.
    public void Start(string scene = "GameScene")
    {
        PlayerPrefs.Save();
        ResetStatics();
        Scenes.Start(Root, scene);
    }

    public string Run(string command) { return Program.Run(command); }
    public void Wait(float seconds) { Program.Wait(seconds); }
    public string Show() { return Program.Show(); }
    public T Find<T>(string name) where T : Component
    {
        foreach (GameObject root in Engine.Roots)
        {
            T c = WJUtils.FindComponent<T>(root, name);
            if (c != null) return c;
        }
        return null;
    }
    public bool Logged(string text) { return Log.Any(l => l.Contains(text)); }

    // The stand-in engine logs a script's exception and goes on, as Unity does: a run that logged one fails its test.
    public void Dispose()
    {
        Debug.Sink = Console.WriteLine;
        Directory.SetCurrentDirectory(mCwd);
        try { Directory.Delete(Root, true); } catch (IOException) { }
        string thrown = Log.FirstOrDefault(l => l.StartsWith("[exception]"));
        if (thrown != null) throw new Xunit.Sdk.XunitException("a script threw: " + thrown);
    }

    // Static fields go back to the values they had before the first test ran; collections start empty.
    static Dictionary<FieldInfo, object> sInitial;
    static void ResetStatics()
    {
        if (sInitial == null)
        {
            sInitial = new Dictionary<FieldInfo, object>();
            IEnumerable<Type> types = typeof(GameScene).Assembly.GetTypes().Concat(new[] { typeof(WJUtils), typeof(WJSound2D), typeof(MT) });
            foreach (Type t in types.Where(t => !t.IsGenericTypeDefinition))
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsLiteral && !f.IsInitOnly) sInitial[f] = f.GetValue(null);
        }
        foreach (KeyValuePair<FieldInfo, object> kv in sInitial)
            kv.Key.SetValue(null, kv.Value is System.Collections.ICollection && !(kv.Value is Array) ? Activator.CreateInstance(kv.Value.GetType()) : kv.Value);
    }

    static string FindRepo([System.Runtime.CompilerServices.CallerFilePath] string source = "")
    {
        for (string d = Path.GetDirectoryName(source); d != null; d = Path.GetDirectoryName(d))
            if (Directory.Exists(Path.Combine(d, "ProjectSettings")) && Directory.Exists(Path.Combine(d, "Assets"))) return d;
        throw new DirectoryNotFoundException("repository root");
    }
    static void Copy(string from, string to)
    {
        foreach (string dir in Directory.GetDirectories(from, "*", SearchOption.AllDirectories)) Directory.CreateDirectory(dir.Replace(from, to));
        Directory.CreateDirectory(to);
        foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories)) File.Copy(file, file.Replace(from, to));
    }
}
