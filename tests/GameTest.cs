using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test drives the host as a person would, from a fresh engine and a data folder of its own.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly string Data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Directory.CreateDirectory(Data);
    }

    public void Dispose()
    {
        AndroidPluginBridge.InstalledPackages.Clear();
        Engine.Reset(Data);
        Directory.Delete(Data, true);
    }

    protected void Start()
    {
        Program.Start(Data);
    }

    protected void Run(params string[] lines)
    {
        foreach (string line in lines) Program.Run(line);
    }

    /// <summary>What the engine printed while LINES ran.</summary>
    protected string Printed(params string[] lines)
    {
        int from = Engine.Output.Count;
        Run(lines);
        return string.Join("\n", Engine.Output.Skip(from));
    }

    protected static GameObject Find(string path)
    {
        return Engine.Find(path);
    }

    protected static T Get<T>(string path)
    {
        return Engine.Find(path).GetComponent<T>();
    }

    protected static string Popup
    {
        get { return Find("Canvas/Popup").activeSelf ? Get<Text>("Canvas/Popup/Window/Content/Text").text : null; }
    }

    protected string PathOf(string relative)
    {
        return Path.Combine(Data, relative);
    }

    protected void Touch(string relative, byte[] content = null)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(PathOf(relative)));
        System.IO.File.WriteAllBytes(PathOf(relative), content ?? new byte[0]);
    }

    /// <summary>From the Menu: opens the list PANEL, types NAME and clicks Create.</summary>
    protected void Create(string panel, string name)
    {
        Run("click Canvas/Menu/" + panel, "type Canvas/" + panel + "/List/New/Name " + name, "click Canvas/" + panel + "/List/New/Create", "wait 2");
    }

    /// <summary>In the open list PANEL: renames ITEM to NEWNAME through the input popup, first closing an alert that is open.</summary>
    protected void Rename(string panel, string item, string newName)
    {
        if (Popup != null) Run("click Canvas/Popup/Window/First");
        Run($"click Canvas/{panel}/List/{item}/Rename", "type Canvas/Popup/Window/Input " + newName, "click Canvas/Popup/Window/First");
    }
}
