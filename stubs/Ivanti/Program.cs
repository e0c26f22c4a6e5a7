// Console start of the Ivanti Service Manager stand-in, to run beside an Orchestrator host run of pack 064.
// usage: Ivanti.Server.exe [--port N] [--key REST_API_KEY] [--seed FILE.json]
using System;
using System.IO;
using System.Threading;

namespace Ivanti.Server
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string key = "stand-in-key", seed = null;
            var port = 0;
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--key": key = args[i + 1]; break;
                    case "--seed": seed = args[i + 1]; break;
                    default: Console.Error.WriteLine("usage: Ivanti.Server.exe [--port N] [--key REST_API_KEY] [--seed FILE.json]"); return;
                }
            }
            var server = new IvantiServer(key, port).Start();
            if (seed != null) server.Load(File.ReadAllText(seed));
            Console.WriteLine($"Serving {server.Url}api/odata/businessObject/ and {server.Url}api/rest/Attachment for REST API key '{key}'.");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
