using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets._Assets_.Scripts.Server;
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

    // The game's static fields as a new process has them; the server is started first, as NetManager reads its address.
    static readonly List<KeyValuePair<FieldInfo, object>> Statics = SnapshotStatics();

    // Starts the server before the first test builds anything, not when a test first reads Server.
    static EngineTest() { }

    static List<KeyValuePair<FieldInfo, object>> SnapshotStatics()
    {
        var statics = new List<KeyValuePair<FieldInfo, object>>();
        foreach (var type in typeof(GameManager).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);
            foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!field.IsLiteral) statics.Add(new KeyValuePair<FieldInfo, object>(field, Copy(field.GetValue(null))));
        }
        return statics;
    }

    static object Copy(object value)
    {
        if (value is Array) return ((Array)value).Clone();
        if (!(value is IDictionary || value is IList)) return value;
        var copy = Activator.CreateInstance(value.GetType());
        Fill(copy, value);
        return copy;
    }

    static void Fill(object target, object source)
    {
        if (target is IDictionary)
            foreach (DictionaryEntry entry in (IDictionary)source) ((IDictionary)target)[entry.Key] = entry.Value;
        else
            foreach (var item in (IList)source) ((IList)target).Add(item);
    }

    /// <summary>Puts the game's static fields back as a new process has them.</summary>
    static void ResetStatics()
    {
        foreach (var entry in Statics)
        {
            if (!entry.Key.IsInitOnly)
            {
                entry.Key.SetValue(null, Copy(entry.Value));
                continue;
            }
            var current = entry.Key.GetValue(null);
            if (current is Array) Array.Copy((Array)entry.Value, (Array)current, ((Array)current).Length);
            else if (current is IDictionary) ((IDictionary)current).Clear();
            else if (current is IList) ((IList)current).Clear();
            else continue;
            if (!(current is Array)) Fill(current, entry.Value);
        }
    }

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
        Relaunch();
    }

    /// <summary>Quits the game and starts it again on the same preferences.</summary>
    protected void Relaunch()
    {
        FrameDriver.Reset(DataPath);
        ResetStatics();
    }

    protected static void Wait(Func<bool> condition)
    {
        Assert.True(FrameDriver.StepUntil(condition), "no reply " + string.Join("\n", FrameDriver.Exceptions));
    }

    /// <summary>The object at the path from a scene root, made where it is missing.</summary>
    protected static GameObject At(string path)
    {
        Transform parent = null;
        foreach (string name in path.Split('/'))
        {
            Transform t = parent == null ? (GameObject.Find("/" + name) ?? new GameObject(name)).transform : parent.Find(name);
            if (t == null)
            {
                t = new GameObject(name).transform;
                t.SetParent(parent, false);
            }
            parent = t;
        }
        return parent.gameObject;
    }

    protected static T At<T>(string path) where T : Component
    {
        return At(path).GetComponent<T>() ?? At(path).AddComponent<T>();
    }

    /// <summary>Types into a form's name and password fields.</summary>
    protected static void Fill(string form, string name, string password)
    {
        foreach (string field in new[] { "/groupname/nameInput", "/grouppassword/passwordInput", "/grouppassword2/password2Input" })
        {
            GameObject input = GameObject.Find(form + field);
            if (input != null) input.GetComponent<UIInput>().value = field.StartsWith("/groupname") ? name : password;
        }
    }

    /// <summary>The login scene: its panels, forms and lists under the names AccountUIManager finds, its go-game button
    /// and the "GroupItem" prefab.</summary>
    protected static AccountUIManager LoginScene()
    {
        foreach (string panel in new[] { "UI_Login", "UI_Regist", "UI_Server", "UI_Binding", "UI_Other", "UI_Group", "CoverPage", "UI_Login/btnGuest", "UI_Login/btnBinding" }) At(panel);
        foreach (string form in new[] { "UI_Regist/regist_bg", "UI_Binding/binding_bg", "UI_Other/other_bg" })
            foreach (string field in new[] { "/groupname/nameInput", "/grouppassword/passwordInput", "/grouppassword2/password2Input" })
            {
                At<UILabel>(form + field + "/Label");
                At<UIInput>(form + field);
            }
        foreach (string label in new[] { "group1/IdLabel", "group1/NameLabel", "group2/TitleLabel" }) At<UILabel>("UI_Group/" + label);
        At<UIGrid>("UI_Group/group2/ScrollView/GridView");
        var item = FrameDriver.CreatePrefab("GroupItem");
        item.AddComponent<ServerGroupItem>();
        item.AddComponent<UIButton>();
        Child<UILabel>(item.transform, "IdLabel");
        Child<UILabel>(item.transform, "NameLabel");
        FrameDriver.AddResource("GroupItem", item);

        var list = At<UIPopupList>("UI_Login/User_list");
        var ui = SceneObject<AccountUIManager>("AccountUI");
        EventDelegate.Add(list.onChange, ui.onUserSelected);
        At<UILabel>("UI_Server/btnGo/Label");
        EventDelegate.Add(At<UIButton>("UI_Server/btnGo").onClick, ui.onGoGameClick);
        FrameDriver.Step();
        return ui;
    }

    /// <summary>Presses the login scene's go-game button, and waits until the game starts.</summary>
    protected static void GoGame()
    {
        bool started = false;
        FrameDriver.SceneLoaded += (scene, additive) => started |= scene == "RealStartScene";
        At("UI_Server/btnGo").SendMessage("OnClick");
        Wait(() => started);
    }

    /// <summary>
    /// Signs in on the login scene as a player does: registers a new account under the name with a suffix of its own
    /// (or logs in with the name when registered), chooses the first server group and goes into the game.
    /// </summary>
    protected static Account SignIn(string name, bool registered = false)
    {
        var ui = LoginScene();
        if (registered)
        {
            ui.showOtherView();
            Fill("UI_Other/other_bg", name, "pw");
            ui.commitOther();
        }
        else
        {
            ui.showRegistView();
            Fill("UI_Regist/regist_bg", name + Guid.NewGuid().ToString("N").Substring(0, 6), "pw");
            ui.commitRegist();
        }
        Wait(() => ui.serverPanel.activeSelf);
        ui.onChangeGroupClick();
        Transform grid = GameObject.Find("UI_Group/group2/ScrollView/GridView").transform;
        Wait(() => grid.childCount > 0);
        grid.GetChild(0).gameObject.SendMessage("OnClick");
        GoGame();
        return Account.Instance;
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

    /// <summary>
    /// Gives each unset widget field (objects, transforms, NGUI widgets, tweens) a child of its own,
    /// named after the field.
    /// </summary>
    protected static T Widgets<T>(T component) where T : Component
    {
        foreach (var field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            var type = field.FieldType;
            bool widget = type == typeof(UIDOTweenPosition) || type.Assembly == typeof(UILabel).Assembly && typeof(Component).IsAssignableFrom(type);
            if (field.GetValue(component) != null || !widget && type != typeof(GameObject)) continue;
            var child = Child<Transform>(component, field.Name);
            field.SetValue(component, type == typeof(GameObject) ? child.gameObject : type == typeof(Transform) ? child : (object)child.gameObject.AddComponent(type));
        }
        return component;
    }

    protected static GameObject Prefab<T>(string name, Action<T> setup = null) where T : Component
    {
        var prefab = FrameDriver.CreatePrefab(name);
        var component = prefab.AddComponent<T>();
        if (setup != null) setup(component);
        Widgets(component);
        return prefab;
    }

    protected static T[] Parts<T>(Component parent, string name, int count) where T : Component
    {
        return Enumerable.Range(0, count).Select(i => Widgets(Child<T>(parent, name + i))).ToArray();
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
