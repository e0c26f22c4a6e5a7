// Console start of the SolarWinds Information Service stand-in, to run beside an Orchestrator host run.
// usage: SolarWindsOrion.Server.exe [--port N] [--user NAME] [--password TEXT] [--seed FILE.json]
using System;
using System.IO;
using System.Threading;

namespace SolarWindsOrion.Server
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string user = "admin", password = "admin", seed = null;
            var port = 17778;
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--user": user = args[i + 1]; break;
                    case "--password": password = args[i + 1]; break;
                    case "--seed": seed = args[i + 1]; break;
                    default: Console.Error.WriteLine("usage: SolarWindsOrion.Server.exe [--port N] [--user NAME] [--password TEXT] [--seed FILE.json]"); return;
                }
            }
            var server = new SwisServer(user, password, port).Start();
            if (seed != null) server.Load(File.ReadAllText(seed));
            Console.WriteLine($"Serving {server.ServerUrl}/SolarWinds/InformationService/v3/Json/ for user '{user}'.");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
