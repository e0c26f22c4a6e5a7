// Starts the Slack Web API stand-in (SlackServer) beside a host run: Slack.Stub.exe [PORT] [TOKEN].
// Seeds a second user and a user group so that every cmdlet of module 075 has something to read.
using System;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace Slack.Stub
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 8090;
            var server = args.Length > 1 ? new SlackServer(args[1]) : new SlackServer();
            var ada = server.AddUser("ada", "Ada Lovelace");
            server.AddUserGroup("admins", "Administrators", ada);
            server.Start(port);
            Console.WriteLine($"Slack stand-in on http://127.0.0.1:{port}/api - SLACK_API_URL=http://127.0.0.1:{port}/api, " +
                $"AuthToken \"{server.Token}\", team {server.TeamId}, users {server.UserId} and {ada}, channel {server.GeneralId} (general)");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
