using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the engine afresh, with PlayerPrefs in a file of its own.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly string prefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".xml");

    protected GameTest()
    {
        Host.Reset();
        // a new run of the game: no dialog or spinner made yet, nothing paused
        typeof(UIDialog).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        typeof(WaitSpinner).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        typeof(Global).GetField("paused", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        Global.CurrentLevel = 0;
        UnityEngine.Random.InitState(1);
        PlayerPrefs.Path = prefsPath;
        Host.BuildScene = DuelScene.Build;
        Host.Scenes = new List<string>(DuelScene.Scenes);
    }

    /// <summary>Loads a scene and runs its first frame.</summary>
    protected static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Host.Step(Program.FrameTime);
    }

    protected static T Find<T>() where T : class
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    public void Dispose()
    {
        File.Delete(prefsPath);
    }
}
