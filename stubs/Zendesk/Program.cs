// Starts the Zendesk API v2 stand-in (ZendeskServer) beside a host run: Zendesk.Stub.exe PORT [EMAIL] [TOKEN].
using System;
using System.Threading;

namespace Zendesk.Stub
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 8089;
            var server = args.Length > 2 ? new ZendeskServer(args[1], args[2]) : new ZendeskServer();
            server.Start(port);
            // Another process trusts the self-signed certificate once Mono's user store holds it (cert-sync --user zendesk.crt);
            // Mono then checks it for the name localhost.
            Console.WriteLine($"Zendesk stand-in on https://localhost:{port}/ - SubDomain \"localhost:{port}/stand-in\", Username \"{server.Email}\", Token \"{server.Token}\"");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
