// Starts the Halo ITSM API stand-in (HaloServer) beside a host run: Halo.Stub.exe PORT [SEED.json] [CLIENT_ID] [CLIENT_SECRET].
using System;
using System.IO;
using System.Threading;

namespace Halo.Stub
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 8091;
            var server = args.Length > 3 ? new HaloServer(args[2], args[3]) : new HaloServer();
            if (args.Length > 1)
            {
                server.Seed(File.ReadAllText(args[1]));
            }

            server.Start(port);
            Console.WriteLine($"Halo stand-in: ResourceUrl=http://127.0.0.1:{port}/api AuthorizationUrl=http://127.0.0.1:{port}/auth ClientId={server.ClientId} ClientSecret={server.ClientSecret}");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
