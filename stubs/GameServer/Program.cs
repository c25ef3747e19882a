// Stand-in for the game's login, game and data servers: starts the server on 127.0.0.1 at the given port.
using System;
using System.Threading;

public static class Program
{
    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
        using (var server = new GameServer(port))
        {
            Console.WriteLine("game server on " + server.BaseUrl + " (login: " + server.LoginServerBaseUrl + ", game: " + server.GameServerBaseUrl + ", data: " + server.FPSServerBaseUrl + ")");
            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
            stop.Wait();
        }
    }
}
