// Console start of the Amazon EC2 stand-in, to run beside an Orchestrator host run of pack 058.
// usage: EC2.Server.exe [--port N]; then AWS_ENDPOINT_URL_EC2=http://127.0.0.1:N/ for the host.
using System;
using System.Threading;

namespace EC2.Server
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var port = args.Length == 2 && args[0] == "--port" ? int.Parse(args[1]) : 0;
            var server = new Ec2Server(port).Start();
            Console.WriteLine($"Serving the EC2 Query API at {server.Url}");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
