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
        string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "shooter");
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--frames": frames = int.Parse(args[i + 1]); break;
                case "--data": data = args[i + 1]; break;
                default:
                    Console.Error.WriteLine("usage: host [--frames N] [--data FOLDER]");
                    return 2;
            }
        }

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
