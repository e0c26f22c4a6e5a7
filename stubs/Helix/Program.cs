// Console start of the Helix ITSM REST API stand-in, to run beside a host run of pack 048 or module 047.
// usage: Helix.Stub.exe [--port N] [--user NAME] [--password TEXT] [--seed FILE.json]
using System;
using System.IO;
using System.Threading;

namespace HelixStub
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string user = "Demo", password = "", seed = null;
            var port = 0;
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--user": user = args[i + 1]; break;
                    case "--password": password = args[i + 1]; break;
                    case "--seed": seed = args[i + 1]; break;
                    default: Console.Error.WriteLine("usage: Helix.Stub.exe [--port N] [--user NAME] [--password TEXT] [--seed FILE.json]"); return;
                }
            }
            var server = new HelixServer(user, password, port).Start();
            if (seed != null) server.Load(File.ReadAllText(seed));
            Console.WriteLine($"Helix ITSM REST stand-in on {server.Url} for user '{user}'.");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
