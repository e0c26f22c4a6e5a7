// Console start of the AR System server stand-in, to run beside an Orchestrator host run.
// usage: RemedyServer.exe [--port N] [--user NAME] [--password TEXT] [--seed FILE.json]
using System;
using System.IO;
using System.Threading;

namespace RemedyServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string user = "Demo", password = "", seed = null;
            var port = 0;
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--user": user = args[i + 1]; break;
                    case "--password": password = args[i + 1]; break;
                    case "--seed": seed = args[i + 1]; break;
                    default: Console.Error.WriteLine("usage: RemedyServer.exe [--port N] [--user NAME] [--password TEXT] [--seed FILE.json]"); return;
                }
            }
            var server = new ArServer(user, password, port).Start();
            if (seed != null) server.Load(File.ReadAllText(seed));
            Console.WriteLine($"AR System stand-in on {server.Server} for user '{user}'.");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
