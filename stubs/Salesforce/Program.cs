// Console start of the Salesforce REST API stand-in (SalesforceServer), to run beside a host run.
// usage: Salesforce.Stub.exe [--port N] [--client-id ID] [--client-secret SECRET] [--seed FILE.json]
using System;
using System.IO;
using System.Threading;

namespace Salesforce.Stub
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string clientId = "stand-in-key", clientSecret = "stand-in-secret", seed = null;
            var port = 0;
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--client-id": clientId = args[i + 1]; break;
                    case "--client-secret": clientSecret = args[i + 1]; break;
                    case "--seed": seed = args[i + 1]; break;
                    default: Console.Error.WriteLine("usage: Salesforce.Stub.exe [--port N] [--client-id ID] [--client-secret SECRET] [--seed FILE.json]"); return;
                }
            }
            var server = new SalesforceServer(clientId, clientSecret).Start(port);
            if (seed != null) server.Load(File.ReadAllText(seed));
            Console.WriteLine($"Salesforce stand-in on {server.Url} - client id '{clientId}', client secret '{clientSecret}'");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
