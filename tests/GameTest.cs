using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Heyzap;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game as the host does: a fresh PlayerPrefs folder, the host's scene, the
// first frame; commands go through the host's own command reader, and printed lines are kept.
public abstract class GameTest : IDisposable
{
    protected readonly List<string> log = new List<string>();
    protected Main main;
    protected readonly string dir = Path.Combine(Path.GetTempPath(), "jumptest-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Directory.CreateDirectory(dir);
        Application.persistentDataPath = dir;
        Application.systemLanguage = SystemLanguage.English;
        PlayerPrefs.DeleteAll();
        Engine.Log = log.Add;
        IOSInAppPurchaseManager.PaidAnswer = null;
        AndroidInAppPurchaseManager.PaidAnswer = null;
        // A fresh Android store, as on a fresh device: its inventory holds nothing.
        typeof(AndroidInAppPurchaseManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        HZIncentivizedAd.fetched = HZInterstitialAd.fetched = false;
    }

    // Starts (or restarts) the game on the saved PlayerPrefs, with "KEY=VALUE" prefs set first.
    protected Main StartGame(params string[] prefs)
    {
        foreach (string p in prefs)
            Commands.Execute("prefs " + p);
        main = Scene.Build();
        Engine.Frame();
        log.Clear();
        return main;
    }

    protected void Do(params string[] commands)
    {
        foreach (string c in commands)
            Commands.Execute(c);
    }

    protected GameObject Find(string path) { return Commands.Find(path); }
    protected bool Active(string path) { return Find(path).activeInHierarchy; }
    protected string Text(string path) { return Find(path).GetComponent<UILabel>().text; }
    protected bool Logged(string part) { return log.Any(l => l.Contains(part)); }

    public void Dispose()
    {
        Engine.Log = Console.WriteLine;
        try { Directory.Delete(dir, true); } catch (IOException) { }
    }
}
