// Console start of the Orchestrator web service stand-in, to run beside an Orchestrator host run of pack 070.
// usage: OrchestratorWebService.exe [--port N] [--seed FILE.json]
using System;
using System.IO;
using System.Threading;

namespace OrchestratorWebService
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var port = 0;
            string seed = null;
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--seed") seed = args[i + 1];
            }
            var server = new ScoServer(port).Start();
            if (seed != null) server.Load(File.ReadAllText(seed));
            Console.WriteLine("OData: " + server.ODataUrl);
            Console.WriteLine("REST:  " + server.RestUrl);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
