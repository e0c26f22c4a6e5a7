using System.Linq;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System.Net;
using System.Net.Sockets;

namespace Evmeto.NetworkMessaging.Activities
{
   /// <summary>
   /// Options for listening for TCP traffic
   /// </summary>
   [ActivityData("Monitor TCP")]
   public class MonitorTcpOptions : IActivity
   {
      /// <summary>
      /// Gets or sets the local port.
      /// </summary>
      /// <value>
      /// The local port.
      /// </value>
      [ActivityInput]
      [ActivityOutput]
      public int Port { get; set; }

      /// <summary>
      /// Offers the machine's IPv4 addresses as the choices for Local Address. IPv6 addresses are
      /// filtered out.
      /// </summary>
      public void Design(IActivityDesigner designer)
      {
         var hostName = Dns.GetHostName();
         // A DNS lookup of the own host name runs every time the designer opens the activity. If
         // it fails, the exception escapes Design.
         var host = Dns.GetHostEntry(hostName);
         var addresses = host
                 .AddressList
                 .Where(ip => ip.AddressFamily == AddressFamily.InterNetwork)
                 .Select(a => a.ToString());

         designer.AddInput("Local Address").WithListBrowser(addresses);
         designer.AddOutput("Local Address");
      }

      public void Execute(IActivityRequest request, IActivityResponse response)
      {
      }
   }
}
