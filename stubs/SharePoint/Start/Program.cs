// Stand-in for a SharePoint Online tenant beside a host run: registers an in-memory tenant at the root and
// admin URLs with one account, then runs the Orchestrator host in this process with the rest of the command
// line, so the pack's client contexts reach it.
using System;
using System.Linq;

namespace SharePoint.Stub
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 5) return Usage();
            var account = args[2].Split(new[] { ':' }, 2);
            if (account.Length != 2) return Usage();
            new SharePointTenant(args[0], args[1]).AddAccount(account[0], account[1]).Register();
            return AppDomain.CurrentDomain.ExecuteAssembly(args[3], args.Skip(4).ToArray());
        }

        static int Usage()
        {
            Console.Error.WriteLine("usage: SharePoint.Start ROOT_URL ADMIN_URL USER:PASSWORD HOST.exe [host arguments ...]");
            return 2;
        }
    }
}
