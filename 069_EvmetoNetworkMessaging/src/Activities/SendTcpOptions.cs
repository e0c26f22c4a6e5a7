using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.NetworkMessaging.Activities
{
   /// <summary>
   /// Options for sending a TCP message
   /// </summary>
   [ActivityData("Send TCP")]
   public class SendTcpOptions
   {
      /// <summary>
      /// Gets or sets the remote port.
      /// </summary>
      /// <value>
      /// The remote port.
      /// </value>
      [ActivityInput]
      [ActivityOutput]
      public int Port { get; set; }

      /// <summary>
      /// Gets or sets the remote address.
      /// </summary>
      /// <value>
      /// The remote address.
      /// </value>
      [ActivityInput("Server Address")]
      [ActivityOutput("Server Address")]
      public string Server { get; set; }

      /// <summary>
      /// Gets or sets the receive timeout.
      /// </summary>
      /// <value>
      /// The receive timeout.
      /// </value>
      [ActivityInput("Receive Timeout", Default = 60)]
      public int ReceiveTimeout { get; set; }

      /// <summary>
      /// Gets or sets the send timeout.
      /// </summary>
      /// <value>
      /// The send timeout.
      /// </value>
      [ActivityInput("Send Timeout", Default = 60)]
      public int SendTimeout { get; set; }
   }
}
