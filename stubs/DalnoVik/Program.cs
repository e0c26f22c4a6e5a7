// Starts the DalnoVik REST API stand-in (DalnoVikServer) beside a host run:
// DalnoVik.Stub.exe [--port N] [--account NAME] [--user NAME] [--password TEXT] [--seed FILE.json]
using System;
using System.IO;
using System.Threading;

namespace DalnoVik.Stub
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string account = "50004", user = "api", password = "secret", seed = null;
            var port = 8090;
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--account": account = args[i + 1]; break;
                    case "--user": user = args[i + 1]; break;
                    case "--password": password = args[i + 1]; break;
                    case "--seed": seed = args[i + 1]; break;
                    default: Console.Error.WriteLine("usage: DalnoVik.Stub.exe [--port N] [--account NAME] [--user NAME] [--password TEXT] [--seed FILE.json]"); return;
                }
            }
            var server = new DalnoVikServer(account, user, password);
            if (seed != null) server.Load(File.ReadAllText(seed));
            server.Start(port);
            Console.WriteLine($"DalnoVik stand-in on http://127.0.0.1:{port}/api/v1/{account}/ - ServerUrl \"http://127.0.0.1:{port}\", Account \"{account}\", User \"{user}\", Password \"{password}\"");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
