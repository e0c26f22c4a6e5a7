// Console start of the Impact Manager web service stand-in, to run beside an Orchestrator host run.
// usage: ImpactManager.Server.exe [--port N] [--seed FILE.json]
using System;
using System.IO;
using System.Threading;

namespace ImpactManager.Server
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string seed = null;
            var port = 0;
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--seed": seed = args[i + 1]; break;
                    default: Console.Error.WriteLine("usage: ImpactManager.Server.exe [--port N] [--seed FILE.json]"); return;
                }
            }
            var server = new ImServer(port).Start();
            if (seed != null) server.Load(File.ReadAllText(seed));
            Console.WriteLine($"Serving http://127.0.0.1:{server.Port}/imws/services/ImpactManager/ for cells {string.Join(", ", server.Cells)}.");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
