using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Zenject;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts a fresh engine with the project context that ProjectInstaller fills, keeps the
/// log, and fails when a script threw while the engine ran.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly List<string> Log = new List<string>();
    private readonly List<string> _errors = new List<string>();

    protected GameTest()
    {
        Engine.Reset();
        Application.logMessageReceived += OnLog;
        Host.CreateProjectContext();
        Host.RegisterScenes();
    }

    protected static T Resolve<T>() => ProjectContext.Instance.Container.Resolve<T>();

    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    protected static void Load(LevelId level) => UnityEngine.SceneManagement.SceneManager.LoadScene(level.ToString());

    protected static void RunUntil(Func<bool> condition, float seconds = 10f) => Assert.True(Engine.RunUntil(condition, seconds));

    private void OnLog(string condition, string stackTrace, LogType type)
    {
        Log.Add(condition);
        if (type == LogType.Exception || type == LogType.Error)
            _errors.Add(condition + "\n" + stackTrace);
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        Engine.Reset();
        Assert.Empty(_errors);
    }
}
