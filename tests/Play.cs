using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts a scene as the example does, in a fresh run of the engine, and plays it.
/// </summary>
static class Play
{
    /// <summary>
    /// Builds the scene; setUp may change it before its scripts start on the first frame.
    /// </summary>
    public static void Scene(string name, System.Action setUp = null)
    {
        Engine.Reset();
        GameData.instance = new GameData();
        Application.persistentDataPath = Directory.CreateTempSubdirectory("game-test").FullName;
        Scenes.Register();
        SceneManager.LoadScene(name);
        if (setUp != null) setUp();
        Engine.Step();
    }

    public static GameObject Find(string path)
    {
        GameObject go = Scenes.Find(path);
        Assert.True(go != null, path + " not found");
        return go;
    }

    public static T Get<T>(string path)
    {
        return Find(path).GetComponent<T>();
    }

    public static void Click(string path)
    {
        Assert.True(Engine.Click(Find(path)), "click " + path);
        Engine.Step();
    }

    /// <summary>
    /// The game's log while the action runs.
    /// </summary>
    public static List<string> Logged(System.Action action)
    {
        var log = new List<string>();
        Application.LogCallback keep = (message, trace, type) => log.Add(message);
        Application.logMessageReceived += keep;
        try
        {
            action();
        }
        finally
        {
            Application.logMessageReceived -= keep;
        }
        return log;
    }

    public static void Wait(float seconds)
    {
        Engine.Run(seconds);
    }

    /// <summary>
    /// Presses at the first screen point, moves through the others a frame each, and lets go.
    /// </summary>
    public static void Drag(params float[] xy)
    {
        Engine.MouseMove(xy[0], xy[1]);
        Engine.MouseDown();
        Engine.Step();
        for (int i = 2; i < xy.Length; i += 2)
        {
            Engine.MouseMove(xy[i], xy[i + 1]);
            Engine.Step();
        }
        Engine.MouseUp();
        Engine.Step();
    }
}
