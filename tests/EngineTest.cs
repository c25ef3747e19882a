using System;
using belranex.UI;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts an empty game with its own preferences folder.
/// </summary>
public abstract class EngineTest : IDisposable
{
    /// <summary>The stand-in of the game's servers, started once for all tests; the game's server addresses point at it.</summary>
    protected static readonly GameServer Server = StartServer();

    // Starts the server before the first test builds anything, not when a test first reads Server.
    static EngineTest() { }

    static GameServer StartServer()
    {
        var server = new GameServer();
        ServerConstants.LoginServerBaseUrl = server.LoginServerBaseUrl;
        ServerConstants.GameServerBaseUrl = server.GameServerBaseUrl;
        ServerConstants.FPSServerBaseUrl = server.FPSServerBaseUrl;
        return server;
    }

    protected readonly string DataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "shooter-test-" + Guid.NewGuid().ToString("N"));

    protected EngineTest()
    {
        FrameDriver.Reset(DataPath);
        UIPopup.KillAll();
        UIPopup.StopActivityIndicator();
    }

    /// <summary>Quits the game and starts it again on the same preferences.</summary>
    protected void Relaunch()
    {
        FrameDriver.Reset(DataPath);
    }

    /// <summary>An object as a scene holds it: its fields are set before it wakes.</summary>
    protected static T SceneObject<T>(string name, Action<T> setup = null) where T : Component
    {
        var go = new GameObject(name);
        go.SetActive(false);
        var component = go.AddComponent<T>();
        if (setup != null) setup(component);
        go.SetActive(true);
        return component;
    }

    /// <summary>The popup view of the "Popup" scene.</summary>
    protected static UIPopup PopupScene()
    {
        return SceneObject<UIPopup>("Popup", p =>
        {
            p.Dialog = Child<Transform>(p, "Dialog").gameObject;
            p.MessageLabel = Child<UILabel>(p, "Message");
            p.TitleLabel = Child<UILabel>(p, "Title");
            p.CancelButton = Child<Transform>(p, "Cancel").gameObject;
            p.ActivityIndicator = Child<Transform>(p, "Activity").gameObject;
            p.ActivityLabel = Child<UILabel>(p, "ActivityLabel");
        });
    }

    protected static T Child<T>(Component parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    public void Dispose()
    {
        FrameDriver.Reset();
    }
}
