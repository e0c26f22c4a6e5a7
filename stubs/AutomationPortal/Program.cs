// Starts the Automation Portal API stand-in (PortalServer) beside a host run:
// AutomationPortal.Stub.exe PORT [SEED.json] [USER] [PASSWORD].
using System;
using System.IO;
using System.Threading;

namespace AutomationPortal.Stub
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 8093;
            var server = args.Length > 3 ? new PortalServer(args[2], args[3]) : new PortalServer();
            if (args.Length > 1)
            {
                server.Seed(File.ReadAllText(args[1]));
            }

            server.Start(port);
            Console.WriteLine($"Automation Portal stand-in: PortalUrl=http://127.0.0.1:{port} DomainUsername={server.Username} DomainPassword={server.Password}");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
