// Console start of the Nagios XI stand-in, to run beside an Orchestrator host run.
// usage: NagiosXi.Server.exe [--port N] [--user NAME] [--password TEXT] [--key APIKEY] [--seed FILE.json]
using System;
using System.IO;
using System.Threading;

namespace NagiosXi.Server
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string user = "nagiosadmin", password = "nagiosadmin", key = "stand-in-key", seed = null;
            var port = 0;
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--user": user = args[i + 1]; break;
                    case "--password": password = args[i + 1]; break;
                    case "--key": key = args[i + 1]; break;
                    case "--seed": seed = args[i + 1]; break;
                    default: Console.Error.WriteLine("usage: NagiosXi.Server.exe [--port N] [--user NAME] [--password TEXT] [--key APIKEY] [--seed FILE.json]"); return;
                }
            }
            var server = new NagiosXiServer(user, password, key, port).Start();
            if (seed != null) server.Load(File.ReadAllText(seed));
            Console.WriteLine($"Serving {server.Url} (REST API key '{key}', cmd.cgi user '{user}').");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
