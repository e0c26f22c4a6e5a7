/*
 * Carries the text received from a client and that client's address, exposed to the Orchestrator
 * runtime as the published outputs "Incoming Text" and "Client Address".
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.NetworkMessaging.Monitor
{
    [ActivityData]
    public class Data
    {
        public Data(string incomingText, string clientAddress)
        {
                IncomingText = incomingText;
                ClientAddress = clientAddress;
        }

        [ActivityOutput("Incoming Text")]
        public string IncomingText { get; set; }

        [ActivityOutput("Client Address")]
        public string ClientAddress { get; set; }
    }
}
