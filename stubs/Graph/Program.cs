// Starts the Microsoft Graph stand-in (GraphServer) beside a host run of pack 065:
// Graph.Stub.exe [--port N] [--tenant ID] [--client ID] [--secret S] [--seed FILE]
using System;
using System.IO;
using System.Threading;

namespace Graph.Stub
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string Arg(string name, string fallback)
            {
                var i = Array.IndexOf(args, name);
                return i >= 0 && i + 1 < args.Length ? args[i + 1] : fallback;
            }

            var port = int.Parse(Arg("--port", "18465"));
            var server = new GraphServer(Arg("--tenant", "stand-in-tenant"));
            server.AddApplication(Arg("--client", "stand-in-client"), Arg("--secret", "stand-in-secret"));
            var seed = Arg("--seed", null);
            if (seed != null) server.Seed(File.ReadAllText(seed));
            server.Start(port);
            Console.WriteLine($"Microsoft Graph stand-in: AZURE_AD_LOGIN_URL=http://127.0.0.1:{port} AZURE_AD_GRAPH_URL=http://127.0.0.1:{port}/v1.0, " +
                $"tenant {server.TenantId}");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
