// Starts the Jira REST API stand-in (JiraServer) beside a host run: Jira.Stub.exe [PORT] [USER] [TOKEN] [Cloud|Server].
using System;
using System.Threading;

namespace Jira.Stub
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 8090;
            var server = args.Length > 2 ? new JiraServer(args[1], args[2]) : new JiraServer();
            if (args.Length > 3) server.DeploymentType = args[3];
            server.Start(port);
            Console.WriteLine($"Jira stand-in on http://127.0.0.1:{port}/rest/api/3 (and /2) - user \"{server.User}\", token \"{server.Token}\", project {JiraServer.ProjectKey}");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
