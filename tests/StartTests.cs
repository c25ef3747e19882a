/*
 * Runs the game's start-up components through a frame-stepping harness and checks what they
 * visibly do. It covers the first-launch language and volume settings that survive a relaunch, the
 * Escape key's save-and-quit prompt, the scenes the load manager and loading screens open, the UI
 * prefab pool's spawn and recycle rules, and the hash and DES round trip. Each test builds its own
 * game objects and moves frames forward explicitly with FrameDriver, so each assertion depends on
 * how many frames run between actions.
 */
using System.Collections.Generic;
using System.IO;
using belranex.Actions;
using belranex.UI;
using UnityEngine;
using Xunit;

public class StartTests : EngineTest
{
    [Fact]
    public void FirstLaunchPicksTheLanguageOnceAndStoresTheFirstStartSettings()
    {
        // The language is set before Initialize is added because the assertions straight after
        // AddComponent expect the choice to be made already; Chinese Simplified is expected to
        // become the "Chinese" localization.
        FrameDriver.SetSystemLanguage(SystemLanguage.ChineseSimplified);
        new GameObject("Initialize").AddComponent<Initialize>();

        Assert.Equal("Chinese", Localization.language);
        // Reading FirstStartup with a default of true shows the flag was stored as false rather
        // than just missing.
        Assert.False(xDataPrefs.Get<bool>("FirstStartup", true));
        Assert.Equal(1f, AudioController.volume);

        // The volume is changed and the system language switched before the second Initialize, so
        // the stored Chinese and 0.5 must win over first-launch defaults.
        AudioController.volume = 0.5f;
        Relaunch();
        FrameDriver.SetSystemLanguage(SystemLanguage.English);
        new GameObject("Initialize").AddComponent<Initialize>();

        Assert.Equal("Chinese", Localization.language);
        Assert.Equal(0.5f, AudioController.volume);
    }

    [Fact]
    public void BackKeySavesThePreferencesAndAsksToQuitOutsideTheTutorial()
    {
        var popup = PopupScene();
        new GameObject("Initialize").AddComponent<Initialize>();
        GameManager.GuideStepNumber = 3;

        // Three frames after each tap let the key be handled; at guide step 3 the preferences
        // reach PlayerPrefs.json but no dialog opens.
        FrameDriver.TapKey(KeyCode.Escape);
        FrameDriver.Step(3);

        Assert.Contains("GuideStepNumber", File.ReadAllText(Path.Combine(DataPath, "PlayerPrefs.json")));
        Assert.False(popup.Dialog.activeSelf);

        // At guide step -2 the same key opens the quit confirmation with a cancel button, and
        // nothing quits yet.
        GameManager.GuideStepNumber = -2;
        FrameDriver.TapKey(KeyCode.Escape);
        FrameDriver.Step(3);

        Assert.True(popup.Dialog.activeSelf);
        Assert.Equal("msg-quit-game", popup.MessageLabel.text);
        Assert.True(popup.CancelButton.activeSelf);
        Assert.False(FrameDriver.QuitRequested);

        // Only the OK click requests the quit and closes the dialog.
        popup.OnOKClick();

        Assert.True(FrameDriver.QuitRequested);
        Assert.False(popup.Dialog.activeSelf);
    }

