// Stand-in for a XenDesktop site beside a host run: registers the Broker cmdlets (seeded from a JSON file)
// on the PowerShell engine stand-in, then runs the Orchestrator host in this process with the rest of the
// command line, so the pack's remote runspaces reach them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.Script.Serialization;

namespace XenDesktop.Stub
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 3 || args[0] != "--seed")
            {
                Console.Error.WriteLine("usage: XenDesktop.Stub --seed seed.json HOST.exe [host arguments ...]");
                return 2;
            }
            var seed = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(File.ReadAllText(args[1]));
            new Broker(seed).Register();
            return AppDomain.CurrentDomain.ExecuteAssembly(args[2], args.Skip(3).ToArray());
        }
    }
}
