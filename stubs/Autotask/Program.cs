// Console start of the Autotask REST stand-in, to run beside an Orchestrator host run of pack 007.
// usage: Autotask.Server.exe [--port N] [--code CODE] [--user NAME] [--secret TEXT] [--seed FILE.json]
using System;
using System.IO;
using System.Threading;

namespace Autotask.Server
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string code = "CODE", user = "api@example.com", secret = "secret", seed = null;
            var port = 0;
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--code": code = args[i + 1]; break;
                    case "--user": user = args[i + 1]; break;
                    case "--secret": secret = args[i + 1]; break;
                    case "--seed": seed = args[i + 1]; break;
                    default: Console.Error.WriteLine("usage: Autotask.Server.exe [--port N] [--code CODE] [--user NAME] [--secret TEXT] [--seed FILE.json]"); return;
                }
            }
            var server = new AutotaskServer(code, user, secret, port).Start();
            if (seed != null) server.Load(File.ReadAllText(seed));
            Console.WriteLine($"Serving {server.Url}ATServicesRest/v1.0/ for integration code '{code}', user '{user}'.");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
