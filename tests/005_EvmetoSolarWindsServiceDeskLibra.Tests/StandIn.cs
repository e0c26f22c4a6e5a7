using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using SolarWindsServiceDesk.Stub;

namespace Evmeto.SolarWinds.ServiceDesk.Library.Tests
{
    /// <summary>
    /// The service desk stand-in with its seed records on a free 127.0.0.1 port, one per test.
    /// </summary>
    public class StandIn : IDisposable
    {
        public ServiceDeskServer Server { get; } = new ServiceDeskServer();
        public string Url { get; }

        public StandIn()
        {
            // Port 0 lets the OS choose a free port. The listener is stopped again so the server
            // can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // seed.json is read from the folder of the stub server's assembly.
            Server.Load(File.ReadAllText(Path.Combine(Path.GetDirectoryName(new Uri(typeof(ServiceDeskServer).Assembly.CodeBase).LocalPath), "seed.json")));
            Server.Start(port);
            Url = $"http://127.0.0.1:{port}";
        }

        public void Dispose() => Server.Stop();
    }
}
