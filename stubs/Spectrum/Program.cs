// Console start of the CA Spectrum stand-in, to run beside an Orchestrator host run.
// usage: Spectrum.Server.exe [--port N] [--user NAME] [--password TEXT] [--seed FILE.xml]
using System;
using System.IO;
using System.Threading;

namespace Spectrum.Server
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string user = "spectrum", password = "spectrum", seed = null;
            var port = 0;
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--user": user = args[i + 1]; break;
                    case "--password": password = args[i + 1]; break;
                    case "--seed": seed = args[i + 1]; break;
                    default: Console.Error.WriteLine("usage: Spectrum.Server.exe [--port N] [--user NAME] [--password TEXT] [--seed FILE.xml]"); return;
                }
            }
            var server = new SpectrumServer(user, password, port).Start();
            if (seed != null) server.Load(File.ReadAllText(seed));
            Console.WriteLine($"Serving {server.Url} (user '{user}').");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
