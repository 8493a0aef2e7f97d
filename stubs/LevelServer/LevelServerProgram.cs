// Stand-in for the game's online-levels server: the console start. Usage:
//   dotnet run --project stubs/LevelServer [uploadPort downloadPort]   (default 3201 3200)
// then start the game with LEVEL_SERVER=127.0.0.1:<uploadPort>:<downloadPort>. Stops on Ctrl+C.
using System;
using System.Threading;

internal static class LevelServerProgram
{
    private static void Main(string[] args)
    {
        int uploadPort = args.Length > 1 ? int.Parse(args[0]) : 3201;
        int downloadPort = args.Length > 1 ? int.Parse(args[1]) : 3200;
        var server = new LevelServer();
        server.Start(uploadPort, downloadPort);
        Console.WriteLine("Level server on 127.0.0.1 (upload port " + uploadPort + ", maps and toplist port " + downloadPort
            + "). Start the game with LEVEL_SERVER=127.0.0.1:" + uploadPort + ":" + downloadPort + "; Ctrl+C stops.");
        var stop = new ManualResetEventSlim();
        Console.CancelKeyPress += (sender, e) =>
        {
            e.Cancel = true;
            stop.Set();
        };
        stop.Wait();
        server.Stop();
    }
}