    [Fact]
    public void LoadManagerOpensTheMenuThroughTheLoadingScreen()
    {
        var scenes = new List<string>();
        // Additive loads get a "+" prefix, so the list tells the single Loading scene apart from
        // the additively added Popup.
        FrameDriver.SceneLoaded += (scene, additive) => scenes.Add((additive ? "+" : "") + scene);
        var start = new GameObject("Initialize");
        start.AddComponent<GlobalSettingManager>();
        start.AddComponent<LoadManager>();

        // StepUntil returns false when the condition is still unmet at the frame limit, so these
        // asserts bound how long each stage may take.
        Assert.True(FrameDriver.StepUntil(() => scenes.Contains("+Popup"), 10));
        Assert.Equal(new[] { "Loading", "+Popup" }, scenes);
        Assert.Equal("UI", GlobalSettingManager.Instance.storeLoadSceneName);

        // What the Loading scene holds.
        var screen = SceneObject<LoadingSceneManager>("Loading", s =>
        {
            s.Tips = Child<UILabel>(s, "Tips");
            s.Progress = new GameObject("Progress");
            s.Guns = new List<GameObject> { new GameObject("Gun1"), new GameObject("Gun2") };
            s.Pages = new List<GameObject> { new GameObject("Page1"), new GameObject("Page2") };
        });
        // Exactly one gun and one page are expected active, so the screen shows a single variant
        // of each.
        Assert.Single(screen.Guns, gun => gun.activeSelf);
        Assert.Single(screen.Pages, page => page.activeSelf);

        // After 50 frames UI is still not loaded, so the screen holds the menu back at least that
        // long.
        FrameDriver.Step(50);
        Assert.DoesNotContain("UI", scenes);

        Assert.True(FrameDriver.StepUntil(() => scenes.Contains("UI"), 100));
        FrameDriver.Step(30);
        // A destroyed Unity object compares equal to null, so this confirms the screen is still
        // alive 30 frames after UI loaded.
        Assert.True(screen != null, "the screen waits for the menu's prefab pool");

        // Once the menu's pool manager exists, the screen is expected to be gone within 20 frames.
        SceneObject<UIPrefabPoolManager>("Pools", pools => pools.PrefabPoolCollection = new List<UIPrefabPool>());
        Assert.True(FrameDriver.StepUntil(() => screen == null, 20));

        // Calling loadUI again brings Loading back non-additively after the UI entry.
        LoadManager.loadUI();
        FrameDriver.Step(5);
        Assert.Equal(new[] { "Loading", "+Popup", "UI", "Loading" }, scenes);

        // A screen that only shows the progress of the scene it adds.
        SceneObject<belranex.Actions.Loading>("Progress", l => { l.loadSceneName = "Popup"; l.progress = new GameObject("Spinner"); });
        // A Loading component with loadSceneName "Popup" adds Popup additively as the fifth
        // recorded scene within 120 frames.
        Assert.True(FrameDriver.StepUntil(() => scenes.Count == 5, 120));
        Assert.Equal("+Popup", scenes[4]);
    }

    [Fact]
    public void UIPrefabPoolSpawnsDespawnsAndReuses()
    {
        var prefab = FrameDriver.CreatePrefab("CupViewItem").AddComponent<UIPoolObject>();
        var manager = SceneObject<UIPrefabPoolManager>("Pools", pools =>
            pools.PrefabPoolCollection = new List<UIPrefabPool> { new UIPrefabPool { Prefab = prefab, PreAlloc = 2 } });
        // The pool is filled during SceneObject, so LoadEnd is already true when it returns.
        Assert.True(manager.LoadEnd);

        // With PreAlloc 2 the third spawn needs a new instance, which still comes back active and
        // marked spawned.
        var first = UIPrefabPoolManager.Spawn("CupViewItem");
        var second = UIPrefabPoolManager.Spawn("CupViewItem");
        var third = UIPrefabPoolManager.Spawn("CupViewItem");
        Assert.NotSame(first, third);
        Assert.True(third.activeSelf);
        Assert.True(third.GetComponent<UIPoolObject>().IsSpawned);

        int despawned = 0;
        second.GetComponent<UIPoolObject>().Despawned += (sender, e) => despawned++;
        // Despawn raises Despawned once, deactivates the object and moves it under Recycle.
        UIPrefabPoolManager.Despawn(second);
        Assert.Equal(1, despawned);
        Assert.False(second.activeSelf);
        Assert.Same(manager.Recycle, second.transform.parent);
        // A repeated Despawn must not queue the object twice: the next spawn returns it, and the
        // one after returns a different instance.
        UIPrefabPoolManager.Despawn(second);
        Assert.Same(second, UIPrefabPoolManager.Spawn("CupViewItem"));
        Assert.NotSame(second, UIPrefabPoolManager.Spawn("CupViewItem"));

        // An unknown name yields null, and despawning an object the pool never made destroys it,
        // checked after one frame.
        Assert.Null(UIPrefabPoolManager.Spawn("Unknown"));
        var loose = new GameObject("Loose");
        UIPrefabPoolManager.Despawn(loose);
        FrameDriver.Step();
        Assert.True(loose == null);
    }

    [Fact]
    public void PasswordsHashToTheMiddleOfTheirMd5AndDesRoundTrips()
    {
        // The expected digest is a fixed 16-character uppercase hex string, so any change to the
        // hashing or its letter case fails here.
        Assert.Equal("6EE7CFFFAFC5FE5F", StringEncryption.GetMd5_16("secret123"));

        // An eight-character key gives ciphertext that differs from the input and decrypts back to
        // it.
        string secret = StringEncryption.EncryptDES("guest:42", "key12345");
        Assert.NotEqual("guest:42", secret);
        Assert.Equal("guest:42", StringEncryption.DecryptDES(secret, "key12345"));
        // With the five-character key the input is expected back unchanged rather than an
        // exception.
        Assert.Equal("guest:42", StringEncryption.EncryptDES("guest:42", "short"));
    }
}
