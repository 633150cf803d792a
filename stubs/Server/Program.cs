// Stand-in for the game's own web servers (update, news, balance and licence checks); not the real servers.
using System;
using System.Threading;

public class Program
{
    /// <summary>Usage: Server [port (default 8642, 0 = any free port)] [dataDir (default stubs/Server/data)]</summary>
    public static int Main(string[] args)
    {
        int port = 8642;
        if (args.Length > 0 && !int.TryParse(args[0], out port))
        {
            Console.Error.WriteLine("usage: Server [port] [dataDir]");
            return 2;
        }
        string dataDir = args.Length > 1 ? args[1] : GameServer.DefaultDataDir;
        GameServer server = new GameServer(dataDir);
        port = server.Start(port);
        Console.WriteLine("data folder " + server.DataDir);
        Console.WriteLine("listening on 127.0.0.1:" + port);

        ManualResetEvent quit = new ManualResetEvent(false);
        Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
        AppDomain.CurrentDomain.ProcessExit += (s, e) => quit.Set();
        quit.WaitOne();
        server.Stop();
        return 0;
    }
}
