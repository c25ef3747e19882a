// The example that does the engine's part at start: it creates the start scene's objects and runs frames.
using System;
using System.IO;
using belranex.Actions;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        int frames = 600;
        string server = "http://127.0.0.1:8080/";
        string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "shooter");
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--frames": frames = int.Parse(args[i + 1]); break;
                case "--data": data = args[i + 1]; break;
                case "--server": server = args[i + 1].TrimEnd('/') + "/"; break;
                default:
                    Console.Error.WriteLine("usage: host [--frames N] [--data FOLDER] [--server URL]");
                    return 2;
            }
        }

        // The game's servers, on this machine unless another address is given.
        ServerConstants.LoginServerBaseUrl = server + "LoginServer/rest/100/";
        ServerConstants.GameServerBaseUrl = server + "FPSGameServer/rest/100/";
        ServerConstants.FPSServerBaseUrl = server + "FPSServer/rest/100/";

        FrameDriver.Reset(data);
        FrameDriver.SceneLoaded += (scene, additive) =>
            Console.WriteLine("frame {0}: scene {1} {2}", Time.frameCount, scene, additive ? "added" : "loaded");

        // The start scene: one object with the first scripts Unity runs.
        var start = new GameObject("Initialize");
        start.AddComponent<Initialize>();
        start.AddComponent<GlobalSettingManager>();
        start.AddComponent<LoadManager>();
        Console.WriteLine("started; language {0}", Localization.language);

        int run = 0;
        while (run < frames && !FrameDriver.QuitRequested)
        {
            FrameDriver.Step();
            run++;
        }
        Console.WriteLine(FrameDriver.QuitRequested ? "quit after {0} frames" : "stopped after {0} frames", run);
        int failures = FrameDriver.Exceptions.Count;
        FrameDriver.Reset(data);
        return failures == 0 ? 0 : 1;
    }
}
