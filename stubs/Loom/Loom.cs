// Stand-in for the Loom threading framework: runs work on its own thread.
using System;
using System.Threading;

public static class Loom
{
    public static Thread StartSingleThread(Action targetMethod, ThreadPriority priority = ThreadPriority.Normal, bool autoStartThread = true)
    {
        var thread = new Thread(() => targetMethod()) { Priority = priority, IsBackground = true };
        if (autoStartThread) thread.Start();
        return thread;
    }
}
